// Stand-in for the telephony platform's XSI interface, which cannot be had here: one TCP listener on
// 127.0.0.1 answers the XSI REST calls (Basic auth) and holds the event channels that DorlaVexIntf opens,
// from its own state of call centres, agents and calls. A timer-driven simulation changes that state
// (calls arrive, wait, are answered or abandoned, are released; agents change state) and every change
// goes out as the matching event to the subscribed channels. With --tls a second listener on port 443
// serves the same calls and channels over TLS, with the certificate and key of a PFX (empty password).
// Usage: mono Platform.exe [port=80] [user=supervisor] [password=secret] [--tick MS] [--seed N] [--tls FILE.pfx]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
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
        public int AnsweredCalls, ReleasedCalls;
        public long TotalWait, TotalTalk;
    }

    public class Agent
    {
        public string Id, FirstName, LastName, Extension, State;
        public string[] CallCenters;
        public long StateTime, SignInTime, TotalTalk;
        public int WrapUpTicksLeft, CallsHandled;
        public Call CurrentCall;
    }

    public class Call
    {
        public int Number, TicksWaited, PatienceTicks, TalkTicksLeft;
        public CallCenter CallCenter;
        public string CallerAddress;
        public long AddedTime, AnsweredTime;

        public string QueueId
        {
            get { return "callq" + Number; }
        }

        public string LegId
        {
            get { return "call" + Number; }
        }

        public string Tracking
        {
            get { return Number + ":1"; }
        }
    }

    class Channel
    {
        public string Id, SetId;
        public Stream Stream;
    }

    class Subscription
    {
        public string Id, SetId, Target, Event, Subscriber, Application;
    }

    public class Server
    {
        const string NS = "http://schema.dorlavex.com/xsi";
        const string HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        public const int TlsPort = 443;
        public readonly object StateLock = new object();
        public List<CallCenter> CallCenters = new List<CallCenter>();
        public List<Agent> Agents = new List<Agent>();
        public bool Verbose;
        // With a certificate (and its private key), Start also listens on TlsPort with TLS.
        public X509Certificate2 Certificate;
        List<Subscription> subscriptions = new List<Subscription>();
        Dictionary<string, Channel> channels = new Dictionary<string, Channel>(); // by channelSetId
        List<KeyValuePair<Channel, string>> outgoing = new List<KeyValuePair<Channel, string>>();
        HashSet<CallCenter> changedCallCenters = new HashSet<CallCenter>();
        readonly object writeLock = new object(); // orders channel writes; taken before StateLock, never inside it
        TcpListener listener, tlsListener;
        volatile bool running;
        Random random;
        string expectedAuthorization;
        int port, tick, lastCallNumber, lastSequenceNumber;

        public Server(int port, string user, string password, int tick, int seed)
        {
            this.port = port;
            this.tick = tick;
            random = new Random(seed);
            expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));
            string domain = "@tenant.example";
            foreach (string name in new[] { "Sales", "Support", "Billing" })
                CallCenters.Add(new CallCenter { Id = name.ToLower() + domain, Name = name });
            // Each line: user id, first name, last name, extension, state, call centres.
            string[] agentLines = { "0100000002 Anna Berg 2002 Available sales,support", "0100000003 Ben Cole 2003 Available sales",
                "0100000004 Cara Dunn 2004 Unavailable support", "0100000005 Dev Eames 2005 Available support,billing",
                "0100000006 Eve Ford 2006 Sign-Out billing", "0100000007 Finn Gray 2007 Available billing,sales" };
            long now = Now();
            foreach (string[] fields in agentLines.Select(line => line.Split(' ')))
            {
                Agents.Add(new Agent { Id = fields[0] + domain, FirstName = fields[1], LastName = fields[2], Extension = fields[3],
                    State = fields[4], StateTime = now, SignInTime = fields[4] == "Sign-Out" ? 0 : now,
                    CallCenters = fields[5].Split(',').Select(callCenter => callCenter + domain).ToArray() });
            }
        }

        public static void Main(string[] args)
        {
            List<string> positional = new List<string>();
            int tick = 1000;
            int seed = 1;
            X509Certificate2 certificate = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--tick")
                    tick = int.Parse(args[++i]);
                else if (args[i] == "--seed")
                    seed = int.Parse(args[++i]);
                else if (args[i] == "--tls")
                    certificate = new X509Certificate2(args[++i], "");
                else
                    positional.Add(args[i]);
            }
            Server server = new Server(positional.Count > 0 ? int.Parse(positional[0]) : 80, positional.Count > 1 ? positional[1] : "supervisor",
                positional.Count > 2 ? positional[2] : "secret", tick, seed);
            server.Verbose = true;
            server.Certificate = certificate;
            server.Start();
            Console.WriteLine("Platform stand-in listening on 127.0.0.1:" + server.port + (certificate != null ? " and 127.0.0.1:" + TlsPort +
                " (TLS, " + certificate.Subject + ")" : "") + ", tick " + tick + " ms");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            running = true;
            Accept(listener, false);
            if (Certificate != null)
            {
                tlsListener = new TcpListener(IPAddress.Loopback, TlsPort);
                tlsListener.Start();
                Accept(tlsListener, true);
            }
            new Thread(() =>
            {
                while (running)
                {
                    Thread.Sleep(tick);
                    Tick();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>Serves each connection the listener accepts on a thread of its own, until Stop.</summary>
        void Accept(TcpListener from, bool secure)
        {
            new Thread(() =>
            {
                while (running)
                {
                    try
                    {
                        TcpClient client = from.AcceptTcpClient();
                        new Thread(() => Serve(client, secure)) { IsBackground = true }.Start();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            running = false;
            listener.Stop();
            if (tlsListener != null)
                tlsListener.Stop();
            lock (writeLock)
            {
                lock (StateLock)
                {
                    foreach (Channel channel in channels.Values)
                        channel.Stream.Close();
                    channels.Clear();
                }
            }
        }

        static long Now()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        #region Simulation
        void Tick()
        {
            lock (StateLock)
            {
                long now = Now();
                foreach (Agent agent in Agents)
                {
                    double chance = random.NextDouble();
                    if (agent.CurrentCall != null)
                    {
                        if (--agent.CurrentCall.TalkTicksLeft <= 0)
                            Release(agent, now);
                    }
                    else if (agent.State == "Wrap-Up")
                    {
                        if (--agent.WrapUpTicksLeft <= 0)
                            SetState(agent, "Available", now);
                    }
                    else if (agent.State == "Sign-In")
                        SetState(agent, "Available", now);
                    else if (agent.State == "Available" && chance < 0.03)
                        SetState(agent, "Unavailable", now);
                    else if (agent.State == "Available" && chance < 0.04)
                        SetState(agent, "Sign-Out", now);
                    else if (agent.State == "Unavailable" && chance < 0.15)
                        SetState(agent, "Available", now);
                    else if (agent.State == "Sign-Out" && chance < 0.1)
                        SetState(agent, "Sign-In", now);
                }
                foreach (CallCenter callCenter in CallCenters)
                {
                    foreach (Call call in callCenter.Queue.ToList())
                    {
                        Agent free = Agents.Where(agent => agent.State == "Available" && agent.CurrentCall == null &&
                            agent.CallCenters.Contains(callCenter.Id)).OrderBy(agent => agent.StateTime).FirstOrDefault();
                        if (free != null)
                            Answer(call, free, now);
                        else if (++call.TicksWaited > call.PatienceTicks)
                            Abandon(call, now);
                    }
                }
                if (random.NextDouble() < 0.35)
                {
                    CallCenter callCenter = CallCenters[random.Next(CallCenters.Count)];
                    Call call = new Call { Number = ++lastCallNumber, CallCenter = callCenter, AddedTime = now,
                        CallerAddress = "tel:+4420794600" + random.Next(10).ToString("D2"), PatienceTicks = random.Next(3, 12),
                        TalkTicksLeft = random.Next(3, 10) };
                    callCenter.Queue.Add(call);
                    Post(callCenter.Id, "Call Center Queue", "ACDCallAddedEvent", QueueEntry(call, 0, "xsi:"));
                    changedCallCenters.Add(callCenter);
                }
                foreach (CallCenter callCenter in changedCallCenters)
                    Monitor(callCenter);
                changedCallCenters.Clear();
            }
            Flush();
        }

        void Answer(Call call, Agent agent, long now)
        {
            call.CallCenter.Queue.Remove(call);
            call.AnsweredTime = now;
            agent.CurrentCall = call;
            call.CallCenter.AnsweredCalls++;
            call.CallCenter.TotalWait += now - call.AddedTime;
            Post(call.CallCenter.Id, "Call Center Queue", "ACDCallAnsweredByAgentEvent",
                Element("answeringUserId", agent.Id) + Element("answeringCallId", call.LegId) + QueueEntry(call, now, "xsi:"));
            Post(agent.Id, "Standard Call", "CallAnsweredEvent", "<xsi:call>" + CallFields(call, 0, "xsi:") + "</xsi:call>");
            changedCallCenters.UnionWith(CallCentersOf(agent));
        }

        void Abandon(Call call, long now)
        {
            call.CallCenter.Queue.Remove(call);
            Post(call.CallCenter.Id, "Call Center Queue", "ACDCallAbandonedEvent", QueueEntry(call, now, "xsi:"));
            changedCallCenters.Add(call.CallCenter);
        }

        void Release(Agent agent, long now)
        {
            Call call = agent.CurrentCall;
            agent.CurrentCall = null;
            call.CallCenter.ReleasedCalls++;
            call.CallCenter.TotalTalk += now - call.AnsweredTime;
            agent.CallsHandled++;
            agent.TotalTalk += now - call.AnsweredTime;
            Post(agent.Id, "Standard Call", "CallReleasedEvent", "<xsi:call>" + CallFields(call, now, "xsi:") + "</xsi:call>");
            Post(agent.Id, "Call Center Agent Monitoring", "CallCenterAgentMonitoringEvent", "<xsi:monitoringStatus>" +
                ValueElement("averageACDCallTime", agent.TotalTalk / agent.CallsHandled) + ValueElement("averageACDOutgoingCallTime", 0) +
                "</xsi:monitoringStatus>");
            agent.WrapUpTicksLeft = random.Next(2, 5);
            SetState(agent, "Wrap-Up", now);
        }

        void SetState(Agent agent, string state, long now)
        {
            agent.State = state;
            agent.StateTime = now;
            if (state == "Sign-In")
                agent.SignInTime = now;
            Post(agent.Id, "Call Center Agent", "AgentStateEvent", "<xsi:agentStateInfo>" + StateInfo(agent) + "</xsi:agentStateInfo>");
            changedCallCenters.UnionWith(CallCentersOf(agent));
        }

        IEnumerable<CallCenter> CallCentersOf(Agent agent)
        {
            return CallCenters.Where(callCenter => agent.CallCenters.Contains(callCenter.Id));
        }

        void Monitor(CallCenter callCenter)
        {
            List<Agent> assigned = Agents.Where(agent => agent.CallCenters.Contains(callCenter.Id)).ToList();
            List<Agent> staffed = assigned.Where(agent => agent.State != "Sign-Out").ToList();
            long speedOfAnswer = callCenter.AnsweredCalls == 0 ? 0 : callCenter.TotalWait / callCenter.AnsweredCalls;
            Post(callCenter.Id, "Call Center Monitoring", "CallCenterMonitoringEvent", "<xsi:monitoringStatus>" +
                ValueElement("averageHandlingTime", callCenter.ReleasedCalls == 0 ? 0 : callCenter.TotalTalk / callCenter.ReleasedCalls) +
                ValueElement("expectedWaitTime", speedOfAnswer) + ValueElement("averageSpeedOfAnswer", speedOfAnswer) +
                ValueElement("longestWaitTime", callCenter.Queue.Count == 0 ? 0 : Now() - callCenter.Queue.Min(call => call.AddedTime)) +
                ValueElement("numCallsInQueue", callCenter.Queue.Count) + Element("numAgentsAssigned", assigned.Count) +
                Element("numAgentsStaffed", staffed.Count) +
                Element("numStaffedAgentsIdle", staffed.Count(agent => agent.State == "Available" && agent.CurrentCall == null)) +
                Element("numStaffedAgentsUnavailable", staffed.Count(agent => agent.State == "Unavailable")) + "</xsi:monitoringStatus>");
        }
        #endregion

        #region XML
        /// <summary>An element in the xsi: prefix of events, or in the prefix given ("" in replies, which use the default namespace).</summary>
        static string Element(string name, object value, string prefix = "xsi:")
        {
            return "<" + prefix + name + ">" + value + "</" + prefix + name + ">";
        }

        static string PlainElement(string name, object value)
        {
            return Element(name, value, "");
        }

        /// <summary>A figure of a monitoring event, which the platform wraps in a value element.</summary>
        static string ValueElement(string name, object value)
        {
            return Element(name, Element("value", value));
        }

        static string Document(string root, string inner)
        {
            return HEADER + "<" + root + " xmlns=\"" + NS + "\">" + inner + "</" + root + ">";
        }

        /// <summary>The text of the first element of that name, or "" when there is none.</summary>
        static string FirstText(XmlDocument document, string name)
        {
            XmlNodeList found = document.GetElementsByTagName(name);
            return found.Count > 0 ? found[0].InnerText : "";
        }

        static string StateInfo(Agent agent)
        {
            return Element("state", agent.State) + Element("stateTimestamp", Element("value", agent.StateTime)) +
                Element("signInTimestamp", agent.SignInTime);
        }

        static string QueueEntry(Call call, long removed, string prefix)
        {
            return Element("queueEntry", Element("callId", call.QueueId, prefix) + Element("extTrackingId", call.Tracking, prefix) +
                Element("remoteParty", Element("address", call.CallerAddress, prefix) + Element("callType", "Network", prefix), prefix) +
                Element("addTime", call.AddedTime, prefix) + (removed > 0 ? Element("removeTime", removed, prefix) : ""), prefix);
        }

        static string CallFields(Call call, long released, string prefix)
        {
            return Element("callId", call.LegId, prefix) + Element("extTrackingId", call.Tracking, prefix) +
                Element("personality", "Terminator", prefix) + Element("state", released > 0 ? "Released" : "Active", prefix) +
                Element("remoteParty", Element("address", call.CallerAddress, prefix) + Element("callType", "Network", prefix), prefix) +
                Element("startTime", call.AddedTime, prefix) + Element("answerTime", call.AnsweredTime, prefix) +
                (released > 0 ? Element("releaseTime", released, prefix) : "") +
                Element("acdCallInfo", Element("acdUserId", call.CallCenter.Id, prefix) + Element("acdName", call.CallCenter.Name, prefix), prefix);
        }

        /// <summary>Queues an event for every subscription on target and event type; Flush writes them. Called under StateLock.</summary>
        void Post(string target, string eventName, string type, string data)
        {
            foreach (Subscription subscription in subscriptions.Where(each => each.Target == target && each.Event == eventName))
            {
                Channel channel;
                if (!channels.TryGetValue(subscription.SetId, out channel))
                    continue;
                outgoing.Add(new KeyValuePair<Channel, string>(channel, HEADER + "<xsi:Event xmlns:xsi=\"" + NS +
                    "\" xmlns:xsi1=\"http://www.w3.org/2001/XMLSchema-instance\" xsi1:type=\"xsi:SubscriptionEvent\">" +
                    Element("eventID", Guid.NewGuid()) + Element("sequenceNumber", ++lastSequenceNumber) + Element("userId", subscription.Subscriber) +
                    Element("externalApplicationId", subscription.Application) + Element("subscriptionId", subscription.Id) +
                    Element("channelId", channel.Id) + Element("targetId", target) +
                    "<xsi:eventData xsi1:type=\"xsi:" + type + "\">" + data + "</xsi:eventData></xsi:Event>"));
            }
        }

        void Flush()
        {
            lock (writeLock)
            {
                List<KeyValuePair<Channel, string>> queued;
                lock (StateLock)
                {
                    queued = outgoing;
                    outgoing = new List<KeyValuePair<Channel, string>>();
                }
                foreach (KeyValuePair<Channel, string> message in queued)
                {
                    try
                    {
                        Write(message.Key.Stream, message.Value);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion

        #region HTTP
        static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }

        static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();
            int read;
            while ((read = stream.ReadByte()) != -1 && read != '\n')
            {
                if (read != '\r')
                    line.Append((char)read);
            }
            return read == -1 && line.Length == 0 ? null : line.ToString();
        }

        static void Reply(Stream stream, int code, string body)
        {
            Write(stream, "HTTP/1.1 " + code + (code == 200 ? " OK" : code == 401 ? " Unauthorized" : " Not Found") + "\r\nDate: " +
                DateTime.UtcNow.ToString("R") + "\r\n" + (code == 401 ? "WWW-Authenticate: Basic realm=\"XSI\"\r\n" : "") +
                "Content-Type: application/xml;charset=UTF-8\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
        }

        /// <summary>
        /// One connection: HTTP/1.1 requests in turn; a channel request keeps the socket for events. A secure
        /// connection first takes the TLS handshake as server, then runs the same.
        /// </summary>
        void Serve(TcpClient client, bool secure)
        {
            Stream stream = client.GetStream();
            Channel channel = null;
            try
            {
                if (secure)
                {
                    SslStream sslStream = new SslStream(stream, false);
                    sslStream.AuthenticateAsServer(Certificate, false, SslProtocols.Tls12, false);
                    stream = sslStream;
                }
                while (true)
                {
                    string line;
                    while ((line = ReadLine(stream)) == "")
                    {
                    }
                    if (line == null)
                        break;
                    string[] requestLine = line.Split(' ');
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    while ((line = ReadLine(stream)) != null && line != "")
                    {
                        if (line.IndexOf(':') > 0)
                            headers[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
                    }
                    string header;
                    if (headers.ContainsKey("Expect"))
                        Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
                    byte[] body = new byte[headers.TryGetValue("Content-Length", out header) ? int.Parse(header) : 0];
                    for (int done = 0, read; done < body.Length; done += read)
                    {
                        if ((read = stream.Read(body, done, body.Length - done)) <= 0)
                            return;
                    }
                    string method = requestLine[0];
                    string path = requestLine[1].Split('?')[0];
                    string text = Encoding.ASCII.GetString(body);
                    string[] parts = path.Substring(path.IndexOf("/v2.0/") + 6).Split('/').Select(Uri.UnescapeDataString).ToArray();
                    if (Verbose)
                        Console.WriteLine(method + " " + requestLine[1]);
                    if (!headers.TryGetValue("Authorization", out header) || header != expectedAuthorization)
                        Reply(stream, 401, "");
                    else if (method == "POST" && path.StartsWith("/com.dorlavex.async/") && path.EndsWith("/v2.0/channel"))
                        channel = OpenChannel(stream, text);
                    else
                    {
                        int code = 200;
                        string result;
                        lock (StateLock)
                            result = Handle(method, parts, text, ref code);
                        Reply(stream, code, result);
                        Flush();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (channel != null)
                {
                    lock (StateLock)
                    {
                        Channel current;
                        if (channels.TryGetValue(channel.SetId, out current) && current == channel)
                            channels.Remove(channel.SetId);
                    }
                }
                client.Close();
            }
        }

        Channel OpenChannel(Stream stream, string body)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(body);
            Channel channel = new Channel { Id = Guid.NewGuid().ToString(), SetId = FirstText(document, "channelSetId"), Stream = stream };
            lock (writeLock)
            {
                Write(stream, "HTTP/1.1 200 OK\r\nDate: " + DateTime.UtcNow.ToString("R") + "\r\nContent-Type: application/xml;charset=UTF-8\r\n\r\n" +
                    Document("Channel", PlainElement("channelId", channel.Id) + PlainElement("channelSetId", channel.SetId) +
                    PlainElement("priority", 1) + PlainElement("weight", 100) + PlainElement("expires", 3600)));
                // A newer channel of the same set replaces the old one, so events are never sent twice.
                lock (StateLock)
                    channels[channel.SetId] = channel;
            }
            return channel;
        }

        /// <summary>The REST calls, answered from the state. parts is the path after /v2.0/. Called under StateLock.</summary>
        string Handle(string method, string[] parts, string body, ref int code)
        {
            string id = parts.Length > 1 ? parts[1] : "";
            Agent agent = Agents.Find(each => each.Id == id);
            CallCenter callCenter = CallCenters.Find(each => each.Id == id);
            bool onCall = agent != null && agent.CurrentCall != null && parts.Length > 3 && agent.CurrentCall.LegId == parts[3];
            Channel channel = channels.Values.FirstOrDefault(each => each.Id == id);
            // The path without its ids: "GET user/calls/*" for a call of a user, "PUT channel/heartbeat" and so on.
            string key = method + " " + parts[0] + (parts.Length > 2 ? "/" + parts[2] : "") +
                (parts.Length > 3 ? "/" + (parts[2] == "calls" ? "*" : parts[3]) : "") + (parts.Length > 4 ? "/" + parts[4] : "");
            switch (key)
            {
                case "GET versions":
                    return Document("Versions", PlainElement("versionInfo", PlainElement("version", "v2.0")));
                case "GET user/directories/CallCenters":
                    return Document("CallCenters", string.Concat(CallCenters.Select(each => PlainElement("callCenter", each.Id))));
                case "GET user/directories/Agents":
                    return Document("CallCenterAgents", string.Concat(CallCenters.Select(each => PlainElement("callCenter",
                        PlainElement("serviceUserId", each.Id) + PlainElement("agentList", string.Concat(Agents
                            .Where(member => member.CallCenters.Contains(each.Id))
                            .Select(member => PlainElement("userDetails", PlainElement("userId", member.Id) +
                                PlainElement("firstName", member.FirstName) + PlainElement("lastName", member.LastName) +
                                PlainElement("extension", member.Extension)))))))));
                case "GET user/profile":
                    return Document("Profile", PlainElement("userId", id) + PlainElement("countryCode", 44));
                case "GET user/services/CallCenter":
                    if (agent == null)
                        break;
                    return Document("CallCenter", PlainElement("agentACDState", agent.State) + PlainElement("callCenterList",
                        string.Concat(agent.CallCenters.Select(each => PlainElement("callCenterDetails",
                            PlainElement("serviceUserId", each) + PlainElement("available", "true"))))));
                case "GET user/calls":
                    return Document("Calls", agent != null && agent.CurrentCall != null ? PlainElement("call",
                        PlainElement("callId", agent.CurrentCall.LegId) + PlainElement("extTrackingId", agent.CurrentCall.Tracking)) : "");
                case "GET user/calls/*":
                    if (!onCall)
                        break;
                    return Document("Call", CallFields(agent.CurrentCall, 0, ""));
                case "PUT user/calls/*/Talk":
                    if (!onCall)
                        break;
                    return "";
                case "DELETE user/calls/*":
                    if (!onCall)
                        break;
                    Release(agent, Now());
                    return "";
                case "POST user":
                    return Subscribe(body);
                case "GET callcenter/profile":
                    if (callCenter == null)
                        break;
                    return Document("ACDProfile", PlainElement("serviceInstanceProfile", PlainElement("name", callCenter.Name)));
                case "GET callcenter/profile/DispositionCodes":
                    if (callCenter == null)
                        break;
                    return Document("ACDCallDispostionCodes", PlainElement("dispositionCodes", string.Concat(callCenter.Codes.Select(each =>
                        PlainElement("dispositionCodeDetail", PlainElement("code", each.Split(':')[0]) +
                            PlainElement("description", each.Split(':')[1]) + PlainElement("level", "Group"))))));
                case "GET callcenter/profile/Dnis":
                    if (callCenter == null)
                        break;
                    return Document("ACDDNIS", PlainElement("dnisInfoList", PlainElement("dnisInfo", PlainElement("name", callCenter.Name + "(Primary)"))));
                case "GET callcenter/calls":
                    if (callCenter == null)
                        break;
                    return Document("CallCenterQueueCalls", PlainElement("queueEntries", string.Concat(callCenter.Queue.Select(each =>
                        QueueEntry(each, 0, "")))));
                case "PUT subscription":
                    if (subscriptions.Any(each => each.Id == id))
                        return Document("Subscription", PlainElement("subscriptionId", id) + PlainElement("expires", 3600));
                    code = 404;
                    return Document("ErrorInfo", PlainElement("summary", "Subscription not found") + PlainElement("errorCode", 110862));
                case "PUT channel":
                    if (channel == null)
                        break;
                    return Document("Channel", PlainElement("channelId", id) + PlainElement("expires", 3600));
                case "PUT channel/heartbeat":
                    if (channel == null)
                        break;
                    outgoing.Add(new KeyValuePair<Channel, string>(channel, HEADER + "<ChannelHeartBeat xmlns=\"" + NS + "\"/>"));
                    return "";
                case "POST channel":
                    return ""; // eventresponse
            }
            code = 404;
            return Document("ErrorInfo", PlainElement("summary", "Not found"));
        }

        /// <summary>A subscription made again for the same channel set, target and event replaces the old one.</summary>
        string Subscribe(string body)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(body);
            Subscription subscription = new Subscription { Id = Guid.NewGuid().ToString(), SetId = FirstText(document, "channelSetId"),
                Target = FirstText(document, "targetId"), Event = FirstText(document, "event"),
                Subscriber = FirstText(document, "subscriberId"), Application = FirstText(document, "applicationId") };
            subscriptions.RemoveAll(each => each.SetId == subscription.SetId && each.Target == subscription.Target &&
                each.Event == subscription.Event);
            subscriptions.Add(subscription);
            Agent agent = Agents.Find(each => each.Id == subscription.Target);
            CallCenter callCenter = CallCenters.Find(each => each.Id == subscription.Target);
            if (agent != null && subscription.Event == "Call Center Agent")
            {
                Post(agent.Id, subscription.Event, "AgentSubscriptionEvent", Element("joinData", Element("joinInfos",
                    string.Concat(agent.CallCenters.Select(each => Element("joinInfo", Element("acdUserId", each) +
                        Element("available", "true")))))) + Element("stateInfo", StateInfo(agent)));
            }
            if (callCenter != null && subscription.Event == "Call Center Monitoring")
                Monitor(callCenter);
            return Document("Subscription", PlainElement("subscriptionId", subscription.Id) + PlainElement("expires", 3600));
        }
        #endregion
    }
}
