// Stand-in for the telephony platform's XSI interface, which cannot be had here: one TCP listener on
// 127.0.0.1 answers the XSI REST calls (Basic auth) and holds the event channels that DorlaVexIntf opens,
// from its own state of call centres, agents and calls. A timer-driven simulation changes that state
// (calls arrive, wait, are answered or abandoned, are released; agents change state) and every change
// goes out as the matching event to the subscribed channels.
// Usage: mono Platform.exe [port=80] [user=supervisor] [password=secret] [--tick MS] [--seed N]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace Platform
{
    public class CallCenter
    {
        public string Id, Name;
        public string[] Codes = { "10:Sale", "20:Query" };
        public List<Call> Queue = new List<Call>();
        public int Answered, Released;
        public long TotalWait, TotalTalk;
    }

    public class Agent
    {
        public string Id, First, Last, Ext, State;
        public string[] CallCenters;
        public long StateTime, SignInTime, TotalTalk;
        public int Wrap, Calls;
        public Call Call;
    }

    public class Call
    {
        public int N, Waited, Patience, Talk;
        public CallCenter CC;
        public string Cli;
        public long Added, Answered;
        public string QueueId { get { return "callq" + N; } }
        public string LegId { get { return "call" + N; } }
        public string Tracking { get { return N + ":1"; } }
    }

    class Channel { public string Id, SetId; public Stream S; }
    class Sub { public string Id, SetId, Target, Event, Subscriber, App; }

    public class Server
    {
        const string NS = "http://schema.dorlavex.com/xsi";
        const string HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        public readonly object L = new object();
        public List<CallCenter> CallCenters = new List<CallCenter>();
        public List<Agent> Agents = new List<Agent>();
        public bool Verbose;
        List<Sub> subs = new List<Sub>();
        Dictionary<string, Channel> channels = new Dictionary<string, Channel>(); // by channelSetId
        List<KeyValuePair<Channel, string>> outq = new List<KeyValuePair<Channel, string>>();
        HashSet<CallCenter> dirty = new HashSet<CallCenter>();
        readonly object W = new object(); // orders channel writes; taken before L, never inside it
        TcpListener listener;
        volatile bool running;
        Random rnd;
        string auth;
        int port, tick, callNo, seq;

        public Server(int port, string user, string password, int tick, int seed)
        {
            this.port = port;
            this.tick = tick;
            rnd = new Random(seed);
            auth = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            string d = "@tenant.example";
            foreach (string n in new[] { "Sales", "Support", "Billing" })
                CallCenters.Add(new CallCenter { Id = n.ToLower() + d, Name = n });
            string[] a = { "0100000002 Anna Berg 2002 Available sales,support", "0100000003 Ben Cole 2003 Available sales",
                "0100000004 Cara Dunn 2004 Unavailable support", "0100000005 Dev Eames 2005 Available support,billing",
                "0100000006 Eve Ford 2006 Sign-Out billing", "0100000007 Finn Gray 2007 Available billing,sales" };
            long now = Now();
            foreach (string[] f in a.Select(x => x.Split(' ')))
                Agents.Add(new Agent { Id = f[0] + d, First = f[1], Last = f[2], Ext = f[3], State = f[4], StateTime = now,
                    SignInTime = f[4] == "Sign-Out" ? 0 : now, CallCenters = f[5].Split(',').Select(x => x + d).ToArray() });
        }

        public static void Main(string[] args)
        {
            List<string> pos = new List<string>();
            int tick = 1000, seed = 1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--tick") tick = int.Parse(args[++i]);
                else if (args[i] == "--seed") seed = int.Parse(args[++i]);
                else pos.Add(args[i]);
            }
            Server s = new Server(pos.Count > 0 ? int.Parse(pos[0]) : 80, pos.Count > 1 ? pos[1] : "supervisor",
                pos.Count > 2 ? pos[2] : "secret", tick, seed);
            s.Verbose = true;
            s.Start();
            Console.WriteLine("Platform stand-in listening on 127.0.0.1:" + s.port + ", tick " + tick + " ms");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            running = true;
            new Thread(() =>
            {
                while (running)
                {
                    try { TcpClient c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            new Thread(() => { while (running) { Thread.Sleep(tick); Tick(); } }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            running = false;
            listener.Stop();
            lock (W) lock (L) { foreach (Channel c in channels.Values) c.S.Close(); channels.Clear(); }
        }

        static long Now() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }

        #region Simulation
        void Tick()
        {
            lock (L)
            {
                long now = Now();
                foreach (Agent a in Agents)
                {
                    double r = rnd.NextDouble();
                    if (a.Call != null) { if (--a.Call.Talk <= 0) Release(a, now); }
                    else if (a.State == "Wrap-Up") { if (--a.Wrap <= 0) SetState(a, "Available", now); }
                    else if (a.State == "Sign-In") SetState(a, "Available", now);
                    else if (a.State == "Available" && r < 0.03) SetState(a, "Unavailable", now);
                    else if (a.State == "Available" && r < 0.04) SetState(a, "Sign-Out", now);
                    else if (a.State == "Unavailable" && r < 0.15) SetState(a, "Available", now);
                    else if (a.State == "Sign-Out" && r < 0.1) SetState(a, "Sign-In", now);
                }
                foreach (CallCenter cc in CallCenters)
                    foreach (Call c in cc.Queue.ToList())
                    {
                        Agent a = Agents.Where(x => x.State == "Available" && x.Call == null && x.CallCenters.Contains(cc.Id))
                            .OrderBy(x => x.StateTime).FirstOrDefault();
                        if (a != null) Answer(c, a, now);
                        else if (++c.Waited > c.Patience) Abandon(c, now);
                    }
                if (rnd.NextDouble() < 0.35)
                {
                    CallCenter cc = CallCenters[rnd.Next(CallCenters.Count)];
                    Call c = new Call { N = ++callNo, CC = cc, Added = now, Cli = "tel:+4420794600" + rnd.Next(10).ToString("D2"),
                        Patience = rnd.Next(3, 12), Talk = rnd.Next(3, 10) };
                    cc.Queue.Add(c);
                    Post(cc.Id, "Call Center Queue", "ACDCallAddedEvent", QueueEntry(c, 0, "xsi:"));
                    dirty.Add(cc);
                }
                foreach (CallCenter cc in dirty) Monitor(cc);
                dirty.Clear();
            }
            Flush();
        }

        void Answer(Call c, Agent a, long now)
        {
            c.CC.Queue.Remove(c);
            c.Answered = now;
            a.Call = c;
            c.CC.Answered++;
            c.CC.TotalWait += now - c.Added;
            Post(c.CC.Id, "Call Center Queue", "ACDCallAnsweredByAgentEvent",
                X("answeringUserId", a.Id) + X("answeringCallId", c.LegId) + QueueEntry(c, now, "xsi:"));
            Post(a.Id, "Standard Call", "CallAnsweredEvent", "<xsi:call>" + CallFields(c, 0, "xsi:") + "</xsi:call>");
            dirty.UnionWith(CallCentersOf(a));
        }

        void Abandon(Call c, long now)
        {
            c.CC.Queue.Remove(c);
            Post(c.CC.Id, "Call Center Queue", "ACDCallAbandonedEvent", QueueEntry(c, now, "xsi:"));
            dirty.Add(c.CC);
        }

        void Release(Agent a, long now)
        {
            Call c = a.Call;
            a.Call = null;
            c.CC.Released++;
            c.CC.TotalTalk += now - c.Answered;
            a.Calls++;
            a.TotalTalk += now - c.Answered;
            Post(a.Id, "Standard Call", "CallReleasedEvent", "<xsi:call>" + CallFields(c, now, "xsi:") + "</xsi:call>");
            Post(a.Id, "Call Center Agent Monitoring", "CallCenterAgentMonitoringEvent", "<xsi:monitoringStatus>" +
                V("averageACDCallTime", a.TotalTalk / a.Calls) + V("averageACDOutgoingCallTime", 0) + "</xsi:monitoringStatus>");
            a.Wrap = rnd.Next(2, 5);
            SetState(a, "Wrap-Up", now);
        }

        void SetState(Agent a, string state, long now)
        {
            a.State = state;
            a.StateTime = now;
            if (state == "Sign-In") a.SignInTime = now;
            Post(a.Id, "Call Center Agent", "AgentStateEvent", "<xsi:agentStateInfo>" + StateInfo(a) + "</xsi:agentStateInfo>");
            dirty.UnionWith(CallCentersOf(a));
        }

        IEnumerable<CallCenter> CallCentersOf(Agent a) { return CallCenters.Where(c => a.CallCenters.Contains(c.Id)); }

        void Monitor(CallCenter cc)
        {
            List<Agent> assigned = Agents.Where(a => a.CallCenters.Contains(cc.Id)).ToList();
            List<Agent> staffed = assigned.Where(a => a.State != "Sign-Out").ToList();
            long asa = cc.Answered == 0 ? 0 : cc.TotalWait / cc.Answered;
            Post(cc.Id, "Call Center Monitoring", "CallCenterMonitoringEvent", "<xsi:monitoringStatus>" +
                V("averageHandlingTime", cc.Released == 0 ? 0 : cc.TotalTalk / cc.Released) + V("expectedWaitTime", asa) +
                V("averageSpeedOfAnswer", asa) + V("longestWaitTime", cc.Queue.Count == 0 ? 0 : Now() - cc.Queue.Min(c => c.Added)) +
                V("numCallsInQueue", cc.Queue.Count) + X("numAgentsAssigned", assigned.Count) + X("numAgentsStaffed", staffed.Count) +
                X("numStaffedAgentsIdle", staffed.Count(a => a.State == "Available" && a.Call == null)) +
                X("numStaffedAgentsUnavailable", staffed.Count(a => a.State == "Unavailable")) + "</xsi:monitoringStatus>");
        }
        #endregion

        #region XML
        static string X(string n, object v, string p = "xsi:") { return "<" + p + n + ">" + v + "</" + p + n + ">"; }
        static string E(string n, object v) { return X(n, v, ""); }
        static string V(string n, object v) { return X(n, X("value", v)); }
        static string Doc(string root, string inner) { return HEADER + "<" + root + " xmlns=\"" + NS + "\">" + inner + "</" + root + ">"; }
        static string Tag(XmlDocument d, string n) { XmlNodeList l = d.GetElementsByTagName(n); return l.Count > 0 ? l[0].InnerText : ""; }

        static string StateInfo(Agent a)
        {
            return X("state", a.State) + X("stateTimestamp", X("value", a.StateTime)) + X("signInTimestamp", a.SignInTime);
        }

        static string QueueEntry(Call c, long removed, string p)
        {
            return X("queueEntry", X("callId", c.QueueId, p) + X("extTrackingId", c.Tracking, p) +
                X("remoteParty", X("address", c.Cli, p) + X("callType", "Network", p), p) + X("addTime", c.Added, p) +
                (removed > 0 ? X("removeTime", removed, p) : ""), p);
        }

        static string CallFields(Call c, long released, string p)
        {
            return X("callId", c.LegId, p) + X("extTrackingId", c.Tracking, p) + X("personality", "Terminator", p) +
                X("state", released > 0 ? "Released" : "Active", p) + X("remoteParty", X("address", c.Cli, p) + X("callType", "Network", p), p) +
                X("startTime", c.Added, p) + X("answerTime", c.Answered, p) + (released > 0 ? X("releaseTime", released, p) : "") +
                X("acdCallInfo", X("acdUserId", c.CC.Id, p) + X("acdName", c.CC.Name, p), p);
        }

        /// <summary>Queues an event for every subscription on target and event type; Flush writes them. Called under L.</summary>
        void Post(string target, string ev, string type, string data)
        {
            foreach (Sub s in subs.Where(x => x.Target == target && x.Event == ev))
            {
                Channel ch;
                if (!channels.TryGetValue(s.SetId, out ch)) continue;
                outq.Add(new KeyValuePair<Channel, string>(ch, HEADER + "<xsi:Event xmlns:xsi=\"" + NS +
                    "\" xmlns:xsi1=\"http://www.w3.org/2001/XMLSchema-instance\" xsi1:type=\"xsi:SubscriptionEvent\">" +
                    X("eventID", Guid.NewGuid()) + X("sequenceNumber", ++seq) + X("userId", s.Subscriber) +
                    X("externalApplicationId", s.App) + X("subscriptionId", s.Id) + X("channelId", ch.Id) + X("targetId", target) +
                    "<xsi:eventData xsi1:type=\"xsi:" + type + "\">" + data + "</xsi:eventData></xsi:Event>"));
            }
        }

        void Flush()
        {
            lock (W)
            {
                List<KeyValuePair<Channel, string>> q;
                lock (L) { q = outq; outq = new List<KeyValuePair<Channel, string>>(); }
                foreach (KeyValuePair<Channel, string> m in q)
                    try { Write(m.Key.S, m.Value); } catch (Exception) { }
            }
        }
        #endregion

        #region HTTP
        static void Write(Stream s, string text) { byte[] b = Encoding.ASCII.GetBytes(text); s.Write(b, 0, b.Length); }

        static string ReadLine(Stream s)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) != -1 && b != '\n')
                if (b != '\r') sb.Append((char)b);
            return b == -1 && sb.Length == 0 ? null : sb.ToString();
        }

        static void Reply(Stream s, int code, string body)
        {
            Write(s, "HTTP/1.1 " + code + (code == 200 ? " OK" : code == 401 ? " Unauthorized" : " Not Found") + "\r\nDate: " +
                DateTime.UtcNow.ToString("R") + "\r\n" + (code == 401 ? "WWW-Authenticate: Basic realm=\"XSI\"\r\n" : "") +
                "Content-Type: application/xml;charset=UTF-8\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
        }

        /// <summary>One connection: HTTP/1.1 requests in turn; a channel request keeps the socket for events.</summary>
        void Serve(TcpClient tc)
        {
            Stream s = tc.GetStream();
            Channel ch = null;
            try
            {
                while (true)
                {
                    string line;
                    while ((line = ReadLine(s)) == "") { }
                    if (line == null) break;
                    string[] rl = line.Split(' ');
                    Dictionary<string, string> h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    while ((line = ReadLine(s)) != null && line != "")
                        if (line.IndexOf(':') > 0) h[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
                    string v;
                    if (h.ContainsKey("Expect")) Write(s, "HTTP/1.1 100 Continue\r\n\r\n");
                    byte[] body = new byte[h.TryGetValue("Content-Length", out v) ? int.Parse(v) : 0];
                    for (int n = 0, r; n < body.Length; n += r)
                        if ((r = s.Read(body, n, body.Length - n)) <= 0) return;
                    string method = rl[0], path = rl[1].Split('?')[0], text = Encoding.ASCII.GetString(body);
                    string[] p = path.Substring(path.IndexOf("/v2.0/") + 6).Split('/').Select(Uri.UnescapeDataString).ToArray();
                    if (Verbose) Console.WriteLine(method + " " + rl[1]);
                    if (!h.TryGetValue("Authorization", out v) || v != auth)
                        Reply(s, 401, "");
                    else if (method == "POST" && path.StartsWith("/com.dorlavex.async/") && path.EndsWith("/v2.0/channel"))
                        ch = OpenChannel(s, text);
                    else
                    {
                        int code = 200;
                        string res;
                        lock (L) res = Handle(method, p, text, ref code);
                        Reply(s, code, res);
                        Flush();
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                if (ch != null)
                    lock (L) { Channel cur; if (channels.TryGetValue(ch.SetId, out cur) && cur == ch) channels.Remove(ch.SetId); }
                tc.Close();
            }
        }

        Channel OpenChannel(Stream s, string body)
        {
            XmlDocument d = new XmlDocument();
            d.LoadXml(body);
            Channel ch = new Channel { Id = Guid.NewGuid().ToString(), SetId = Tag(d, "channelSetId"), S = s };
            lock (W)
            {
                Write(s, "HTTP/1.1 200 OK\r\nDate: " + DateTime.UtcNow.ToString("R") + "\r\nContent-Type: application/xml;charset=UTF-8\r\n\r\n" +
                    Doc("Channel", E("channelId", ch.Id) + E("channelSetId", ch.SetId) + E("priority", 1) + E("weight", 100) + E("expires", 3600)));
                // A newer channel of the same set replaces the old one, so events are never sent twice.
                lock (L) channels[ch.SetId] = ch;
            }
            return ch;
        }

        /// <summary>The REST calls, answered from the state. p is the path after /v2.0/. Called under L.</summary>
        string Handle(string m, string[] p, string body, ref int code)
        {
            string id = p.Length > 1 ? p[1] : "";
            Agent a = Agents.Find(x => x.Id == id);
            CallCenter cc = CallCenters.Find(x => x.Id == id);
            bool onCall = a != null && a.Call != null && p.Length > 3 && a.Call.LegId == p[3];
            Channel ch = channels.Values.FirstOrDefault(x => x.Id == id);
            string key = m + " " + p[0] + (p.Length > 2 ? "/" + p[2] : "") + (p.Length > 3 ? "/" + (p[2] == "calls" ? "*" : p[3]) : "") +
                (p.Length > 4 ? "/" + p[4] : "");
            switch (key)
            {
                case "GET versions":
                    return Doc("Versions", E("versionInfo", E("version", "v2.0")));
                case "GET user/directories/CallCenters":
                    return Doc("CallCenters", string.Concat(CallCenters.Select(c => E("callCenter", c.Id))));
                case "GET user/directories/Agents":
                    return Doc("CallCenterAgents", string.Concat(CallCenters.Select(c => E("callCenter", E("serviceUserId", c.Id) +
                        E("agentList", string.Concat(Agents.Where(x => x.CallCenters.Contains(c.Id)).Select(x => E("userDetails",
                            E("userId", x.Id) + E("firstName", x.First) + E("lastName", x.Last) + E("extension", x.Ext)))))))));
                case "GET user/profile":
                    return Doc("Profile", E("userId", id) + E("countryCode", 44));
                case "GET user/services/CallCenter":
                    if (a == null) break;
                    return Doc("CallCenter", E("agentACDState", a.State) + E("callCenterList", string.Concat(a.CallCenters.Select(c =>
                        E("callCenterDetails", E("serviceUserId", c) + E("available", "true"))))));
                case "GET user/calls":
                    return Doc("Calls", a != null && a.Call != null ? E("call", E("callId", a.Call.LegId) + E("extTrackingId", a.Call.Tracking)) : "");
                case "GET user/calls/*":
                    if (!onCall) break;
                    return Doc("Call", CallFields(a.Call, 0, ""));
                case "PUT user/calls/*/Talk":
                    if (!onCall) break;
                    return "";
                case "DELETE user/calls/*":
                    if (!onCall) break;
                    Release(a, Now());
                    return "";
                case "POST user":
                    return Subscribe(body);
                case "GET callcenter/profile":
                    if (cc == null) break;
                    return Doc("ACDProfile", E("serviceInstanceProfile", E("name", cc.Name)));
                case "GET callcenter/profile/DispositionCodes":
                    if (cc == null) break;
                    return Doc("ACDCallDispostionCodes", E("dispositionCodes", string.Concat(cc.Codes.Select(c => E("dispositionCodeDetail",
                        E("code", c.Split(':')[0]) + E("description", c.Split(':')[1]) + E("level", "Group"))))));
                case "GET callcenter/profile/Dnis":
                    if (cc == null) break;
                    return Doc("ACDDNIS", E("dnisInfoList", E("dnisInfo", E("name", cc.Name + "(Primary)"))));
                case "GET callcenter/calls":
                    if (cc == null) break;
                    return Doc("CallCenterQueueCalls", E("queueEntries", string.Concat(cc.Queue.Select(c => QueueEntry(c, 0, "")))));
                case "PUT subscription":
                    if (subs.Any(x => x.Id == id))
                        return Doc("Subscription", E("subscriptionId", id) + E("expires", 3600));
                    code = 404;
                    return Doc("ErrorInfo", E("summary", "Subscription not found") + E("errorCode", 110862));
                case "PUT channel":
                    if (ch == null) break;
                    return Doc("Channel", E("channelId", id) + E("expires", 3600));
                case "PUT channel/heartbeat":
                    if (ch == null) break;
                    outq.Add(new KeyValuePair<Channel, string>(ch, HEADER + "<ChannelHeartBeat xmlns=\"" + NS + "\"/>"));
                    return "";
                case "POST channel":
                    return ""; // eventresponse
            }
            code = 404;
            return Doc("ErrorInfo", E("summary", "Not found"));
        }

        /// <summary>A subscription made again for the same channel set, target and event replaces the old one.</summary>
        string Subscribe(string body)
        {
            XmlDocument d = new XmlDocument();
            d.LoadXml(body);
            Sub s = new Sub { Id = Guid.NewGuid().ToString(), SetId = Tag(d, "channelSetId"), Target = Tag(d, "targetId"),
                Event = Tag(d, "event"), Subscriber = Tag(d, "subscriberId"), App = Tag(d, "applicationId") };
            subs.RemoveAll(x => x.SetId == s.SetId && x.Target == s.Target && x.Event == s.Event);
            subs.Add(s);
            Agent a = Agents.Find(x => x.Id == s.Target);
            CallCenter cc = CallCenters.Find(x => x.Id == s.Target);
            if (a != null && s.Event == "Call Center Agent")
                Post(a.Id, s.Event, "AgentSubscriptionEvent", X("joinData", X("joinInfos", string.Concat(a.CallCenters.Select(c =>
                    X("joinInfo", X("acdUserId", c) + X("available", "true")))))) + X("stateInfo", StateInfo(a)));
            if (cc != null && s.Event == "Call Center Monitoring")
                Monitor(cc);
            return Doc("Subscription", E("subscriptionId", s.Id) + E("expires", 3600));
        }
        #endregion
    }
}
