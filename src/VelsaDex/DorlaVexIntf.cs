using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace VelsaDex
{
	
	
	/// <summary>
	/// Dispose stops the channel, wakes the heartbeat loop, removes the CRMIntegrationWrapper
	/// handler and saves stats; Disconnect alone leaves the heartbeat thread and the CRM handler in
	/// place.
	/// </summary>
	public class DorlaVexIntf : IDisposable
	{
	    #region Variables
	    // Settings
		private  List<DorlaVexAgent> _Agents  = new List<DorlaVexAgent>();
		/// <summary>
		/// One VelsaDex per call center, looked up by CallCenterID. Several handlers lock this list
		/// while searching it and then lock the found entry while changing its counters and call
		/// lists.
		/// </summary>
		private  List<VelsaDex> _CallCenters = new List<VelsaDex>();
		/// <summary>
		/// Subscription ids returned by AddCallCenterSubscription and AddAgentSubscription.
		/// UpdateSubscriptionsWorker renews a copy of this list, and RegisterSubscriptionsWorker
		/// clears it before subscribing so only ids from the current registration pass are renewed.
		/// </summary>
		private List<string> _SubscriptionIds = new List<string>();
		/// <summary>
		/// Stop request shared by the listener loop, the socket read callback, the agent refresh
		/// and both subscribe loops; each checks it between steps and returns. Disconnect and
		/// StopSubscribing set it, Connect clears it before starting a new listener, and an SSL
		/// authentication failure sets it so the listener gives up instead of retrying.
		/// </summary>
		volatile bool _shouldStop = false;
		/// <summary>
		/// Set by Dispose and by an HTTP 401 on the channel. While true, Reconnect and
		/// ReconnectWorker do nothing and HeartBeatWorker leaves its loop; Connect and
		/// ResetShuttingDownFlag clear it.
		/// </summary>
		volatile bool _ShuttingDown = false;
		/// <summary>
		/// Interruptible sleep for the heartbeat loop: WaitOne returns after HEARTBEAT_INTERVAL or
		/// as soon as Dispose sets it. Nothing in this class resets it.
		/// </summary>
		ManualResetEvent _HeartBeatShutdownEvent = new ManualResetEvent(false);
		/// <summary>
		/// Holds the listener thread once it has started reading. The read callback sets it on an
		/// IO failure and Disconnect sets it to release the thread; the listener then closes its
		/// socket and loops to reopen or exits when _shouldStop is set. Connect and each loop pass
		/// reset it first.
		/// </summary>
		ManualResetEvent _ChannelWaitEvent = new ManualResetEvent(false);
		
		/// <summary>
		/// Local clock minus server clock, taken from the Date header of the channel response. It
		/// is static, so every instance shares it, and ServerDateTime is static too.
		/// </summary>
		static TimeSpan _ServerOffset = new TimeSpan(0);
		
		/// <summary>
		/// Country code from the configured user's profile, read in ReloadAgents; it stays empty if
		/// that request fails.
		/// </summary>
		String _CountryCode = "";
		/// <summary>
		/// When true, event acknowledgements are not posted and call center, agent and subscription
		/// loading return early, so the lists keep whatever LoadStats or callers put there.
		/// </summary>
		Boolean _SimulationMode = false;
		


		/// <summary>
		/// First group of a fresh GUID, chosen once per instance and sent in the channel request
		/// and in every subscription body; channels reopened by Reconnect reuse the same value.
		/// </summary>
		String ChannelSetId = Guid.NewGuid().ToString().Split('-').First();
		/// <summary>
		/// Id taken from the server's Channel message; UpdateChannel and SendHeartBeat build their
		/// URLs from it, and the heartbeat only calls them once bConnected is set by that same
		/// message.
		/// </summary>
		String _ChannelId = "";
		/// <summary>
		/// Sent as applicationId in each subscription; the suffix comes from a GUID, so two running
		/// instances send different values.
		/// </summary>
		String ApplicationId = "galnotecWallboard" + Guid.NewGuid().ToString().Split('-').First();
		/// <summary>
		/// True from the Channel message until Disconnect; the heartbeat loop sends channel
		/// renewals and heartbeats and refreshes agents only while it is set.
		/// </summary>
		volatile bool bConnected = false;
		/// <summary>
		/// Keeps Connect and Reconnect from starting a second heartbeat thread; HeartBeatWorker
		/// clears it when its loop ends so a later Connect can start a new one.
		/// </summary>
		bool _HeartBeatStarted = false;

		/// <summary>
		/// Lifetime in seconds requested for the channel and every subscription. The heartbeat
		/// renews both once EXPIRES - 300 = 3300 seconds have passed since ChannelInitTime, leaving
		/// five minutes of margin.
		/// </summary>
		int EXPIRES = 3600;
		/// <summary>
		/// Milliseconds between heartbeat ticks; with FORCE_RECONNECT_TIME at 120 seconds, about
		/// twelve ticks pass without a received heartbeat before a reconnect is forced.
		/// </summary>
		int HEARTBEAT_INTERVAL = 10000;
		
		/// <summary>
		/// Markers the read callback applies to raw socket text: a chunk ending with one of the
		/// three closing markers completes the buffered data, and XML_HEADER is the separator that
		/// splits that data into single messages.
		/// </summary>
		public string XML_HEADER = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
		public string CHANNEL_CLOSE = "</Channel>";
		public string EVENT_CLOSE = "</xsi:Event>";
		public string HEARTBEAT_CLOSE = "<ChannelHeartBeat xmlns=\"http://schema.dorlavex.com/xsi\"/>";
		

		
		/// <summary>
		/// Agent state trace; the Config setter copies DebugLogging into Enabled and Connect points
		/// it at DataDirectory under the name Agent.
		/// </summary>
		private NamedLogger _AgentStateLog;
		private Thread _HeartBeatThread;
		private Thread _RefreshAgentThread;
		private Thread _EventListenerThread;
		private Thread _SubscriptionThread;
		/// <summary>
		/// Passed to every XsiRequest call. Reconnect replaces it with an empty container, so a
		/// reconnect starts without the cookies of the old session.
		/// </summary>
		private CookieContainer _Cookies;
		
		/// <summary>
		/// Seconds without a received ChannelHeartBeat after which the heartbeat loop forces a
		/// reconnect.
		/// </summary>
		int FORCE_RECONNECT_TIME = 120;
		/// <summary>
		/// Set at the start of each full agent refresh and by ReloadAgents; the heartbeat starts a
		/// new refresh thread once five minutes have passed since this time.
		/// </summary>
		DateTime LastAgentRefreshTime = DateTime.Now;
		
		/// <summary>
		/// Updated on every ChannelHeartBeat message and when a reconnect is forced, so the 120
		/// second check restarts from the reconnect instead of firing again on every tick.
		/// </summary>
		private DateTime LastHeartBeatReceviedTime = DateTime.Now;
		/// <summary>
		/// Set when a Channel message opens the channel and when UpdateChannel renews it; the
		/// renewal check counts from here.
		/// </summary>
		private DateTime ChannelInitTime;
		
		/// <summary>
		/// False until LoadCallCenterWorker finishes its first full load. While false, each Channel
		/// message starts the full load; afterwards a Channel message only registers subscriptions
		/// again. Reconnect(true) sets it back to false.
		/// </summary>
		bool LoadedCallCenter = false;
		
		/// <summary>
		/// Hour of the last hourly Database snapshot, starting at the hour of construction, so the
		/// first snapshot waits for the next change of hour.
		/// </summary>
		int lastHourDatabaseSave = DateTime.Now.Hour;
		
		/// <summary>
		/// Host used for every request and for the channel socket. The Config setter and
		/// Reconnect(true) set it to Config.Host; Connect may rewrite it for lab usernames, and a
		/// 302 from XsiRequest or from the channel moves it to the redirect target.
		/// </summary>
		String _CurrentHost;
		
		private WallboardHostSettings _Config;
		private SettingsReader _SettingsReader;
		
		/// <summary>
		/// Clears the flag that blocks reconnects, for example after a 401 on the channel or after
		/// Dispose, so a later Reconnect call is carried out.
		/// </summary>
		public void ResetShuttingDownFlag ()
		{
			this._ShuttingDown = false;
			
		}
	    #endregion
		

		/// <summary>
		/// The lock covers only the read of the field; callers receive the live list, so
		/// SubscribeAllAgents locks it again while copying the ids.
		/// </summary>
		public List<DorlaVexAgent> Agents { 
			get 
			{ 
				lock (_Agents)
				{
					return _Agents;
				}
			} 
		}
		
		public List<VelsaDex> CallCenters { 
			get 
			{ 
				lock (_CallCenters)
				{
					return _CallCenters;
				}
			}
		}
		
		/// <summary>
		/// Local time corrected by _ServerOffset. If the local clock reads 10:00:05 when the
		/// server's Date header says 10:00:00, the offset is 5 seconds and this returns 10:00:00 at
		/// that moment.
		/// </summary>
		public static DateTime ServerDateTime {
			get {
				return DateTime.Now - _ServerOffset;
			}
		}
		
		void SetServerTimeOffset(DateTime ServerTime)
		{
			_ServerOffset = DateTime.Now - ServerTime;
		}
		
		public String CountryCode {
			get
			{
				return _CountryCode;
			}
		}
		
		public Boolean SimulationMode {
			get
			{
				return _SimulationMode;
			}
			set
			{
				_SimulationMode = value;
			}
		}

		public event ConnectEvent Connected;
		public event ConnectEvent Disconnected;
		public event ConnectEvent AgentSubscriptionFailure;
		public event StatusEvent EventLog;
		public event DebugEvent DebugLog;
		
		/// <summary>
		/// Each raise helper checks for subscribers before invoking, and handlers run synchronously
		/// on whichever thread raised them: the socket read callback, the heartbeat thread or a
		/// loading thread.
		/// </summary>
		protected virtual void ConnectedEvent (string Data)
		{
			if (Connected != null) {
				Connected(Data);
			}
		}
		
		protected virtual void DisconnectedEvent (string Data)
		{
			if (Disconnected != null) {
				Disconnected(Data);
			}
		}
		protected virtual void AgentSubscriptionFailureEvent (string Data)
		{
			if (AgentSubscriptionFailure != null) {
				AgentSubscriptionFailure(Data);
			}
		}
		
		protected virtual void StatusEvent (string Type, string Data, string Raw)
		{
			if (EventLog != null) {
				EventLog(Type, Data, Raw);
			}
		}

		protected virtual void DebugEvent (string Data)
		{
			if (DebugLog != null) {
				DebugLog(Data);
			}
		}
	

		/// <summary>
		/// Setting a config also resets _CurrentHost to Config.Host, copies DebugLogging into the
		/// agent log and turns simulation mode on when the config asks for it; a config without
		/// SimulationMode never turns it off.
		/// </summary>
		public WallboardHostSettings Config {
			get { return _Config; }
			set
			{
				_Config = value;
				if (_Config != null)
				{
					_AgentStateLog.Enabled = _Config.DebugLogging;
					_CurrentHost = _Config.Host;
				    if (_Config.SimulationMode)
						_SimulationMode = true;
				}
			}
		}
		
		public SettingsReader SettingsReader {
			get { return _SettingsReader; }
			set { _SettingsReader = value;} 
		}
		
		/// <summary>
		/// Keeps only the characters 0 to 9, so '+1 (555) 010-2030' becomes '15550102030'; an empty
		/// or all-punctuation string gives an empty result.
		/// </summary>
		private string cleanTel (string tel)
		{
			string digits = "";
			for (int i = 0; i < tel.Length; i++)
			{
				char ch = tel[i];
				if (ch >= '0' && ch <= '9')
					digits += ch.ToString();
			}
			return digits;
		}
		
		#region Constructor
		/// <summary>
		/// Hooks the static CRMIntegrationWrapper.ContactEvent so contacts found by CRM lookups are
		/// attached to calls; Dispose removes the handler, since a static event otherwise keeps
		/// this instance reachable.
		/// </summary>
		public DorlaVexIntf ()
		{
			_CallCenters = new List<VelsaDex>();
			_Agents = new List<DorlaVexAgent>();
			_SubscriptionIds = new List<string>();
		    _AgentStateLog = new NamedLogger("", "");
		    _Cookies = new CookieContainer();
			// Register for CRM Contact Events
			CRMIntegrationWrapper.ContactEvent += new CRMIntegrationWrapper.ContactEventDelegate(_CRM_ContactEvent);
		}
		#endregion
		
		#region Dispose
		/// <summary>
		/// Order matters: _ShuttingDown is set first so reconnects triggered while threads stop are
		/// refused, Disconnect then stops the channel and subscription work, and only then is the
		/// heartbeat woken and given two seconds before Abort. Stats are saved last when a config
		/// exists.
		/// </summary>
		public void Dispose ()
		{
			_ShuttingDown = true;
			Disconnect();
			try
			{
				_HeartBeatShutdownEvent.Set();
				if (_HeartBeatThread != null)
					if (!_HeartBeatThread.Join(2000))
						_HeartBeatThread.Abort();
			}
			catch (Exception ex)
			{
				Logger.Log("Exception joining Hearbeat thread " + ex.Message);
			}
			// Removing with a new delegate instance works because delegates compare equal by
			// target and method.
			CRMIntegrationWrapper.ContactEvent -= new CRMIntegrationWrapper.ContactEventDelegate(_CRM_ContactEvent);
			if (_Config != null)
				SaveStats();
		}
		#endregion CRM 
		
		/// <summary>
		/// Takes the call center list lock and sets the contact on every ACD call in every call
		/// center whose CRMLookupRef matches, so several calls sharing a reference all receive it.
		/// </summary>
		private void _CRM_ContactEvent (CRMContact aContact)
		{
			lock (_CallCenters)
			{
				foreach (VelsaDex cc in _CallCenters)
				{
					foreach (ACDCall ac in cc.ACDCalls)
					{
						if (ac.CRMLookupRef == aContact.CRMLookupRef)
						{
							ac.Contact = aContact;
						}
					}
				}
			}
		}
		
		#region Load/Save Stats
		/// <summary>
		/// Both file names are appended directly to DataDirectory, so that setting needs its
		/// trailing path separator.
		/// </summary>
		string C_CALLCENTRE_FILE = "callcentres.xml";
		string C_AGENTS_FILE = "agents.xml";
		
		/// <summary>
		/// Replaces the in-memory lists with the saved XML when the files exist; agents are skipped
		/// when Config.Webex is set. Any exception, such as a malformed file, is swallowed and
		/// leaves the lists as they were at that point, so a call center list that loaded stays
		/// loaded.
		/// </summary>
		public void LoadStats ()
		{
			try
			{
				lock (_CallCenters)
				{
					if (System.IO.File.Exists(_Config.DataDirectory + C_CALLCENTRE_FILE))
					{
						using (System.IO.TextReader tr = new System.IO.StreamReader(_Config.DataDirectory + C_CALLCENTRE_FILE))
						{
							System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(this._CallCenters.GetType());
							this._CallCenters = (List<VelsaDex>)ser.Deserialize(tr);
						}
					}
				}
				
				if (!_Config.Webex)
				{
					lock (_Agents)
					{
						if (System.IO.File.Exists(_Config.DataDirectory + C_AGENTS_FILE))
						{
							using (System.IO.TextReader tr = new System.IO.StreamReader(_Config.DataDirectory + C_AGENTS_FILE))
							{
								System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(this._Agents.GetType());
								this._Agents = (List<DorlaVexAgent>)ser.Deserialize(tr);
							}
						}
					}
				}
			}
			catch {}
		}
		
		/// <summary>
		/// Each call starts a new thread; the heartbeat calls it only when five minutes have
		/// passed, and RefreshAllAgentStates resets that timer at its start, so a slow refresh is
		/// not started again on the next tick.
		/// </summary>
		void StartRefreshAllAgentStates()
		{
			_RefreshAgentThread = new Thread(new ThreadStart(RefreshAllAgentStates));
			_RefreshAgentThread.Start();
		}
		
		/// <summary>
		/// Copies the ids under the list lock, then asks the server for each agent's ACD state
		/// without holding it, so event handlers can still look agents up during the slow HTTP
		/// round trips.
		/// </summary>
		void RefreshAllAgentStates()
		{
			LastAgentRefreshTime = DateTime.Now;
			List<String> agentIds = new List<string>();
			lock (_Agents)
			{
				foreach (DorlaVexAgent Agent in _Agents)
				{
					agentIds.Add(Agent.UserID);
				}
			}
			
			foreach (String AgentUserId in agentIds)
			{
				if (_shouldStop)
					return;
				XSIResponse Res = XsiRequest("GET", _Config.HTTP + this._CurrentHost + "/" + this._Config.ActionPath + "/v2.0/user/" + AgentUserId + "/services/CallCenter", "", _Cookies);
				if (Res.Success)
				{
					System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
					xDoc.LoadXml(Res.Data);
					System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
					nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					String RecvACDState = xDoc.SelectSingleNode("//ns:CallCenter//ns:agentACDState", nsmgr).InnerText;
					
					DorlaVexAgent Agent;
					lock (_Agents)
					{
						// The agent is looked up again because the list may have been replaced or
						// changed while the request was running.
						Agent = _Agents.Find(delegate(DorlaVexAgent x) {return x.UserID == AgentUserId;});
					}
					if (Agent != null)
					{
					    lock(Agent)
					    {
    						// The state before and after is logged because GetAgentCalls can
    						// overwrite the server's state with On-Call when the agent has calls;
    						// the two status messages tell whether the refresh changed anything.
    						string CurACDState = Agent.ACDState;
    						Agent.ACDState = RecvACDState;
    						GetAgentCalls(Agent);
    						_AgentStateLog.Log("RefreshAllAgentStates " + Agent.Firstname + " " + Agent.Lastname + " State Before Refresh : " + CurACDState + " State (Post Refresh) : " + RecvACDState + " State (Post CallsCheck) : " + Agent.ACDState);
    						if (CurACDState == Agent.ACDState)
    							StatusEvent("Agent", "RefreshAllAgentStates Refreshed Agent " + Agent.Firstname + " " + Agent.Lastname + " (" + AgentUserId + ")", " State Before Refresh : " + CurACDState + " State (Post Refresh) : " + RecvACDState + " State (Post CallsCheck) : " + Agent.ACDState);
    						else
    							StatusEvent("Agent", "RefreshAllAgentStates Refreshed Agent - state was incorrect " + Agent.Firstname + " " + Agent.Lastname + " (" + AgentUserId + ")", " State Before Refresh : " + CurACDState + " State (Post Refresh) : " + RecvACDState + " State (Post CallsCheck) : " + Agent.ACDState);
					    }
					}
					else
						StatusEvent("Agent", "RefreshAllAgentStates Invalid Agent " + AgentUserId, ""); 

				}
				else
					StatusEvent("Agent", "RefreshAllAgentStates Failed to get Agent Calls ", Res.Data); 
			}
		}
		
		/// <summary>
		/// Writes both lists to XML while holding each list's lock, then saves settings through
		/// SettingsReader. An empty DataDirectory skips the files but not the settings, and file
		/// errors are logged rather than thrown.
		/// </summary>
		public void SaveStats ()
		{
			if (_Config.DataDirectory != "")
			{
				try
				{
					lock (_CallCenters)
					{
						using (System.IO.TextWriter tw = new System.IO.StreamWriter(_Config.DataDirectory + C_CALLCENTRE_FILE))
						{
							System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(this._CallCenters.GetType());
							ser.Serialize(tw, this._CallCenters);
						}
					}
					lock (_Agents)
					{
						using (System.IO.TextWriter tw = new System.IO.StreamWriter(_Config.DataDirectory + C_AGENTS_FILE))
						{
							System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(this._Agents.GetType());
							ser.Serialize(tw, this._Agents);
						}
					}
				}
				catch (Exception ex)
				{
					Logger.Log("Failed to save call center / agents stats " + ex.Message);
				}
			}
			
			if (_SettingsReader != null)
			{
				if (!_SettingsReader.SaveSettings())
				{
					Logger.Log("SaveStats - Failed to save settings");
				}
			}
		}
		#endregion
		
		#region Connection / Registration
		/// <summary>
		/// Starts the heartbeat thread once, applies branding and lab host rules, fills default
		/// event and action paths, then starts the event listener thread; loading and subscribing
		/// are driven by the Channel message that listener receives. ReloadStats first restores the
		/// saved lists from disk.
		/// </summary>
		public void Connect(bool ReloadStats)
		{
			_ShuttingDown = false;
			if (!_HeartBeatStarted)
			{
				_HeartBeatStarted = true;
				StartHeartBeat();
			}
			if (_Config != null)
			{
				// A non-empty Branding.RestrictedHost limits connections to that configured host;
				// any other host stops here with a Disconnected event.
				if (Branding.RestrictedHost != "")
				{
					if (_Config.Host != Branding.RestrictedHost)
					{
						DisconnectedEvent("ERROR - Your branding does not allow you to connect to this host");
						StatusEvent("XSI", "ERROR - Your branding does not allow you to connect to this host", "");
						return;
					}
				}
				// Lab usernames on this host are sent elsewhere by replacing 'xsi.' in
				// _CurrentHost; the change lasts until the Config setter or Reconnect(true) sets
				// _CurrentHost back to Config.Host.
				if (_Config.Username.Contains("vmlab.velteren.example") && _Config.Host == "xsi.velteren.example")
				{
					_CurrentHost = _CurrentHost.Replace("xsi.", "xsi.vmlab.");
					StatusEvent("XSI", "Overriding Host to be lab host", _CurrentHost);
				}
				if (_Config.Username.Contains("lab.velteren.example") && _Config.Host == "xsi.velteren.example")
				{
					_CurrentHost = _CurrentHost.Replace("xsi.", "prov.lab.");
					StatusEvent("XSI", "Overriding Host to be lab host", _CurrentHost);
				}
				StatusEvent("XSI", "Connecting to", _CurrentHost + ":" + _Config.Port.ToString());
				// Empty paths fall back to these defaults, which are written back into the config
				// object.
				if (_Config.EventPath == "")
					_Config.EventPath = "com.dorlavex.xsi-events";
				if (_Config.ActionPath == "")
					_Config.ActionPath = "com.dorlavex.xsi-actions";
				// Raised with empty text so listeners show a not-connected state before the
				// channel opens.
				DisconnectedEvent("");
				if (ReloadStats)
				{
					LoadStats();
				}
				// Both must be cleared before the listener starts, or its loop would exit at once
				// or stop waiting after the first read.
				_shouldStop = false;
				_ChannelWaitEvent.Reset();
				_EventListenerThread = new Thread(new ThreadStart(StartEventListenerWorker));
				_EventListenerThread.Start();
				_AgentStateLog.LoggingDirectory = _Config.DataDirectory;
				_AgentStateLog.LogName = "Agent";
				// The accept-all callback is installed on ServicePointManager only when no
				// callback exists yet, and it then applies to every HttpWebRequest in the process.
				if (_Config.IgnoreSSLErrors)
				{
					if (System.Net.ServicePointManager.ServerCertificateValidationCallback == null)
						System.Net.ServicePointManager.ServerCertificateValidationCallback += 
							(sender, cert, chain, sslPolicyErrors) => true;
				}
			}
			else
				StatusEvent("XSI", "ERROR - No valid config", "");
		}
		
		/// <summary>
		/// Lists the configured user's calls, takes the first callId, then answers it with a PUT to
		/// Talk or releases it with a DELETE. Other command strings only perform the lookup, and
		/// failures are reported through EventLog rather than thrown.
		/// </summary>
		public void CallControl (string Command)
		{
			try
			{
				string callId = "";
				XSIResponse r = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + _Config.Username + "/calls", "", _Cookies);
				if (r.Success)
				{
					System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
					xDoc.LoadXml(r.Data);
					System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
					nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					System.Xml.XmlNodeList CallList = xDoc.SelectNodes("//ns:Calls//ns:call", nsmgr);
					if (CallList.Count > 0)
					{
						foreach (System.Xml.XmlNode Call in CallList)
						{
							callId = Call["callId"].InnerText;
							break;
						}
					}
				}
				else
					StatusEvent("Agent", "Failed to answer calls ", r.Data);
				
				if (Command == "ANSWER")
				{
					r = XsiRequest("PUT", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + _Config.Username + "/calls/" + callId + "/Talk", "", _Cookies);
					if (r.Success)
					{
						return;
					}
					else
						StatusEvent("Agent", "Failed to ANSWER call ", r.Data);
				}
				if (Command == "HANGUP")
				{
					r = XsiRequest("DELETE", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + _Config.Username + "/calls/" + callId, "", _Cookies);
					if (r.Success)
					{
						return;
					}
					else
						StatusEvent("Agent", "Failed to HANGUP calls ", r.Data);
				}
			}
			catch (Exception ex)
			{
				StatusEvent("Agent", "Failed to CALL CONTROL ", ex.Message);
			}
		}
		
		/// <summary>
		/// Stops the workers in a fixed order: the subscription thread, the agent refresh thread,
		/// then the listener, which is released by setting _ChannelWaitEvent. Each gets two seconds
		/// to finish before Abort. The heartbeat thread is not signalled, so it keeps ticking
		/// across a reconnect.
		/// </summary>
		public void Disconnect()
		{
			// bConnected is cleared together with the stop flag so the heartbeat loop stops
			// sending channel traffic while the channel is down.
			_shouldStop = true;
			bConnected = false;
			try
			{
				if (_SubscriptionThread != null)
					if (!_SubscriptionThread.Join(2000))
						_SubscriptionThread.Abort();
			}
			catch (Exception ex)
			{
				Logger.Log("Exception joining Subscription thread " + ex.Message);
			}
			
			try
			{
				if (_RefreshAgentThread != null)
					if (!_RefreshAgentThread.Join(2000))
					_RefreshAgentThread.Abort();
			}
			catch (Exception ex)
			{
				Logger.Log("Exception joining RefreshAgent Thread " + ex.Message);
			}
			
			
			try
			{
				_ChannelWaitEvent.Set();
				if (_EventListenerThread != null)
					if (!_EventListenerThread.Join(2000))
						_EventListenerThread.Abort();

			}
			catch (Exception ex)
			{
				Logger.Log("Exception joining Event Listener thread " + ex.Message);
			}
			
			// Clean up and thread handles
			_SubscriptionThread = null;
			_HeartBeatThread = null;
			_EventListenerThread = null;
		}
		
		/// <summary>
		/// Because _shouldStop is shared, this also makes the listener loop and the read callback
		/// stop at their next check, not only the subscription thread.
		/// </summary>
		public void StopSubscribing ()
		{
			_shouldStop = true;
			if (_SubscriptionThread != null)
				if (!_SubscriptionThread.Join(2000))
					_SubscriptionThread.Abort();
		}
		
		#endregion
		
		#region Worker Thread Management		
		
		
		/// <summary>
		/// Runs on _EventListenerThread and does not return until the listener loop ends.
		/// </summary>
		private void StartEventListenerWorker()
		{
			OpenTCPChannelAsyncRead(_Config.Username, _Config.Password);
		}
		
		private void StartHeartBeat()
		{
			_HeartBeatThread = new Thread(new ThreadStart(HeartBeatWorker));
			_HeartBeatThread.Start();
		}
		
		private void DebugOutput(string Data)
		{
			DebugEvent(Data);
		}
		#endregion
		#region XSI HTTP Requests
		
		/// <summary>
		/// Result of XsiRequest: Success follows the status rules there, and on failure Data holds
		/// the status name plus the body, or the exception message.
		/// </summary>
		public class XSIResponse
		{
			public Boolean Success = false;
			public String Data = "";
		}
		
		/// <summary>
		/// Sends one request with bearer or basic credentials, follows at most one 302 by hand and
		/// never throws: network and other exceptions come back as Success false with a message. A
		/// 302 also moves _CurrentHost, so later requests and the channel socket use the redirect
		/// target.
		/// </summary>
		public XSIResponse XsiRequest (String sMethod, String sUri, String sXml, CookieContainer Cookies)
		{
			XSIResponse sResult = new XSIResponse();
			try
			{
				NetworkCredential credentials = new NetworkCredential( _Config.Username, _Config.Password);
				
				// Only POST bodies get the XML declaration here; the PUT bodies built by
				// UpdateChannel and UpdateSubscription already start with one.
				if ((sMethod == "POST") && (sXml.Length > 0))
					sXml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + sXml;
				// ASCII encoding turns any character above 127 into '?', and ContentLength is this
				// byte count; GET and DELETE calls pass an empty body of length 0.
				byte[] buffer = System.Text.Encoding.ASCII.GetBytes(sXml);
				DebugOutput("XSI URL : " + sUri);
				DebugOutput("XSI Request : " + sXml);
				System.Net.HttpWebRequest wReq;
				System.IO.Stream postData;
				wReq = (System.Net.HttpWebRequest)WebRequest.Create(sUri);
				wReq.Method = sMethod;
				if (_Config.Webex)
				{
					wReq.Headers.Add("Authorization", "Bearer " + _Config.accessToken);
				}
				else
				{
					wReq.Credentials = credentials;
				}
				// Automatic redirects are off so a 302 reaches the code below, which sends again
				// with credentials and updates _CurrentHost.
				wReq.AllowAutoRedirect = false;
				wReq.CookieContainer = Cookies;
				wReq.ContentLength = buffer.Length;
				// EventIp is set by the read callback to the remote address of the channel socket,
				// and every request carries it in this header.
				wReq.Headers.Add("x-overrideHost", _Config.EventIp);
				if (((sMethod == "PUT") | (sMethod == "POST")))
				{
					postData = wReq.GetRequestStream();
					if ((postData != null))
					{
						postData.Write(buffer, 0, buffer.Length);
						postData.Close();
					}
				}
				
				HttpStatusCode status;
				string redirect="";
				// GetResponse reports the status and redirect target through out parameters and
				// returns the body, an error body, or an empty string for a redirect.
				sResult.Data = GetResponse(wReq, out status, out redirect);
				DebugOutput(String.Format("XSI Request Responce: {0} {1} {2}", sResult.Data,  status, redirect));
				
				// Only one redirect is followed; a second 302 falls through to the failure branch
				// with status Found.
				if (status == System.Net.HttpStatusCode.Found) {
					wReq = (HttpWebRequest)WebRequest.Create(redirect);
					wReq.Method = sMethod;
					if (_Config.Webex)
						wReq.Headers.Add("Authorization", "Bearer " + _Config.accessToken);
					else
						wReq.Credentials = credentials;
					wReq.AllowAutoRedirect = false;
					// Every caller in this class passes _Cookies as Cookies, so both refer to the
					// same container.
					wReq.CookieContainer = this._Cookies;
					wReq.Headers.Add("x-overrideHost", _Config.EventIp);
					_CurrentHost = wReq.RequestUri.Host;
					if (sMethod == "PUT" || sMethod == "POST") {
						postData = wReq.GetRequestStream();
						postData.Write(buffer, 0, buffer.Length);
						postData.Close();
					}
					sResult.Data = GetResponse(wReq, out status, out redirect);
				}
				
				// 200 always counts as success; 204 counts only for PUT, the method used by
				// heartbeats, channel renewals and subscription renewals.
				if (status == System.Net.HttpStatusCode.OK) {
					sResult.Success = true;
				} else if (status == System.Net.HttpStatusCode.NoContent && sMethod=="PUT") {
					sResult.Success = true;
				} else {
					sResult.Success = false;
					// A 404 whose body is X comes back as 'NotFound : X'.
					sResult.Data = status.ToString() + " : " + sResult.Data;
				}
				
			}
			catch (WebException ex)
			{
				sResult.Data = "WebException: " + ex.Message;
				sResult.Success = false;
			}
			catch (Exception ex)
			{
				sResult.Data = "Exception: " + ex.Message;
				sResult.Success = false;
			}
			return sResult;
		} //End
		
		/// <summary>
		/// Turns a request into a status, a redirect target and a body without throwing for HTTP
		/// errors. A 302 returns an empty body and the Location header. A WebException returns the
		/// server's error body with its status, or NoContent when there is no response at all, such
		/// as a connection failure.
		/// </summary>
		public string GetResponse (HttpWebRequest wReq, out HttpStatusCode Status, out string Redirect)
		{
			
			Stream wData = null;
			HttpWebResponse wRes ;
			StreamReader srRead = null;
			string sRes = null;
		
			// Encoding.GetEncoding(0) is the system's default code page; when that is 1252, code
			// page 28591 is used to read the body instead.
			System.Text.Encoding enc = System.Text.Encoding.GetEncoding(0);
			if (enc.CodePage == 1252)
				enc = System.Text.Encoding.GetEncoding(28591);

			
			try {
				wRes = (HttpWebResponse)wReq.GetResponse();
				if (wRes.StatusCode == System.Net.HttpStatusCode.Found) {
					Status = wRes.StatusCode;
					Redirect = wRes.Headers["Location"];
					wRes.Close();
					return "";
				}
				wData = wRes.GetResponseStream();
			} catch (WebException ex) {
				string ErrorMessage = "";
				if (ex.Response != null)
					ErrorMessage = new StreamReader(ex.Response.GetResponseStream ()).ReadToEnd ();
				wRes = ex.Response as HttpWebResponse;
				DebugOutput(wReq.RequestUri.ToString () + ":" + ex.Message + " : " + ErrorMessage);
				if (wRes != null)
					Status = wRes.StatusCode;
				else
					Status = System.Net.HttpStatusCode.NoContent;
				
				Redirect = "";
				if (ex.Response != null)
					ex.Response.Close();
				return ErrorMessage;
			}
			
			// A null stream returns a fixed message together with the response status.
			if (wData == null) {
				if (wRes != null)
					Status = wRes.StatusCode;
				else
					Status = System.Net.HttpStatusCode.NoContent;
				Redirect = "";
				return "Failed to get Stream";
			} else {
				srRead = new StreamReader(wData, enc);
				sRes = srRead.ReadToEnd();
				srRead.Close();
				wData.Close();
				Status = wRes.StatusCode;
				Redirect = "";
				wRes.Close();
				return sRes;
			}
		} // End
		#endregion
		
		#region Comet Networking		
		/// <summary>
		/// Writes a hand-built HTTP/1.1 POST straight to the socket stream, which the listener then
		/// reads for as long as the channel lasts. Basic credentials are encoded with the
		/// branding's encoding when one is set, otherwise with UTF-8.
		/// </summary>
		private void SendComet (System.IO.Stream Stream, String URI, String Data)
		{
			
			string Creds = "";
			if (Branding.EncodingBasicAuth != "")
				Creds = Convert.ToBase64String(System.Text.Encoding.GetEncoding(Branding.EncodingBasicAuth).GetBytes(_Config.Username + ":" + _Config.Password));
			else
				Creds = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(_Config.Username + ":" + _Config.Password));
			
			System.Text.StringBuilder Out = new System.Text.StringBuilder();
			Out.AppendLine("POST " + URI + " HTTP/1.1");
			Out.AppendLine("Host: " + _CurrentHost);
			Out.AppendLine("X-overrideHost: " + _Config.EventIp);
			if (_Config.Webex)
				Out.AppendLine("Authorization: Bearer " + _Config.accessToken);
			else
				Out.AppendLine("Authorization: Basic " + Creds);
			Out.AppendLine("Connection: keep-alive");
			// Content-Length counts the characters of Data; with the ASCII encoding used below
			// that equals the bytes sent for Data.
			Out.AppendLine("Content-Length: " + Data.Length.ToString());
			Out.AppendLine("Accept: application/xml");
			Out.AppendLine("Data-type: application/xml; charset=UTF-8");
			Out.AppendLine();
			Out.AppendLine(Data);
			byte[] byte_data = System.Text.Encoding.ASCII.GetBytes(Out.ToString());
			Stream.Write(byte_data, 0, byte_data.Length);
			// The logged copy has the bearer token and the base64 credentials replaced by ****
			// before it reaches DebugLog.
			string LogData = System.Text.Encoding.Default.GetString(byte_data);
			if (!string.IsNullOrEmpty(_Config.accessToken))
				LogData = LogData.Replace(_Config.accessToken, "****");
			if (Creds != "")
				LogData = LogData.Replace(Creds, "****");
			DebugOutput("Send Comet : " + LogData);
		}
		
		/// <summary>
		/// Splits on each newline character separately and joins the surviving pieces with nothing
		/// between them; pieces of three characters or fewer, including empty ones between CR and
		/// LF, are dropped. '&lt;Event&gt;', '&lt;x&gt;1&lt;/x&gt;' and '&lt;/Event&gt;' on three
		/// lines become '&lt;Event&gt;&lt;x&gt;1&lt;/x&gt;&lt;/Event&gt;'.
		/// </summary>
		private string RemoveGaps(string input) {
			string[] lines = input.Split(Environment.NewLine.ToCharArray());
			string strOut = "";

			if (lines.Count() > 1)
				Console.WriteLine( "IN " + input);
			foreach (string s in lines)
			{
				if (s.Length > 3)
				strOut += s; 
			}
			if (lines.Count() > 1)
				Console.WriteLine( "OUT " + strOut);
			return strOut; 
		}
		
		/// <summary>
		/// Listener loop, one channel at a time: open a TCP connection, wrap it in TLS unless the
		/// port is 80, post the channel request, start a chain of async reads, then block on
		/// _ChannelWaitEvent until a read fails or Disconnect releases it. The socket is closed and
		/// a new one opened unless _shouldStop is set. Connection failures wait up to two seconds
		/// before the next try.
		/// </summary>
		private void OpenTCPChannelAsyncRead(string User, string Pass)
		{
			while (!_shouldStop)
			{
				_ChannelWaitEvent.Reset();
				
				StatusEvent("Network", "Opening Socket", _CurrentHost + ":" + _Config.Port.ToString());
				try
				{
					System.Net.Sockets.TcpClient Socket = new System.Net.Sockets.TcpClient(_CurrentHost, _Config.Port);
					StatusEvent("Network", "Opening Channel", _CurrentHost + ":" + _Config.Port.ToString());
					// Zero means no timeout, because the channel stays open and the server can be
					// silent between heartbeats.
					Socket.ReceiveTimeout = 0;
					Socket.SendTimeout = 0;
					System.Net.Sockets.NetworkStream stream = null;
					System.Net.Security.SslStream sslStream = null;
					// Port 80 is the only port treated as plain HTTP; every other port uses TLS.
					if (_Config.Port == 80)
						stream = Socket.GetStream();
					else
					{
						// The host's Ignore SSL Errors setting covers the channel as well as the requests.
						sslStream = new System.Net.Security.SslStream(
							Socket.GetStream(), false, (sender, cert, chain, sslPolicyErrors) => _Config.IgnoreSSLErrors || sslPolicyErrors == System.Net.Security.SslPolicyErrors.None);
						
						// Only TLS 1.2 is offered and revocation is not checked. An authentication
						// failure sets _shouldStop, so the loop ends and the listener does not
						// retry with the same settings.
						try
						{
							sslStream.AuthenticateAsClient(_CurrentHost, null, System.Security.Authentication.SslProtocols.Tls12, false);
						}
						catch (System.Security.Authentication.AuthenticationException AuthExcept)
						{
							_shouldStop = true;
							Socket.Close();
							StatusEvent("Network", "Failed to connect to Dorlavex server, SSL authentication problem " + AuthExcept.Message, "");
							DisconnectedEvent("Failed to connect to Dorlavex server, SSL authentication problem.");
							return;
						}
					}
					String Event_URI = "/com.dorlavex.async/" + _Config.EventPath + "/v2.0/channel";
					// The channel request carries ChannelSetId and the EXPIRES lifetime; priority
					// and weight are fixed values.
					String Comet_Request = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Channel xmlns=\"http://schema.dorlavex.com/xsi\"><channelSetId>" + ChannelSetId + "</channelSetId><priority>1</priority><weight>100</weight><expires>" + EXPIRES.ToString() + "</expires></Channel>";
					if (_Config.Port == 80)
						SendComet(stream, Event_URI, Comet_Request);
					else
						SendComet(sslStream, Event_URI, Comet_Request);
					// Shared by every run of the callback below: resBuffer keeps text from chunks
					// that did not end on a closing marker until one that does arrives.
					string resBuffer = "";
					string Responce = "";
					// Reads arrive in pieces of at most 1024 bytes, so one event often spans
					// several callbacks and is joined through resBuffer.
					byte[] inbuffer = new byte[1024];
					AsyncCallback callback = null;
					// Each completion handles its chunk and then issues the next BeginRead, so one
					// read is outstanding at a time and chunks are handled in order. Returning
					// without a new read ends the chain, and handlers called from here run on this
					// callback thread, delaying the next read until they finish.
					callback = delegate(IAsyncResult ar) {
						try
						{
							int read = 0;
							if (_Config.Port == 80)
								read = stream.EndRead(ar);
							else
								read = sslStream.EndRead(ar);
							string chunk = System.Text.Encoding.ASCII.GetString(inbuffer, 0, read);
							
							
							// 'Date:' is followed by a space and a 29 character RFC 1123 date,
							// hence the offset of 6 and the length of 29.
							if (chunk.Contains("\r\nDate:"))
							{
								try
								{
									String DateStr = chunk.Substring(chunk.IndexOf("Date:") + 6, 29);
									// 'Thu, 07 Feb 2013 10:56:16 GMT
									DateTime dtServerTime = DateTime.Parse(DateStr);
									
									this.SetServerTimeOffset(dtServerTime);
									this.StatusEvent("Network", "Dorlavex Server DateTime = " + dtServerTime.ToString("R"), "");
								}
								catch (Exception ex)
								{
									this.StatusEvent("Network", "FAILED to get Dorlavex Server DateTime " + ex.Message, chunk);
								}
							}
							
							// A chunk starting with a status line such as 'HTTP/1.1 200 OK' gives
							// Substring(9, 3) = '200'.
							if (chunk.StartsWith("HTTP/1.1"))
							{
								string HTTP_Code = chunk.Substring(9, 3);
								if (HTTP_Code == "302")
								{
									// The offset of 10 skips 'Location: '; the value runs up to
									// the next carriage return.
									string Loc = chunk.Substring(chunk.IndexOf("Location:") + 10);
									Loc = Loc.Substring(0, Loc.IndexOf("\r"));
									Uri Redir = new Uri(Loc);
									string Host = Redir.Host;
									this._CurrentHost = Host;
									this.StatusEvent("Network", "HTTP 302 - Redirection to " + Host, chunk);
									// Returns without a new read, ending this chain; the reconnect
									// worker calls Disconnect, which releases the listener to
									// close the socket before Connect opens one to the new host.
									Reconnect(false);
									return;
								}
								else if (HTTP_Code != "200")
								{
									this.StatusEvent("Network", "HTTP Error Status " + HTTP_Code, chunk);
									// A 401 sets _ShuttingDown instead of reconnecting, which also
									// ends the heartbeat loop, so bad credentials do not cause
									// repeated logins; reading continues on this socket.
									if (HTTP_Code == "401")
									{
									    DisconnectedEvent("Login failed, Please check your credentials");
                               	        _ShuttingDown = true;
									}
									else
									{
									    // Other non-200 codes reconnect but still fall through to
									    // the chunk handling and the next read.
									    DisconnectedEvent("HTTP Error Status " + HTTP_Code);
									    Reconnect(false);
									}

								}
								else
									this.ConnectedEvent("Connected");
							}
							if (!string.IsNullOrEmpty(chunk))
							{
								DebugOutput("CHUNK START :" + chunk + ": CHUNK END");
								// A chunk ending with a closing marker completes the data: any
								// buffered text is put in front and the buffer emptied. A chunk
								// that ends inside a message is only appended, so a read ending
								// mid-event is held and joined to the next read that ends with
								// '</xsi:Event>'.
								if (chunk.Trim().EndsWith(this.CHANNEL_CLOSE) || chunk.Trim().EndsWith(this.EVENT_CLOSE) || chunk.Trim().EndsWith(this.HEARTBEAT_CLOSE))
								{
									if (resBuffer != "")
									{
										resBuffer += chunk;
										Responce = resBuffer;
										resBuffer = "";
									}
									else
										Responce = chunk;
									
									string[] separator = { this.XML_HEADER };
									// Splitting on the XML declaration yields one piece per
									// message; pieces without '<', such as HTTP headers before the
									// first declaration, are skipped below.
									string[] messages = Responce.Split(separator, StringSplitOptions.RemoveEmptyEntries);
									for (int i = 0; i < messages.Length; i++)
									{
										if (messages[i] != "")
										{
											string message = messages[i];
											if (message.IndexOf("<", 0) > -1)
											{
												// Each piece is cut to the span from its first '<'
												// to its last '>', dropping text before and after
												// the XML.
												message = message.Substring(message.IndexOf("<", 0), message.LastIndexOf(">") - message.IndexOf("<", 0) + 1);
												
												// Clean up all the line feeds in the XML - sometimes dorlavex send badly wrapped
												// xml which doesnt parse
												message = RemoveGaps(message);
												
												// Need to setup this so that we can send back responces on the correct
												// network interface - only really required if the box wallboard is running on
												// has multiple interfaces - e.g. VMs
    											this._Config.EventIp = ((System.Net.IPEndPoint)Socket.Client.RemoteEndPoint).Address.ToString();
												
												// Called on the read callback thread, so the next
												// read waits for it, including any HTTP requests the
												// handlers make.
												ProcessResponce(message);
											}
										}
									}
								}
								else
									resBuffer += chunk;
							}
						}
						catch (System.IO.IOException)
						{
							// An IO failure releases the listener to close and reopen the socket;
							// no new read is started.
							this.StatusEvent("Network", "Channel IO Exception (1)", _CurrentHost + ":" + _Config.Port.ToString());
							_ChannelWaitEvent.Set();
							return;
						}
						catch (System.ObjectDisposedException)
						{
							// A disposed stream returns without releasing the listener.
							this.StatusEvent("Network", "Object Disposed (1)", _CurrentHost + ":" + _Config.Port.ToString());
							return;
						}
						catch (Exception ex)
						{
							// Any other exception is logged and the chain continues with the next
							// read.
							this.StatusEvent("Network", "General Exception (1) " + ex.Message, _CurrentHost + ":" + _Config.Port.ToString());
						}
						// Stopping ends the chain here instead of issuing another read.
						if (_shouldStop)
							return;
						try
						{
							if (_Config.Port == 80)
							{
								stream.BeginRead(inbuffer, 0, inbuffer.Length, callback, stream);
							}
							else
							{
								sslStream.BeginRead(inbuffer, 0, inbuffer.Length, callback, sslStream);
							}
						}
						catch (System.IO.IOException)
						{
							this.StatusEvent("Network", "Channel IO Exception (2)", _CurrentHost + ":" + _Config.Port.ToString());
							_ChannelWaitEvent.Set();
						}
						catch (System.ObjectDisposedException)
						{
							this.StatusEvent("Network", "Object Disposed (2)", _CurrentHost + ":" + _Config.Port.ToString());
							_ChannelWaitEvent.Set();
						}
						catch (Exception ex)
						{
							this.StatusEvent("Network", "General Exception (2) " + ex.Message, _CurrentHost + ":" + _Config.Port.ToString());
						}
					};
					
					// First read of the chain; later reads are issued by the callback itself.
					if (_Config.Port == 80)
						stream.BeginRead(inbuffer, 0, inbuffer.Length, callback, stream);
					else
						sslStream.BeginRead(inbuffer, 0, inbuffer.Length, callback, sslStream);
					
					// Blocks this thread until a read fails or Disconnect sets the event.
					_ChannelWaitEvent.WaitOne();
					try
					{
						StatusEvent("Network", "Closing Socket", _CurrentHost + ":" + _Config.Port.ToString());
						Socket.Close();
					}
					catch
					{ }
				}
				catch (System.Net.Sockets.SocketException)
				{
					// A failed connect, such as an unreachable host, waits up to two seconds, less
					// if Disconnect sets the event, then the loop tries again unless _shouldStop
					// is set.
					StatusEvent("Network", "Channel Socket Exception (1)", _CurrentHost + ":" + _Config.Port.ToString());
					DisconnectedEvent("Failed to connect to : " + _CurrentHost);
					_ChannelWaitEvent.WaitOne(2000);
				}
				catch (System.IO.IOException)
				{
					StatusEvent("Network", "Channel IO Exception (3)", _CurrentHost + ":" + _Config.Port.ToString());
					_ChannelWaitEvent.WaitOne(2000);
				}
			}
			// Reached when _shouldStop ends the loop.
			StatusEvent("Network", "Socket Closed", _CurrentHost + ":" + _Config.Port.ToString());
		}
		
		/// <summary>
		/// Ignored while shutting down. Otherwise raises Disconnected, makes sure a heartbeat
		/// thread exists, renews the cookie container and runs ReconnectWorker on its own thread,
		/// so callers such as the read callback or the heartbeat thread are not blocked while
		/// Disconnect joins the workers. ReloadCallCenters also returns to the configured host and
		/// forces a full load on the next Channel message.
		/// </summary>
		public void Reconnect(bool ReloadCallCenters)
		{
			if (!_ShuttingDown)
			{
				if (_Config != null)
				{
					DisconnectedEvent("Lost Connection - Trying to reconnect...");
					if (!_HeartBeatStarted)
					{
						_HeartBeatStarted = true;
						StartHeartBeat();
					}
					if (ReloadCallCenters)
					{
						LoadedCallCenter = false;
						_CurrentHost = _Config.Host;
					}
					// Same branding restriction as Connect, checked before any thread is started.
					if (Branding.RestrictedHost != "")
					{
						if (_Config.Host != Branding.RestrictedHost)
						{
							DisconnectedEvent("ERROR - Your branding does not allow you to connect to this host");
							StatusEvent("XSI", "ERROR - Your branding does not allow you to connect to this host", "");
							return;
						}
					}
					DebugOutput("Forcing Reconnect");
					this._Cookies = new CookieContainer();
					StatusEvent("Network", "Forcing Reconnect", "");
					Thread ReconnectThread = new Thread(new ThreadStart(ReconnectWorker));
					ReconnectThread.Start();
				}
				else
					StatusEvent("XSI", "ERROR - No valid config", "");
			}
		}
		
		/// <summary>
		/// Set while a ReconnectWorker runs, so a second reconnect request arriving meanwhile, such
		/// as a heartbeat timeout together with a channel error, returns at once.
		/// </summary>
		volatile bool _reconnecting = false;
        /// <summary>
        /// Tears the channel down, waits two seconds, then connects again without reloading saved
        /// stats; Connect is skipped if shutdown began during the wait.
        /// </summary>
        private void ReconnectWorker()
		{
			if (!_ShuttingDown)
			if (!_reconnecting) {
				_reconnecting = true;
				try {

				    Disconnect ();
				    System.Threading.Thread.Sleep(2000);
				    if (!_ShuttingDown) this.Connect (false);
				} finally{
				    _reconnecting = false;
				}
			}
		}
		#endregion
		
		#region Response Processing
		
		/// <summary>
		/// Routes one complete XML message by substring: a Channel message opens the channel and
		/// starts loading, a terminated channel reconnects, an xsi:Event is acknowledged and
		/// dispatched by its eventData type, and a ChannelHeartBeat refreshes the receive time.
		/// Exceptions from any handler, such as an absent node, are caught at the end and reported
		/// with the event type.
		/// </summary>
		public void ProcessResponce (String res)
		{
			String resType = "";
			bool Processed = false;
			try
			{
				
				// The space after 'Channel' keeps this test from matching '<ChannelHeartBeat'.
				if (res.IndexOf("<Channel ") > -1)
				{
					// Starts the 3300 second window after which the heartbeat renews the channel.
					ChannelInitTime = DateTime.Now;
					System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
					xDoc.LoadXml(res);
					System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
					nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					_ChannelId = xDoc.SelectSingleNode("//ns:channelId", nsmgr).InnerText;
					DebugOutput("Channel ID : " + _ChannelId);
					StatusEvent("Network", "Channel Open : " + _ChannelId, "");
					bConnected = true;
					ConnectedEvent("Connected");
					
					// The first Channel message starts the full load on a background thread; after
					// a reconnect with data already loaded, only subscriptions are registered
					// again.
					if (!LoadedCallCenter)
					{
						LoadCallCenter();
					}
					else
					    RegisterSubscriptions();
					Processed = true;
				}
				else if (res.IndexOf("<xsi:ChannelTerminatedEvent") > -1)
				{
					// Tested before the general '<xsi:Event ' case; a terminated channel
					// reconnects without acknowledging anything.
					StatusEvent("Network", "Channel Terminated : " + _ChannelId, "");
					StatusEvent("Network", "Forcing Reconnect", "");
					Reconnect(false);
					DisconnectedEvent("ChannelTerminatedEvent");
					Processed = true;
				}
				else if (res.IndexOf("<xsi:Event ") > -1)
				{
					
					Processed = true;
					System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
					xDoc.LoadXml(res);
					System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
					nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					
					// A root typed as ChannelTerminatedEvent returns here, before the
					// acknowledgement and before any handler runs.
					if (xDoc.FirstChild.Attributes["xsi1:type"].InnerText == "xsi:ChannelTerminatedEvent")
					{
						this.StatusEvent("Error", "ChannelTerminatedEvent", "");
						return;
					}
					
					// The eventData type selects the handler; targetId, or userId when there is
					// none, is passed on as an agent id or a call center id depending on the
					// event.
					resType = xDoc.SelectSingleNode("//ns:eventData", nsmgr).Attributes["xsi1:type"].InnerText;
					String xsi_event_id = xDoc.SelectSingleNode("//ns:eventID", nsmgr).InnerText;
					String xml = xDoc.SelectSingleNode("//ns:eventData", nsmgr).InnerText;
					String targetId = "";
					if (xDoc.SelectSingleNode("//ns:targetId", nsmgr) != null)
						targetId = xDoc.SelectSingleNode("//ns:targetId", nsmgr).InnerText;
					else if (xDoc.SelectSingleNode("//ns:userId", nsmgr) != null)
						targetId = xDoc.SelectSingleNode("//ns:userId", nsmgr).InnerText;
					// Every other event is acknowledged with status 200 and its eventID, posted to
					// the channel's eventresponse URL before the handler runs.
					String cmd = @"<EventResponse xmlns=""http://schema.dorlavex.com/xsi"">
                                   <eventID>" + xsi_event_id + @"</eventID>
                                   <statusCode>200</statusCode>
                                   <reason>OK</reason>
                                   </EventResponse>";
					string url = _Config.HTTP + _CurrentHost + "/" + _Config.EventPath + "/v2.0/channel/eventresponse";
					// Simulation mode skips the acknowledgement.
					if (!_SimulationMode)
					{
						try
						{
							XsiRequest("POST", url, cmd, _Cookies);
						}
						catch (Exception)
						{
							StatusEvent("Error", "Failed to send Ok responce back to channel", "");
						}
					}
					// EventLog receives the type, the eventData text and the raw XML of every
					// event that reaches this point, before it is handled.
					StatusEvent(resType, xml, res);
					switch (resType)
					{
						case "xsi:CallSubscriptionEvent":
							break;
						case "xsi:CallReleasedEvent":
							ProcessCallReleasedEvent(targetId, xDoc);
							break;
						case "xsi:CallUpdatedEvent":
							ProcessCallUpdatedEvent(targetId, xDoc);
							break;
						case "xsi:CallAnsweredEvent":
							ProcessCallAnsweredEvent(targetId, xDoc);
							break;
						case "xsi:AgentStateEvent":
							ProcessAgentStateEvent(targetId, xDoc);
							break;
						case "xsi:AgentSubscriptionEvent":
							ProcessAgentSubscriptionEvent(targetId, xDoc);
							break;
						case "xsi:CallCenterAgentMonitoringEvent":
						case "xsi:CallCenterAgentMonitoringSubscriptionEvent":
							ProcessCallCenterAgentMonitoringSubscriptionEvent(targetId, xDoc);
							break;
						case "xsi:CallCenterMonitoringEvent":
							ProcessCallCenterMonitoringEvent(targetId, xDoc);
							break;
						case "xsi:ACDSubscriptionEvent":
							ProcessACDSubscriptionEvent(targetId, xDoc);
							break;
						case "xsi:SubscriptionTerminatedEvent":
							StatusEvent("Subscription", "SubscriptionTerminatedEvent", xml);
							break;
						case "xsi:HookStatusEvent":
							ProcessHookStatusEvent(targetId, xDoc);
							break;
						case "xsi:ACDAgentJoinUpdateEvent":
							ProcessACDAgentJoinUpdateEvent(targetId, xDoc);
							break;
						case "xsi:AgentDispositionCodeAddedEvent":
							ProcessAgentDispositionCodeAddedEvent(targetId, xDoc);
							break;
						default:
							// Any other type starting with xsi:ACDCall goes to ProcessACDCall with
							// its own catch; remaining xsi:Call types are ignored, and anything
							// else is reported as unknown.
							if (resType.StartsWith("xsi:ACDCall"))
							{
								try
								{
									ProcessACDCall(targetId, xDoc);
								}
								catch (Exception e)
								{
									StatusEvent("Error", "Exception in ProcessACDCall " + e.Message, xml);
								}
							}
							else if (resType.StartsWith("xsi:Call"))
							{
							    // IGNORE
							}
							else
								StatusEvent("Error", "Unknown Event Type " + resType, xml);
							break;
					}
				}
				else if (res.IndexOf("<ChannelHeartBeat ") > -1)
				{
					// This time feeds the heartbeat loop's 120 second reconnect check.
					LastHeartBeatReceviedTime = DateTime.Now;
					StatusEvent("Network", "Heartbeat Receive", "");
					Processed = true;
				}
				else if (res.IndexOf("<Subscription  ") > -1)
				{
					StatusEvent("Subscription", "", res);
					Processed = true;
				}
				else if (!Processed)
				{
					StatusEvent("Error", "Unknown Event", res);
				}
			}
			catch (Exception e)
			{
				// An absent node makes SelectSingleNode return null and the following InnerText
				// throw; that lands here with the event type recorded.
				StatusEvent("Error", "Problem processing event : " + resType + " Exception :" + e.Message, res);
			}
		}
		
		/// <summary>
		/// Builds a subscription for the configured user. Unlike the call center and agent
		/// variants, the returned subscription id is not stored, so UpdateSubscriptionsWorker does
		/// not renew it.
		/// </summary>
		void AddUserSubscription(String EventType, String TargetId, String TargetTypeId)
		{
			try
			{
				
				String CallCenter_Event = @"<Subscription xmlns=""http://schema.dorlavex.com/xsi"">
	                            <subscriberId>" + this._Config.Username + @"</subscriberId>
	                            <targetIdType>" + TargetTypeId + @"</targetIdType>
	                            <targetId>" + TargetId + @"</targetId>
	                            <event>" + EventType + @"</event>
	                            <expires>" + EXPIRES.ToString() + @"</expires>
	                            <channelSetId>" + ChannelSetId + @"</channelSetId>
	                            <applicationId>" + ApplicationId + @"</applicationId>
                            </Subscription>";
				String URL = _Config.HTTP + _CurrentHost + "/" + _Config.EventPath + "/v2.0/user/" + _Config.Username;

				XSIResponse xRes = XsiRequest("POST", URL, CallCenter_Event, _Cookies);
				if (xRes.Success)
				{
					StatusEvent("Subscription", "Registering Subscription " + EventType, xRes.Data);
				}
				else
				{
					StatusEvent("Subscription", "Registering Subscription Failed " + EventType, xRes.Data);
                    AgentSubscriptionFailureEvent(Translation.QT("Registering User") + " (" + TargetId + ") " + Translation.QT("Subscription Failed") + " : " + EventType);
				}
			}
			catch (Exception e)
			{
				StatusEvent("Subscription", "Registering User Subscription Failed " + EventType + " " + TargetId, e.Message);
			}
		}
		
		/// <summary>
		/// Posts a subscription for a call center and returns the new subscription id, also adding
		/// it to _SubscriptionIds for renewal. Any failure returns an empty string and raises
		/// Disconnected with the event type, without reconnecting.
		/// </summary>
		String AddCallCenterSubscription(String EventType, String CallCenterId, String TargetTypeId)
		{
			try
			{
				String CallCenter_Event = @"<Subscription xmlns=""http://schema.dorlavex.com/xsi"">
	                            <subscriberId>" + this._Config.Username + @"</subscriberId>
	                            <targetIdType>" + TargetTypeId + @"</targetIdType>
	                            <targetId>" + CallCenterId + @"</targetId>
	                            <event>" + EventType + @"</event>
	                            <expires>" + EXPIRES.ToString() + @"</expires>
	                            <channelSetId>" + ChannelSetId + @"</channelSetId>
	                            <applicationId>" + ApplicationId + @"</applicationId>
                            </Subscription>";
				string URL = _Config.HTTP + _CurrentHost + "/" + _Config.EventPath + "/v2.0/user/" + CallCenterId;

				XSIResponse xRes = XsiRequest("POST", URL, CallCenter_Event, _Cookies);
				if (xRes.Success)
				{
					try
					{
						System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
						xDoc.LoadXml(xRes.Data);
						System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
						nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
						// A response without subscriptionId throws here and is reported by the
						// inner catch, which returns an empty id.
						string subId = xDoc.SelectSingleNode("//ns:subscriptionId", nsmgr).InnerText;
						lock(_SubscriptionIds)
						{
							_SubscriptionIds.Add(subId);
						}
						StatusEvent("Subscription", "Registering Call Center Subscription " + EventType + " : " + CallCenterId, xRes.Data);
						return subId;
					}
					catch (Exception)
					{
						StatusEvent("Subscription", "Error Registering Call Center Subscription Exception " + EventType + " : ", xRes.Data);
						return "";
					}
				}
				else
				{
					StatusEvent("Subscription", "Registering Call Center Subscription Failed " + EventType + " : " + CallCenterId, xRes.Data);
					DisconnectedEvent("Registering Call Center Subscription Failed " + EventType);
					return "";
				}
			}
			catch (Exception e)
			{
				StatusEvent("Subscription", "Registering Call Center Subscription Failed (Exception)" + EventType + " " + CallCenterId, e.Message);
				DisconnectedEvent("Registering Call Center Subscription Failed " + EventType);
				return "";
			}
		}
		
		/// <summary>
		/// Posts a subscription for an agent and records its id for renewal. A failed request
		/// raises AgentSubscriptionFailure, and with ForceReconnectOnAgentSubscriptionErrors set it
		/// also reconnects; exceptions are only logged.
		/// </summary>
		void AddAgentSubscription(String EventType, String AgentId, String TargetTypeId)
		{
			try
			{
				String Agent_Event = @"<Subscription xmlns=""http://schema.dorlavex.com/xsi"">
	                            <subscriberId>" + this._Config.Username + @"</subscriberId>
	                            <targetIdType>" + TargetTypeId + @"</targetIdType>
	                            <targetId>" + AgentId + @"</targetId>
	                            <event>" + EventType + @"</event>
	                            <expires>" + EXPIRES.ToString() + @"</expires>
	                            <channelSetId>" + ChannelSetId + @"</channelSetId>
	                            <applicationId>" + ApplicationId + @"</applicationId>
                            </Subscription>";
				string URL = _Config.HTTP + _CurrentHost + "/" + _Config.EventPath + "/v2.0/user/" + AgentId;

				XSIResponse xRes = XsiRequest("POST", URL, Agent_Event, _Cookies);
				if (xRes.Success)
				{
					try
					{
						System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
						xDoc.LoadXml(xRes.Data);
						System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
						nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
						string subId = xDoc.SelectSingleNode("//ns:subscriptionId", nsmgr).InnerText;
						lock(_SubscriptionIds)
						{
							_SubscriptionIds.Add(subId);
						}
						StatusEvent("Subscription", "Registering Agent Subscription " + EventType + " : " + AgentId, xRes.Data);
					}
					catch (Exception)
					{
						StatusEvent("Subscription", "Error Registering Agent Subscription Exception " + EventType + " : " + AgentId, xRes.Data);
					}
				}
				else
				{
					StatusEvent("Subscription", "Registering Subscription Failed " + EventType + " : " + AgentId, xRes.Data);
					AgentSubscriptionFailureEvent(Translation.QT("Registering Agent") + " (" + AgentId + ") " + Translation.QT("Subscription Failed") + " : " + EventType);
					if (_Config.ForceReconnectOnAgentSubscriptionErrors)
					{
						DisconnectedEvent("Registering Agent Subscription Failed " + EventType);
						Reconnect(false);
					}
				}
			}
			catch (Exception e)
			{
				StatusEvent("Subscription", "Registering Agent Subscription Failed " + EventType + " " + AgentId, e.Message);
			}
		}
		
		/// <summary>
		/// Removes the answered call from the first call center whose QueuedCalls holds its
		/// extTrackingId. For a call placed by this user (personality Originator) that carries
		/// acdOutgoingCallInfo, it adds a connected StandardCall to that queue's OutboundPremium
		/// list and counts an outbound call on each call center's DNIS entry with the same name.
		/// </summary>
		void ProcessCallAnsweredEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			String callId = Data.SelectSingleNode("//ns:eventData//ns:call/ns:callId", nsmgr).InnerText;
			String extTrackingId = Data.SelectSingleNode("//ns:eventData//ns:call/ns:extTrackingId", nsmgr).InnerText;

			lock (_CallCenters)
			{
			    // Find the call in the queued calls and remove it.
				foreach (VelsaDex Cc in _CallCenters)
				{
					ACDCall ExistingACDCall = Cc.QueuedCalls.Find(delegate(ACDCall x)
					                                              {
					                                              	return x.extTrackingId == extTrackingId;
					                                              });
					if (ExistingACDCall != null)
					{
						Cc.QueuedCalls.Remove(ExistingACDCall);
						StatusEvent("Call", "CallAnsweredEvent - Removed call from queue callId=" + callId + " extTrackingId=" + extTrackingId, "");
						break;
					}
				}
				
				string Personality = Data.SelectSingleNode("//ns:eventData//ns:call/ns:personality", nsmgr).InnerText;
				if (Personality == "Originator")
				{
					// an outbound call
					long starttime = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:call/ns:startTime", nsmgr).InnerText);
					long answertime = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:call/ns:answerTime", nsmgr).InnerText);
					if (Data.SelectSingleNode("//ns:eventData//ns:call/ns:acdOutgoingCallInfo", nsmgr) != null)
					{
						// outbound call
						String OutgoingQueue = Data.SelectSingleNode("//ns:eventData//ns:call/ns:acdOutgoingCallInfo/ns:acdUserId", nsmgr).InnerText;
						String acdName = Data.SelectSingleNode("//ns:eventData//ns:call/ns:acdOutgoingCallInfo/ns:acdName", nsmgr).InnerText;
						if (OutgoingQueue != "")
						{
							VelsaDex Q = _CallCenters.Find(delegate(VelsaDex x) { return x.CallCenterID == OutgoingQueue;});
							if (Q != null)
							{
								StandardCall c = new StandardCall(); 
								c.StandardCallId = callId; 
								c.dtAdded = HTMLGenerator.UnixTimeStampToDateTime(starttime); 
								c.dtConnected = HTMLGenerator.UnixTimeStampToDateTime(answertime); 
								c.DNISNumber = acdName; 
								c.extTrackingId = extTrackingId; 
								c.CallState = CallState.Connected;
								Q.OutboundPremium.Add(c);
							}
						}
						// DNIS entries are matched by name in every call center, so a name used by
						// two call centers is counted in both.
						foreach (VelsaDex Q in _CallCenters)
						{
							DNISNumberStat Stat = Q.DNISNumbers.Find(delegate(DNISNumberStat x) {return x.Name == acdName;});
							if (Stat != null)
							{
								Stat.OutboundCalls++;
							}
						}
					}
				}
				
			}
		}
		
		/// <summary>
		/// Copies the standard callId onto the ACD call with the same extTrackingId, so release and
		/// disposition events that carry only the standard callId can find it later.
		/// </summary>
		void ProcessCallUpdatedEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			String callId = Data.SelectSingleNode("//ns:eventData//ns:call/ns:callId", nsmgr).InnerText;
			String extTrackingId = Data.SelectSingleNode("//ns:eventData//ns:call/ns:extTrackingId", nsmgr).InnerText;
			lock (_CallCenters)
			{
			    // Update the calls standardcallid so we can find it durign the standard call lookup
				foreach (VelsaDex Cc in _CallCenters)
				{
					ACDCall ExistingACDCall = Cc.ACDCalls.Find(delegate(ACDCall x) {return x.extTrackingId == extTrackingId;});
					if (ExistingACDCall != null)
					{
						ExistingACDCall.StandardCallId = callId;
						break;
					}
				}
			}
		}
		
		/// <summary>
		/// Writes the finished call to Database, then moves it from ACDCalls to CompletedACDCalls;
		/// null arguments do nothing. Every caller holds the call center's lock.
		/// </summary>
		void RemoveACDCall (VelsaDex aCallCenter, ACDCall aACDCall)
		{
			if (aCallCenter != null)
			{
				if (aACDCall != null)
				{
				    Database.WriteACDCall(aACDCall, aCallCenter.CallCenterID);
				    aCallCenter.ACDCalls.Remove(aACDCall);
				    aCallCenter.CompletedACDCalls.Add(aACDCall);
				}
			}
		}
		
		/// <summary>
		/// Updates an agent's counters when one of its calls ends. Calls where the agent was not
		/// the Terminator count as outgoing, add talk and total time, and leave OutboundPremium.
		/// Incoming calls without an acdUserId only count as group or external; answered ACD calls
		/// update the call center's handling time and answer-within-time figures, receive a
		/// disposition code and move to CompletedACDCalls. Locks are taken agent first, then the
		/// call center list, then the call center.
		/// </summary>
		void ProcessCallReleasedEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			DorlaVexAgent Agent;

			lock (_Agents)
			{
				Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == AgentId;});
			}
			if (Agent != null)
			{
				lock (Agent)
				{
					// XmlNodeList's indexer returns null for an empty list, so an absent
					// personality fails at InnerText and is caught in ProcessResponce.
					String Personality = Data.SelectNodes("//ns:eventData//ns:call//ns:personality", nsmgr)[0].InnerText;
					if (Personality != "Terminator")
					{
						String CallType = Data.SelectNodes("//ns:eventData//ns:remoteParty//ns:callType", nsmgr)[0].InnerText;
						if (CallType == "Group")
							Agent.OutgoingGroup++;
						else
							Agent.OutgoingExternal++;
						
						bool ConnectedCall = false;
						
						long starttime = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:call/ns:startTime", nsmgr).InnerText);
						long releasetime = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:call/ns:releaseTime", nsmgr).InnerText);
						// TotalCall covers ringing and talking: start 1,000, answer 6,000 and
						// release 66,000 give 65,000 here and 60,000 as the connected duration
						// below.
						long TotalCall = releasetime - starttime;

						if (Data.SelectSingleNode("//ns:eventData//ns:call/ns:answerTime", nsmgr) != null)
						{
							long answertime = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:call/ns:answerTime", nsmgr).InnerText);
							long CallDuration = releasetime - answertime;
							Agent.TotalConnectedOutgoingACDCallTime_Calc += Convert.ToInt32(CallDuration);
							// Averages use integer division and are updated only when both values
							// are non-zero: a total of 95,000 over 4 calls gives 23,750.
							if (Agent.TotalConnectedOutgoingACDCallTime_Calc != 0 && Agent.TotalACDCallsAllGroups != 0)
								Agent.AverageConnectedOutgoingACDCallTime_Calc = Agent.TotalConnectedOutgoingACDCallTime_Calc / Agent.TotalACDCallsAllGroups;
						}

						Agent.TotalOutgoingACDCallTime_Calc += Convert.ToInt32(TotalCall);
						if (Agent.TotalOutgoingACDCallTime_Calc != 0 && Agent.TotalACDCallsAllGroups != 0)
							Agent.AverageOutgoingACDCallTime_Calc = Agent.TotalOutgoingACDCallTime_Calc / Agent.TotalACDCallsAllGroups;

						String CallId = Data.SelectNodes("//ns:eventData//ns:call//ns:callId", nsmgr)[0].InnerText;
						// The released call is stamped with its release time and taken out of
						// every call center's OutboundPremium list that holds its callId.
						foreach (VelsaDex Q in _CallCenters)
						{
							StandardCall c = Q.OutboundPremium.Find(delegate(StandardCall x) {
							                                        	return x.StandardCallId == CallId;
							                                        });
							if (c != null)
							{
								c.dtReleased = HTMLGenerator.UnixTimeStampToDateTime(releasetime);
								Q.OutboundPremium.Remove(c);
							}
						}
					}
					else
					{
						// Incoming Calls only
						String acdUserId = "";
						
						// A null first node means the call did not come through a call center; the
						// empty acdUserId then selects the plain incoming count below.
						if (Data.SelectNodes("//ns:eventData//ns:call//ns:acdCallInfo//ns:acdUserId", nsmgr)[0] != null)
							acdUserId = Data.SelectNodes("//ns:eventData//ns:call//ns:acdCallInfo//ns:acdUserId", nsmgr)[0].InnerText;
						
						if (acdUserId == "")
						{
							String CallType = Data.SelectNodes("//ns:eventData//ns:remoteParty//ns:callType", nsmgr)[0].InnerText;
							if (CallType == "Group")
								Agent.IncomingGroup++;
							else
								Agent.IncomingExternal++;
						}
						else
						{
							// Unanswered ACD calls have no answerTime and change no figures here.
							if (Data.SelectSingleNode("//ns:eventData//ns:call/ns:answerTime", nsmgr) != null)
							{
								long starttime = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:call/ns:startTime", nsmgr).InnerText);
								long answertime = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:call/ns:answerTime", nsmgr).InnerText);
								long releasetime = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:call/ns:releaseTime", nsmgr).InnerText);
								long CallDuration = releasetime - answertime;
								long RingTime = answertime - starttime;
								Agent.TotalACDCallTime_Calc += Convert.ToInt32(CallDuration);
								if (Agent.TotalACDCallTime_Calc != 0 && Agent.TotalACDCallsAllGroups != 0)
									Agent.AverageACDCallTime_Calc = Agent.TotalACDCallTime_Calc / Agent.TotalACDCallsAllGroups;
								
								// Update call center stats
								VelsaDex Q; 
								
								lock(_CallCenters)
								{
									Q = _CallCenters.Find(delegate(VelsaDex x) { return x.CallCenterID == acdUserId; });
								}
								
								if (Q !=null)
								{
									lock(Q)
									{
										Q.TotalHandlingTime_Calc += Convert.ToInt32(CallDuration);
										Q.AnsweredCalls_Released++;
										if (Q.AnsweredCalls_Released != 0 && Q.TotalHandlingTime_Calc != 0)
											Q.AverageHandlingTime_Calc = Q.TotalHandlingTime_Calc / Q.AnsweredCalls_Released;
										// Convert.ToInt32 rounds half to even: a ring time of
										// 12,500 ms gives 12 seconds and 13,500 gives 14. With
										// CallAnswerTime at 20, both count as answered within
										// time.
										int RingTimeSeconds = Convert.ToInt32(RingTime / 1000d);
										if (RingTimeSeconds <= _Config.CallAnswerTime)
											Q.AnsweredCallsWithinXSec++;
										else
											Console.WriteLine("call over call answer time");
										
										// Percentage of released answered calls that were answered
										// within time: 8 of 10 gives 80.
										if (Q.AnsweredCallsWithinXSec != 0 && Q.AnsweredCalls_Released != 0)
											Q.AnsweredCallsWithinXSecPercent = ((decimal)Q.AnsweredCallsWithinXSec / (decimal)Q.AnsweredCalls_Released) * 100;
										
										// Now remove the call from the CC so it doesnt show on active calls
										String callId = Data.SelectSingleNode("//ns:eventData//ns:call/ns:callId", nsmgr).InnerText;
										String extTrackingId = Data.SelectSingleNode("//ns:eventData//ns:call/ns:extTrackingId",nsmgr).InnerText;
										// The ACD call is matched by extTrackingId first, then by
										// the standard callId set by ProcessCallUpdatedEvent, then
										// by the answeringCallId set when an agent answered.
										ACDCall ExistingACDCall = Q.ACDCalls.Find(delegate(ACDCall x) {return x.extTrackingId == extTrackingId;});
										if (ExistingACDCall == null)
											ExistingACDCall = Q.ACDCalls.Find(delegate(ACDCall x) {return x.StandardCallId == callId;});
										
										if (ExistingACDCall == null)
											ExistingACDCall = Q.ACDCalls.Find(delegate(ACDCall x) {return x.answeringCallId == callId;});
										if (ExistingACDCall != null)
										{
											ExistingACDCall.dtReleased = HTMLGenerator.UnixTimeStampToDateTime(releasetime);
											ExistingACDCall.Duration = Convert.ToInt32(CallDuration);
											
											// Figure out the disposition code match
											if (Data.SelectSingleNode("//ns:eventData//ns:call//ns:acdCallInfo/ns:dispositionCode", nsmgr) != null)
											{
												String dispositionCode = Data.SelectSingleNode("//ns:eventData//ns:call//ns:acdCallInfo/ns:dispositionCode", nsmgr).InnerText;
												bool AlreadyInList = false;
												// A call already filed under any disposition code is
												// not filed again; otherwise it goes to the code
												// matching dispositionCode, when the call center
												// knows that code.
												foreach (DispositionCode DC in Q.DispositionCodes)
												{
													if (DC.ACDCalls.Contains(ExistingACDCall))
														AlreadyInList = true;
												}
												if (!AlreadyInList)
												{
													DispositionCode DC = Q.DispositionCodes.Find(delegate(DispositionCode x) {return x.Code == dispositionCode;});
													if (DC != null)
													{
														DC.ACDCalls.Add(ExistingACDCall);
													}
												}
											}
											// Removal comes last so the duration, release time and
											// disposition are already on the call when Database
											// writes it.
											RemoveACDCall(Q, ExistingACDCall);

										}
										else
											DebugLog("CallReleasedEvent - Cannot find call in list");
									}
								}
								else
									DebugLog("CallReleasedEvent - Cannot find call center");
							}
						}
					}
				}
			}
			else
				StatusEvent("Error", "ProcessCallReleasedEvent : Cannot find call AgentId :" + AgentId, "");
		}
		
		/// <summary>
		/// Marks the agent available or unavailable in one call center, depending on whether
		/// joinInfo contains a joined element, first adding a per-call-center entry for the agent
		/// when none exists.
		/// </summary>
		void ProcessACDAgentJoinUpdateEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			String CallCenter = Data.SelectSingleNode("//ns:eventData//ns:ccAgentJoinUpdateData//ns:joinInfo//ns:acdUserId", nsmgr).InnerText;
			
			bool AgentInCC = false;
			if (Data.SelectSingleNode("//ns:eventData//ns:ccAgentJoinUpdateData//ns:joinInfo//ns:joined", nsmgr) != null)
			{
				AgentInCC = true;
			}
			else
			{
				AgentInCC = false;
			}

			DorlaVexAgent Agent;
			lock (_Agents)
			{
				Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == AgentId;});
			}
			if (Agent != null)
			{
				lock (Agent)
				{
					// Check in our internal list
					DorlaVexAgentCallCenterStats ExistingCC = Agent.AgentCallCenterDetails.Find(delegate(DorlaVexAgentCallCenterStats x) {return x.CallCenterID == CallCenter;});
					if (ExistingCC == null)
					{
						// Add it if not found
						ExistingCC = new DorlaVexAgentCallCenterStats();
						ExistingCC.CallCenterID = CallCenter;
						Agent.AgentCallCenterDetails.Add(ExistingCC);
					}
					
					// Set the state as appropriate
					if (AgentInCC == false)
						ExistingCC.Available = false;
					else
						ExistingCC.Available = true;
				}
			}
		}
		
		/// <summary>
		/// Moves a call to the disposition code just set for it. ACD calls are searched by standard
		/// callId in the active then the completed list and removed from every other code first.
		/// Outbound calls in OutboundPremium move between the per-DNIS lists of each code, using
		/// the DNIS name stored when the call was answered. Codes the call center does not know are
		/// ignored.
		/// </summary>
		void ProcessAgentDispositionCodeAddedEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			String dispositionCode = Data.SelectSingleNode("//ns:eventData/ns:dispositionCode", nsmgr).InnerText;
			String callId = Data.SelectSingleNode("//ns:eventData/ns:callId", nsmgr).InnerText;
			foreach (VelsaDex Q in _CallCenters)
			{
				// Standard Call
				ACDCall c = Q.ACDCalls.Find(delegate(ACDCall x) {
				                            	return x.StandardCallId == callId;
				                            });
				// Otherwise check the completed calls
				if (c == null)
					c = Q.CompletedACDCalls.Find(delegate(ACDCall x) {
					                             	return x.StandardCallId == callId;
					                             });
				
				if (c != null)
				{
					// Remove it if we need to
					foreach (DispositionCode DC in Q.DispositionCodes)
					{
						if (DC.ACDCalls.Contains(c))
							DC.ACDCalls.Remove(c);
					}
					DispositionCode RightDisp = Q.DispositionCodes.Find(delegate(DispositionCode x) {return x.Code == dispositionCode;});
					if (RightDisp != null)
					{
						RightDisp.ACDCalls.Add(c);
					}
				}
				
				// Outbound call
				StandardCall OutboundCall = Q.OutboundPremium.Find(delegate(StandardCall x) {return x.StandardCallId == callId;});
				if (OutboundCall != null)
				{
					foreach (DispositionCode DC in Q.DispositionCodes)
					{
						DNISNumberCallList DNIS = DC.DNISNumbers.Find(delegate(DNISNumberCallList x) {return x.Name == OutboundCall.DNISNumber;});
						if (DNIS != null)
						{
							if (DNIS.OutboundCalls.Contains(OutboundCall))
								DNIS.OutboundCalls.Remove(OutboundCall);
						}
					}
					DispositionCode RightDisp = Q.DispositionCodes.Find(delegate(DispositionCode x) {return x.Code == dispositionCode;});
					if (RightDisp != null)
					{
						DNISNumberCallList DNIS = RightDisp.DNISNumbers.Find(delegate(DNISNumberCallList x) {return x.Name == OutboundCall.DNISNumber;});
						if (DNIS != null)
						{
							DNIS.OutboundCalls.Add(OutboundCall);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// A hook change only triggers a fresh state and call query for the agent from the server.
		/// </summary>
		void ProcessHookStatusEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			DorlaVexAgent Agent;
			lock (_Agents)
			{
				Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == AgentId;});
			}
			if (Agent != null)
			{
				lock (Agent)
				{
					RefreshAgentStatus(Agent);
				}
			}
		}
		
		/// <summary>
		/// Takes the state from the event, stores the sign-in time on Sign-In, then lets
		/// GetAgentCalls switch the state to On-Call when the agent has calls.
		/// </summary>
		void ProcessAgentStateEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			DorlaVexAgent Agent;
			lock (_Agents)
			{
				Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == AgentId;});
			}
			if (Agent != null)
			{
				lock (Agent)
				{
					String state = Data.SelectNodes("//ns:eventData//ns:agentStateInfo//ns:state", nsmgr)[0].InnerText;
					Agent.ACDState = state;
					if (state == "Sign-In")
					{
						Agent.signInTimestamp = Convert.ToInt64(Data.SelectNodes("//ns:eventData//ns:agentStateInfo//ns:stateTimestamp", nsmgr)[0].InnerText);
					}
				
					GetAgentCalls(Agent);
					_AgentStateLog.Log("ProcessAgentStateEvent " + Agent.Firstname + " " + Agent.Lastname + " State (Pre calls) : " + state + " State (Post Calls) : " + Agent.ACDState);
				}
			}
			else
				this.StatusEvent("Error", "Cannot find call AgentId :" + AgentId, "");
		}
		
		/// <summary>
		/// Reads the agent's state snapshot from stateInfo. Optional timestamps and totals are
		/// copied only when present, and GetAgentCalls runs last, so an agent with calls ends as
		/// On-Call.
		/// </summary>
		void ProcessAgentSubscriptionEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			DorlaVexAgent Agent;
			lock (_Agents)
			{
				Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == AgentId;});
			}
			if (Agent != null)
			{
				lock (Agent)
				{
					System.Xml.XmlNodeList CCList = Data.SelectNodes("//ns:eventData//ns:joinData/ns:joinInfos/ns:joinInfo", nsmgr);
					foreach (System.Xml.XmlNode joinInfo in CCList)
					{
						String CallQueueId = joinInfo.SelectSingleNode("//ns:acdUserId", nsmgr).InnerText;
					}

					if (Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr) != null)
					{
						// XmlNode's string indexer matches the qualified element name, so these
						// lookups only find children written with the xsi prefix.
						String state = Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr)["xsi:state"].InnerText;
						Agent.ACDState = state;
						String state_ts = Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr)["xsi:stateTimestamp"].InnerText;

						if (Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr)["xsi:signInTimestamp"] != null)
						    Agent.signInTimestamp = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr)["xsi:signInTimestamp"].InnerText);

						if (Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr)["xsi:totalAvailableTime"] != null)
						    Agent.xsi_totalAvailableTime = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr)["xsi:totalAvailableTime"].InnerText);

						if (Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr)["xsi:averageWrapUpTime"] != null)
						    Agent.xsi_averageWrapUpTime = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:stateInfo", nsmgr)["xsi:averageWrapUpTime"].InnerText);

						_AgentStateLog.Log("ProcessAgentSubscriptionEvent " + Agent.Firstname + " " + Agent.Lastname + " State (Pre calls) : " + state + " State (Post Calls) : " + Agent.ACDState);
					}
					else
						_AgentStateLog.Log("ProcessAgentSubscriptionEvent " + Agent.Firstname + " " + Agent.Lastname + " NO STATE INFO");
					
					GetAgentCalls(Agent);
				}
			}
			else
				this.StatusEvent("Error", "ProcessAgentSubscriptionEvent - Cannot find Agent : AgentId :" + AgentId, "");
		}

		/// <summary>
		/// Replaces the agent's ACD state with the server's value, then checks calls; the caller
		/// holds the agent lock during both requests.
		/// </summary>
		void RefreshAgentStatus (DorlaVexAgent aAgent)
		{
			XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + aAgent.UserID + "/services/CallCenter", "", _Cookies);
			if (Res.Success)
			{
				System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
				xDoc.LoadXml(Res.Data);
				System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
				nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
				String curACDState = xDoc.SelectSingleNode("//ns:CallCenter//ns:agentACDState", nsmgr).InnerText;
				aAgent.ACDState = curACDState;
				GetAgentCalls(aAgent);
				_AgentStateLog.Log("RefreshAgentStatus " + aAgent.Firstname + " " + aAgent.Lastname + " State (Pre calls) : " + curACDState + " State (Post Calls) : " + aAgent.ACDState);
			}
			else
				StatusEvent("Agent", "Failed to get Agent Calls ", Res.Data);
		}
		
		/// <summary>
		/// Skips signed-out agents. Otherwise lists the agent's calls: when the details of at least
		/// one call can be fetched, the state becomes On-Call and that call's time is stored, and
		/// with no calls the stored answer time is cleared. A failed listing or any exception
		/// leaves the state as it was.
		/// </summary>
		void GetAgentCalls (DorlaVexAgent aAgent)
		{
			string LastData = "";
			try
			{
				if (aAgent.ACDState != "Sign-Out")
				{
					XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + aAgent.UserID + "/calls", "", _Cookies);
					if (Res.Success)
					{
						System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
						LastData = Res.Data;
						xDoc.LoadXml(Res.Data);
						System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
						nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
						System.Xml.XmlNodeList CallList = xDoc.SelectNodes("//ns:Calls//ns:call", nsmgr);
						if (CallList.Count > 0)
						{
							bool mismatchCall = false;
							foreach (System.Xml.XmlNode Call in CallList)
							{
								String callId = Call["callId"].InnerText;
								// The || short-circuits, so once one call's details succeed the
								// rest are not fetched: with calls A and B, a successful fetch of
								// A means B is never requested.
								mismatchCall = mismatchCall || GetCallDetails(aAgent, callId);
							}
							if (mismatchCall)
							{
								aAgent.ACDState = "On-Call";
								StatusEvent("Agent", "On Call :" + aAgent.UserID, Res.Data);
							}
						}
						else
							aAgent.CurrentCallAnswerTimeStamp = 0;
					}
					else
						StatusEvent("Agent", "Failed to get Agent Calls " + aAgent.UserID, Res.Data);
				}
			}
			catch (Exception e)
			{
				StatusEvent("Error", "Exception getting Agent Calls " + e.Message, LastData);
			}
		}
		
		/// <summary>
		/// Returns true when the call's details could be fetched. The answer time is stored when
		/// present, else the start time; when neither is present the stored value is kept.
		/// </summary>
		bool GetCallDetails (DorlaVexAgent aAgent, String CallId) {
			string LastData = "";
			try
			{
				XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + aAgent.UserID + "/calls/" + CallId, "", _Cookies);
				if (Res.Success)
				{
					System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
					LastData = Res.Data;
					xDoc.LoadXml(Res.Data);
					System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
					nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					long AnswerTimestamp = 0;
					// <ns2:Call xmlns:ns2="http://schema.dorlavex.com/xsi">
					if (xDoc.SelectSingleNode("//ns:Call/ns:answerTime", nsmgr) != null)
						AnswerTimestamp = Convert.ToInt64(xDoc.SelectSingleNode("//ns:Call/ns:answerTime", nsmgr).InnerText);
					else if (xDoc.SelectSingleNode("//ns:Call/ns:startTime", nsmgr) != null)
						AnswerTimestamp = Convert.ToInt64(xDoc.SelectSingleNode("//ns:Call/ns:startTime", nsmgr).InnerText);
					if (AnswerTimestamp != 0)
						aAgent.CurrentCallAnswerTimeStamp = AnswerTimestamp;
					return true;
				}
				else
				{
					StatusEvent("Call", "Failed to get Call Details ", Res.Data);
					return false;
				}
			}
			catch (Exception e)
			{
				StatusEvent("Error", "Exception getting Call Details " + e.Message, LastData);
				return false;
			}
		}
		
		/// <summary>
		/// Applies queue events to one call center's ACD calls and counters. Added calls enter
		/// ACDCalls as Ringing, answers mark them Connected and update wait figures, abandoned,
		/// overflowed and other ending events move them to CompletedACDCalls, and bounces are only
		/// counted. CallCenterId is the event's targetId.
		/// </summary>
		void ProcessACDCall (String CallCenterId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			string resType = Data.SelectSingleNode("//ns:eventData", nsmgr).Attributes["xsi1:type"].InnerText;
			VelsaDex CallCenter;
			
			switch (resType)
			{
				case "xsi:ACDCallAddedEvent":
					lock (_CallCenters)
					{
						CallCenter = _CallCenters.Find(delegate(VelsaDex l) {return l.CallCenterID == CallCenterId;});
						if (CallCenter != null)
						{
							String callId = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:callId", nsmgr).InnerText;
							String extTrackingId = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:extTrackingId", nsmgr).InnerText;
							// A new call is created only when no QueuedCalls entry has this
							// callId.
							ACDCall ExistingACDCall = CallCenter.QueuedCalls.Find(delegate(ACDCall x) {return x.callId == callId;});
							if (ExistingACDCall == null)
							{
								ExistingACDCall = new ACDCall();
								ExistingACDCall.CallState = CallState.Ringing;
								ExistingACDCall.dtAdded = HTMLGenerator.UnixTimeStampToDateTime(Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:addTime", nsmgr).InnerText));
								if (Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:remoteParty//ns:address",nsmgr) != null)
									ExistingACDCall.CLI = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:remoteParty//ns:address",nsmgr).InnerText.Replace("tel:", "");
								ExistingACDCall.extTrackingId = extTrackingId;
								ExistingACDCall.callId = callId;
								
								// With CRM enabled the caller's number is looked up, and
								// _CRM_ContactEvent later attaches the contact found under this
								// reference.
								if (!CRMIntegrationWrapper.DISABLED)
									ExistingACDCall.CRMLookupRef = CRMIntegrationWrapper.LookupNumber(ExistingACDCall.CLI.Replace("tel:", ""));
								
								if (Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:acdNumber", nsmgr) != null)
									ExistingACDCall.ACDNumber = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:acdNumber", nsmgr).InnerText.Replace("tel:", "");
								CallCenter.ACDCalls.Add(ExistingACDCall);
							}
							// Each added call also renews the call center's monitoring
							// subscription, using the id stored by SubscribeAllCallCenters.
							UpdateSubscription(CallCenter.CallCenterMonitoringSubId);
						}
					}
					break;
				case "xsi:ACDCallAnsweredByAgentEvent":
					String AgentName = "";
					String UserID = Data.SelectSingleNode("//ns:eventData//ns:answeringUserId", nsmgr).InnerText;
					String answeringCallId = Data.SelectSingleNode("//ns:eventData//ns:answeringCallId", nsmgr).InnerText;
					DorlaVexAgent Agent;
					lock (_Agents)
					{
						Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == UserID;});
					}
					if (Agent != null)
					{
						lock (Agent)
						{
							// Per-call-center answer counts exist only for call centers the agent
							// was loaded or joined with; any other call center is reported as an
							// error.
							DorlaVexAgentCallCenterStats agentCCStats = Agent.AgentCallCenterDetails.Find(delegate(DorlaVexAgentCallCenterStats x) {return x.CallCenterID == CallCenterId;});
							if (agentCCStats != null)
							{
								agentCCStats.ACDCalls++;
							}
							else
								StatusEvent("Error", "Cannot find call call center :" + CallCenterId, "");
							string CurACDState = Agent.ACDState;
							
							AgentName = Agent.Firstname  + " " + Agent.Lastname;
							GetAgentCalls(Agent);
							_AgentStateLog.Log("ACDCallAnsweredByAgentEvent " + Agent.Firstname + " " + Agent.Lastname + " State (Pre calls) : " + CurACDState + " State (Post Calls) : " + Agent.ACDState);

						}

					}
					else
					{
						this.StatusEvent("Error", "ACDCallAnsweredByAgentEvent - Cannot find Agent : agentid :" + CallCenterId, "");
						_AgentStateLog.Log("ACDCallAnsweredByAgentEvent - Unknown Agent " + UserID);
						// An unknown agent's call is removed from the active list and the case
						// ends here, so AnsweredCalls, TotalCalls and the wait figures are not
						// updated.
						AgentName = UserID;

						// This should be fine, because the call is answered its not on a agent yet, 
						// and so wont interfere with anything
						lock (_CallCenters)
						{
							CallCenter = _CallCenters.Find(delegate(VelsaDex l) {return l.CallCenterID == CallCenterId;});
						}
						if (CallCenter != null)
						{
						    lock (CallCenter)
                            {
                                String callId = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:callId", nsmgr).InnerText;
                                ACDCall ExistingACDCall = CallCenter.ACDCalls.Find(delegate(ACDCall x) {return x.callId == callId;});
                                if (ExistingACDCall != null)
                                {
                                    StatusEvent("Error", "Removed call from list as not an agent we recognise :" + UserID + " CallCenter " + CallCenterId + " CallId" + callId, "");
                                    RemoveACDCall(CallCenter, ExistingACDCall);
                                }
                                else
                                    DebugLog(resType +  " - Cannot find call in list");
                            }
                        }

						break;
					}
					
					long timestamp = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:addTime", nsmgr).InnerText);
					long answertimestamp = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:removeTime", nsmgr).InnerText);
					lock (_CallCenters)
					{
						CallCenter = _CallCenters.Find(delegate(VelsaDex l) {return l.CallCenterID == CallCenterId;});
					}
					if (CallCenter != null)
					{
						lock (CallCenter)
						{
							String callId = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:callId", nsmgr).InnerText;
							ACDCall ExistingACDCall = CallCenter.ACDCalls.Find(delegate(ACDCall x) {return x.callId == callId;});
							if (ExistingACDCall != null)
							{
								ExistingACDCall.CallState = CallState.Connected;
								ExistingACDCall.AgentName = AgentName;
								ExistingACDCall.answeringCallId = answeringCallId;
								ExistingACDCall.dtConnected = HTMLGenerator.UnixTimeStampToDateTime(answertimestamp);
							}
							else
								DebugLog("ACDCallAnsweredByAgentEvent - Cannot find call in list");
							CallCenter.AnsweredCalls++;
							CallCenter.TotalCalls++;
							// Wait is removeTime minus addTime: a call added at 1,000 and removed
							// at 16,000 waited 15,000.
							int Wait = Convert.ToInt32(answertimestamp - timestamp);
							CallCenter.TotalAnsweredWait += Wait;
							// Integer average over all answered calls: a total of 45,000 over 3
							// calls plus this 15,000 gives 60,000 / 4 = 15,000.
							if (CallCenter.AnsweredCalls != 0 && CallCenter.TotalAnsweredWait != 0)
								CallCenter.AverageAnsweredWait = CallCenter.TotalAnsweredWait / CallCenter.AnsweredCalls;
							// LongestWaitTime_Calc only grows until ResetStats sets it back to 0.
							if (Wait > CallCenter.LongestWaitTime_Calc)
								CallCenter.LongestWaitTime_Calc = Wait;
						}
					}
					else
						this.StatusEvent("Error", "Cannot find call centerId :" + CallCenterId, "");
					break;
				// Abandon counts and wait totals are updated even when the call is not in
				// ACDCalls.
				case "xsi:ACDCallAbandonedEvent":
					long abandonstart = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:addTime", nsmgr).InnerText);
					long abandonend = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:removeTime", nsmgr).InnerText);
					lock (_CallCenters)
					{
						CallCenter = _CallCenters.Find(delegate(VelsaDex l) {return l.CallCenterID == CallCenterId;});
					}
					if (CallCenter != null)
					{
						lock (CallCenter)
						{
							String callId = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:callId", nsmgr).InnerText;
							ACDCall ExistingACDCall = CallCenter.ACDCalls.Find(delegate(ACDCall x) {return x.callId == callId;});
							if (ExistingACDCall != null)
							{
								ExistingACDCall.dtReleased = HTMLGenerator.UnixTimeStampToDateTime(abandonend);
								RemoveACDCall(CallCenter, ExistingACDCall);
							}
							else
								DebugLog("ACDCallAbandonedEvent - Cannot find call in list");
							CallCenter.AbandonedCalls++;
							CallCenter.TotalCalls++;
							CallCenter.TotalAbandonedWait += Convert.ToInt32(abandonend - abandonstart);
							if (CallCenter.TotalAbandonedWait != 0 && CallCenter.AbandonedCalls != 0)
								CallCenter.AverageAbandonedWait = CallCenter.TotalAbandonedWait / CallCenter.AbandonedCalls;
						}
					}
					else
						this.StatusEvent("Error", "Cannot find call centerId :" + CallCenterId, "");
					_AgentStateLog.Log("ACDCallAbandonedEvent");
					break;
				// Unlike abandonment, overflow figures change only when the call is found.
				case "xsi:ACDCallOverflowedEvent":
				case "xsi:ACDCallOverflowedTreatmentCompletedEvent":
					long overflowstart = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:addTime", nsmgr).InnerText);
					long overflowend = Convert.ToInt64(Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:removeTime", nsmgr).InnerText);
					lock (_CallCenters)
					{
						CallCenter = _CallCenters.Find(delegate(VelsaDex l) {return l.CallCenterID == CallCenterId;});
					}
					if (CallCenter != null)
					{
						lock (CallCenter)
						{
							String callId = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:callId", nsmgr).InnerText;
							ACDCall ExistingACDCall = CallCenter.ACDCalls.Find(delegate(ACDCall x) {return x.callId == callId;});
							if (ExistingACDCall != null)
							{
								ExistingACDCall.dtReleased = HTMLGenerator.UnixTimeStampToDateTime(overflowend);
								CallCenter.OverflowedCalls++;
								CallCenter.TotalCalls++;
								CallCenter.TotalOverflowedWait += Convert.ToInt32(overflowend - overflowstart);
								if (CallCenter.TotalOverflowedWait != 0 && CallCenter.OverflowedCalls != 0)
									CallCenter.AverageOverflowedWait = CallCenter.TotalOverflowedWait / CallCenter.OverflowedCalls;
								RemoveACDCall(CallCenter, ExistingACDCall);
							}
							else
								DebugLog("ACDCallOverflowed - Cannot find call in list");
						}
					}
					else
						this.StatusEvent("Error", "ACDCallOverflowed Cannot find call centerId :" + CallCenterId, "");
					_AgentStateLog.Log("ACDCallOverflowed");
					break;
				// These events end the call without changing any counter; the call is moved to
				// CompletedACDCalls when found.
				case "xsi:ACDCallReleasedEvent":
				case "xsi:ACDCallStrandedUnavailableEvent":
				case "xsi:ACDCallStrandedEvent":
				case "xsi:ACDCallTransferredEvent":
				case "xsi:ACDCallEscapedEvent":
				case "xsi:RoutePointCallAnsweredByAgentEvent":
				case "xsi:RoutePointCallBouncedEvent":
				case "xsi:ACDWhisperStartedEvent":
				case "xsi:ACDCallStrandedUnavailableTreatementCompletedEvent":
					_AgentStateLog.Log(resType);
					
					lock (_CallCenters)
					{
						CallCenter = _CallCenters.Find(delegate(VelsaDex l) {return l.CallCenterID == CallCenterId;});
					}
					if (CallCenter != null)
					{
						lock (CallCenter)
						{
							String callId = Data.SelectSingleNode("//ns:eventData//ns:queueEntry/ns:callId", nsmgr).InnerText;
							ACDCall ExistingACDCall = CallCenter.ACDCalls.Find(delegate(ACDCall x) {return x.callId == callId;});
							if (ExistingACDCall != null)
							{
								RemoveACDCall(CallCenter, ExistingACDCall);
							}
							else
								DebugLog(resType +" - Cannot find call in list");
						}
					}
					else
						this.StatusEvent("Error", resType + "Cannot find call centerId :" + CallCenterId, "");
					break;
				case "xsi:ACDCallOfferedToAgentEvent":
					_AgentStateLog.Log(resType);
					break;
				// Bounces are counted, but the call stays in ACDCalls.
				case "xsi:ACDCallBouncedEvent":
					lock (_CallCenters)
					{
						CallCenter = _CallCenters.Find(delegate(VelsaDex l) {return l.CallCenterID == CallCenterId;});
					}
					if (CallCenter != null)
					{
						lock (CallCenter)
						{
							CallCenter.BouncedCalls++;
						}
					}
					break;
				default:
					this.StatusEvent("Error", "ProcessACDCall Unknown Event Type " + resType, Data.OuterXml.ToString());
					break;
			}
		}
		
		/// <summary>
		/// Receives ACD subscription events and does nothing with them.
		/// </summary>
		void ProcessACDSubscriptionEvent (String CallCenterId, System.Xml.XmlDocument Data)
		{
		}
		
		/// <summary>
		/// Copies the server's average incoming and outgoing ACD call times onto the agent; each
		/// value is required, and a severity is copied only when present.
		/// </summary>
		void ProcessCallCenterAgentMonitoringSubscriptionEvent (String AgentId, System.Xml.XmlDocument Data)
		{
			System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
			nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
			DorlaVexAgent Agent;
			lock (_Agents)
			{
				Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == AgentId;});
			}
			if (Agent != null)
			{
				lock (Agent)
				{
					Agent.xsi_averageACDCallTime = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:monitoringStatus/ns:averageACDCallTime", nsmgr)["xsi:value"].InnerText);
					if (Data.SelectSingleNode("//ns:eventData//ns:monitoringStatus/ns:averageACDCallTime", nsmgr)["xsi:severity"] != null)
						Agent.xsi_averageACDCallTime_Severity = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:monitoringStatus/ns:averageACDCallTime", nsmgr)["xsi:severity"].InnerText);
					Agent.xsi_averageACDOutgoingCallTime = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:monitoringStatus/ns:averageACDOutgoingCallTime", nsmgr)["xsi:value"].InnerText);
					if (Data.SelectSingleNode("//ns:eventData//ns:monitoringStatus/ns:averageACDOutgoingCallTime", nsmgr)["xsi:severity"] != null)
						Agent.xsi_averageACDOutgoingCallTime_Severity = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:monitoringStatus/ns:averageACDOutgoingCallTime", nsmgr)["xsi:severity"].InnerText);
				}
			}
			else
				this.StatusEvent("Error", "ProcessCallCenterAgentMonitoringSubscriptionEvent - Cannot find Agent :  AgentId :" + AgentId, "");
		}
		
		/// <summary>
		/// Copies the server's queue monitoring figures onto the call center, all of which must be
		/// present, then requests the call center's current calls and publishes them through
		/// EventLog as CallCenterCalls. That request runs while the call center's lock is held.
		/// </summary>
		void ProcessCallCenterMonitoringEvent (String CallCenterId, System.Xml.XmlDocument Data)
		{
			VelsaDex CallCenter;
			lock (_CallCenters)
			{
				CallCenter = _CallCenters.Find(delegate(VelsaDex l) {return l.CallCenterID == CallCenterId;});
			}
			if (CallCenter != null)
			{
				lock (CallCenter)
				{
					System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(Data.NameTable);
					nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					CallCenter.xsi_averageHandlingTime = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:averageHandlingTime//ns:value", nsmgr).InnerText);
					CallCenter.xsi_expectedWaitTime = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:expectedWaitTime//ns:value", nsmgr).InnerText);
					CallCenter.xsi_averageSpeedOfAnswer = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:averageSpeedOfAnswer//ns:value", nsmgr).InnerText);
					CallCenter.xsi_longestWaitTime = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:longestWaitTime//ns:value", nsmgr).InnerText);

					CallCenter.xsi_numCallsInQueue = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:numCallsInQueue//ns:value", nsmgr).InnerText);

					CallCenter.xsi_numAgentsAssigned = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:numAgentsAssigned", nsmgr).InnerText);
					CallCenter.xsi_numAgentsStaffed = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:numAgentsStaffed", nsmgr).InnerText);

					CallCenter.xsi_numStaffedAgentsIdle = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:numStaffedAgentsIdle", nsmgr).InnerText);
					CallCenter.xsi_numStaffedAgentsUnavailable = Convert.ToInt32(Data.SelectSingleNode("//ns:eventData//ns:numStaffedAgentsUnavailable", nsmgr).InnerText);

					XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/callcenter/" + CallCenterId + "/calls", "", _Cookies);
					if (Res.Success)
					{
						StatusEvent("CallCenterCalls", "Call Center : " + CallCenterId, Res.Data);
						DebugOutput(Res.Data);
						System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
						xDoc.LoadXml(Res.Data);
						nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
						nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					}
					else 
						this.StatusEvent("CallCenterCalls", "Failed to get Call Center Calls - " + CallCenterId, Res.Data);
				}
			}
			else
				this.StatusEvent("Error", "Cannot find call centerId :" + CallCenterId, "");
		}
		
		#endregion
		
		#region Processing Helpers
		/// <summary>
		/// Empties both lists, saves the empty state over the XML files, then reloads call centers
		/// and agents from the server on a background thread.
		/// </summary>
		public void ClearAllData ()
		{
			StatusEvent("Clear and Reload", "Clear all data", "");
			lock (_CallCenters)
			{
				_CallCenters = new List<VelsaDex>();
			}
			lock (_Agents)
			{
				_Agents = new List<DorlaVexAgent>();
			}
			SaveStats();
			LoadCallCenter();
		}
		
		/// <summary>
		/// Zeroes every counter, clears the call, DNIS and outbound lists and empties each
		/// disposition code's calls while keeping the codes themselves; agents keep their call
		/// center memberships but lose counts and timestamps. The result is saved at once.
		/// </summary>
		public void ResetStats ()
		{
			StatusEvent("Stats", "Resetting Stats", "");
			lock (_CallCenters)
			{
				foreach (VelsaDex CC in _CallCenters)
				{
					CC.AbandonedCalls = 0;
					CC.TotalAbandonedWait = 0;
					CC.AverageAbandonedWait = 0;
					CC.AnsweredCalls = 0;
					CC.AnsweredCalls_Released = 0;
					CC.TotalAnsweredWait = 0;
					CC.AverageAnsweredWait = 0;
					CC.TotalCalls = 0;
					CC.AverageHandlingTime_Calc = 0;
					CC.LongestWaitTime_Calc = 0;
					CC.TotalHandlingTime_Calc = 0;
					CC.AnsweredCallsWithinXSec = 0;
					CC.AnsweredCallsWithinXSecPercent = 0;
					CC.LongestCallWaitInQueue = 0;
					CC.OverflowedCalls = 0;
					CC.TotalOverflowedWait = 0;
					CC.AverageOverflowedWait = 0;
					CC.BouncedCalls = 0;
					CC.ACDCalls.Clear();
					CC.CompletedACDCalls.Clear();
					CC.DNISNumbers.Clear();
					CC.OutboundPremium.Clear();
					foreach (DispositionCode DC in CC.DispositionCodes)
					{
						DC.ACDCalls.Clear();
					}
				}
			}
			lock (_Agents)
			{
				foreach (DorlaVexAgent Agent in _Agents)
				{
					foreach (DorlaVexAgentCallCenterStats CCR in Agent.AgentCallCenterDetails)
					{
						CCR.ACDCalls = 0;
					}

					Agent.IncomingExternal = 0;
					Agent.IncomingGroup = 0;
					Agent.OutgoingExternal = 0;
					Agent.OutgoingGroup = 0;
					Agent.AverageACDCallTime_Calc = 0;
					Agent.TotalACDCallTime_Calc = 0;
					Agent.AverageOutgoingACDCallTime_Calc = 0;
					Agent.TotalOutgoingACDCallTime_Calc = 0;
					Agent.AverageConnectedOutgoingACDCallTime_Calc = 0;
					Agent.TotalConnectedOutgoingACDCallTime_Calc = 0;
					Agent.signInTimestamp = 0;
					Agent.CurrentCallAnswerTimeStamp = 0;
				}
			}
			SaveStats();
		}
		
		/// <summary>
		/// Runs every HEARTBEAT_INTERVAL until shutdown. While connected it renews the channel and
		/// subscriptions when due or else sends a heartbeat, and starts an agent refresh every five
		/// minutes. Whether connected or not, it handles the daily rollover and the hourly snapshot
		/// and forces a reconnect when no heartbeat has arrived for FORCE_RECONNECT_TIME seconds.
		/// Exceptions are logged and the loop carries on.
		/// </summary>
		private void HeartBeatWorker()
		{
			while (!_ShuttingDown)
			{
				DebugEvent("HeartBeatThread Tick");
				StatusEvent("Network", "Heartbeat Tick", "");
				try {
				    if (bConnected)
				    {
					    // Renewal starts 3300 seconds after ChannelInitTime; UpdateChannel resets
					    // that time, so the next renewal is another 3300 seconds away, and no
					    // heartbeat is sent on a renewal tick.
					    if (DateTime.Now > ChannelInitTime.AddSeconds(EXPIRES - 300))
					    {
						    StatusEvent("Network", "Resubscribing channel - Channel Init Time : " + ChannelInitTime.ToString(), "");
						    UpdateChannel();
						    StatusEvent("Network", "Refreshing all subscriptions", "");
						    UpdateSubscriptions(); 
					    }
					    else
						    SendHeartBeat();

					    if (DateTime.Now > LastAgentRefreshTime.AddMinutes(5))
					    {
						    StartRefreshAllAgentStates();
					    }
				    }
				
				    // Daily rollover: with LastStatsResetTime at Monday 00:00, a tick at Tuesday
				    // 00:00:10 stores the figures as Monday 23:59:59, moves the reset time to
				    // Tuesday 00:00 and zeroes the stats.
				    if (DateTime.Now > _Config.LastStatsResetTime.AddDays(1))
				    {
					    DateTime StoreTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59);
					    StoreTime = StoreTime.AddDays(-1);
					    Database.SaveCallCenters(_CallCenters, StoreTime);
					    Database.SaveAgents(_Agents, StoreTime);
					    this._Config.LastStatsResetTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
					    ResetStats();
				    }
				    // Hourly snapshot when the hour has increased or wrapped from 23 to 0: with
				    // the last save at 14, a tick at 15:00:05 saves and records 15.
				    if (lastHourDatabaseSave < DateTime.Now.Hour || ((lastHourDatabaseSave == 23) && (DateTime.Now.Hour == 0)))
				    {
					    lastHourDatabaseSave = DateTime.Now.Hour;
					    DateTime DateTimeNow = DateTime.Now;
					    Database.SaveCallCenters(_CallCenters, DateTimeNow);
					    Database.SaveAgents(_Agents, DateTimeNow);
					    Database.LastHourSaved = lastHourDatabaseSave;
				    }
				
				    // The receive time is reset before reconnecting, so the next forced reconnect
				    // needs another full 120 seconds without a heartbeat.
				    if (DateTime.Now > LastHeartBeatReceviedTime.AddSeconds(FORCE_RECONNECT_TIME))
				    {
					    LastHeartBeatReceviedTime = DateTime.Now;
					    DebugEvent("No heart beat received for " + FORCE_RECONNECT_TIME.ToString() + " seconds, forcing a reconnect");
					    StatusEvent("Network", "No heart beat received for " + FORCE_RECONNECT_TIME.ToString() + " seconds, forcing a reconnect", "");
					    Reconnect(false);
				    }
				} catch (Exception ex) {
				    DebugEvent("Exception in heartbeat worker" + ex.Message);
				}
				// Interruptible wait: Dispose sets the event to end it early.
				_HeartBeatShutdownEvent.WaitOne(HEARTBEAT_INTERVAL);
			}
			// Cleared on exit so Connect or Reconnect can start a fresh heartbeat thread.
			_HeartBeatStarted = false;
		}
		#endregion
		#region HeartBeat Networking wrappers
		/// <summary>
		/// Extends the open channel by EXPIRES seconds with a PUT to its id. ChannelInitTime is
		/// reset before the request, so a failed renewal still waits a full period before the next
		/// attempt.
		/// </summary>
		void UpdateChannel ()
		{
			this.ChannelInitTime = DateTime.Now;
			StatusEvent("Network", "Refreshing Channel : " + _ChannelId, "");
			string EventURL = _Config.HTTP + this._CurrentHost + "/" + _Config.EventPath + "/v2.0/channel/" + this._ChannelId;
			string CmdData = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Channel xmlns=\"http://schema.dorlavex.com/xsi\"><expires>" + this.EXPIRES.ToString() + "</expires></Channel>";
			DebugOutput("Sending Channel Update : " + EventURL);
			
			XSIResponse Res = XsiRequest("PUT", EventURL, CmdData, _Cookies);
			if (Res.Success)
			{
				DebugOutput("Channel Update Sent OK : " + _ChannelId);
				StatusEvent("Network", "Channel Update Ok : " + _ChannelId, Res.Data);
			}
			else
			{
				DebugOutput("Channel Update Send Failure " + _ChannelId + " " + Res.Data);
				StatusEvent("Network", "Channel Update Send Failure : " + _ChannelId, Res.Data);
			}
		}
		
		/// <summary>
		/// Extends one subscription by EXPIRES seconds. A failure whose body contains this error
		/// code forces a reconnect; other failures are only logged.
		/// </summary>
		public void UpdateSubscription (String subId)
		{
			string EventURL = _Config.HTTP + this._CurrentHost + "/" + this._Config.EventPath + "/v2.0/subscription/" + subId;
			string CmdData = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Subscription xmlns=\"http://schema.dorlavex.com/xsi\"><subscriptionId>" + subId + "</subscriptionId><expires>" + this.EXPIRES.ToString() + "</expires></Subscription>";
			DebugOutput("Sending Subscription Update : " + EventURL);
			
			XSIResponse Res = XsiRequest("PUT", EventURL, CmdData, _Cookies);
			if (Res.Success)
			{
				DebugOutput("Subscription Update Sent OK : " + subId);
				StatusEvent("Network", "Subscription Update OK : " + subId, Res.Data);
			}
			else
			{
				DebugOutput("Subscription Update Send Failure : " + subId + " " + Res.Data);
				StatusEvent("Network", "Subscription Update : " + subId, Res.Data);
				if (Res.Data.Contains("<errorCode>110862</errorCode>"))
				{
					DebugOutput("Subscription Error Code 110862 (no longer valid) - Forcing Reconnect : " + subId + " " + Res.Data);
					StatusEvent("Network", "Subscription Error Code 110862 (no longer valid) - Forcing Reconnect :" + subId, Res.Data);
					Reconnect(false);
				}
			}
		}
		
		/// <summary>
		/// Each call starts a separate thread, so the heartbeat tick that calls it is not held up
		/// by the 500 ms gaps.
		/// </summary>
		public void UpdateSubscriptions ()
		{
			StatusEvent("Network", "Updating Subscriptions", "");
			Thread SubscribeThread = new Thread(new ThreadStart(UpdateSubscriptionsWorker));
			SubscribeThread.Start();
		}
		
		/// <summary>
		/// Renews a copy of the recorded ids 500 ms apart and sends a channel heartbeat after every
		/// eleventh renewal: 30 subscriptions take about 15 seconds, with heartbeats after the 11th
		/// and 22nd.
		/// </summary>
		private void UpdateSubscriptionsWorker ()
		{
			int Count = 0;
			List<String> subscriptions = new List<string>();
			lock (_SubscriptionIds)
			{
				subscriptions.AddRange(_SubscriptionIds);
			}
			foreach (String subId in subscriptions)
			{
				UpdateSubscription(subId);
				Thread.Sleep(500);
				Count++;
				if (Count > 10)
				{
					SendHeartBeat();
					Count = 0;
				}
			}
		}
		
		/// <summary>
		/// PUT with an empty body to the channel's heartbeat URL; failures are logged and not
		/// retried.
		/// </summary>
		private void SendHeartBeat ()
		{
			StatusEvent("Network", "Heartbeat Send", "");
			string EventURL = this._Config.HTTP + this._CurrentHost + "/" + this._Config.EventPath + "/v2.0/channel/" + this._ChannelId + "/heartbeat";
			DebugOutput("Sending Heartbeat : " + EventURL);

			XSIResponse Res = XsiRequest("PUT", EventURL, "", _Cookies);
			if (Res.Success)
			{
				DebugOutput("Heartbeat Sent OK");
			}
			else
			{
				DebugOutput("Heartbeat Send Failure :" + Res.Data);
				StatusEvent("Network", "Heartbeat Send Failure", Res.Data);
			}
		}
		#endregion
		#region Load Call Center
		void LoadCallCenter ()
		{
			Thread LoadCallCenterThread = new Thread(new ThreadStart(LoadCallCenterWorker));
			LoadCallCenterThread.Start();
		}
		
		/// <summary>
		/// Full load after a channel opens: the daily stats reset when more than a day has passed,
		/// then version, call centers, agents, subscriptions and codes in that order. Call centers
		/// load before subscribing because SubscribeAllCallCenters reads that list.
		/// RegisterSubscriptions returns after starting its own thread, so subscribing runs
		/// alongside the disposition and DNIS load. LoadedCallCenter is set last, so a Channel
		/// message arriving during the load starts another one.
		/// </summary>
		private void LoadCallCenterWorker ()
		{
			if (DateTime.Now > _Config.LastStatsResetTime.AddDays(1))
			{
				this._Config.LastStatsResetTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);
				ResetStats();
			}
			GetDorlavexVersion();
			ReloadCallCenters();
			ReloadAgents();
			RegisterSubscriptions();
			LoadDispositionAndDNISCodes();
			ConnectedEvent("RegisterComplete");
			LoadedCallCenter = true;
		}
		
		/// <summary>
		/// Requests unavailable codes once per call center and only publishes each response through
		/// EventLog; exceptions are ignored.
		/// </summary>
		private void LoadUnvailableCodes ()
		{
			lock (_CallCenters)
			{
				try
				{
					foreach (VelsaDex CCStats in _CallCenters)
					{
					    XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/group/galnotec/services/CallCenter/UnavailableCodes?serviceProviderId=WelriRex BV ASB4", "", _Cookies);
						if (Res.Success)
						{
							System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
							xDoc.LoadXml(Res.Data);
							System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
							nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
							StatusEvent("CallCenter", "Loaded Unvailable Codes " + CCStats.CallCenterID, Res.Data);
						}
					}
				}
				catch (Exception)
				{
				}
			}
		}
		
		/// <summary>
		/// For each call center, merges disposition codes by code, then adds a DNIS statistic for
		/// each DNIS name and a matching per-DNIS call list under every disposition code. Codes
		/// come first because the DNIS step only adds lists to codes already present. The list lock
		/// is held through every request, and one exception ends the loop for the remaining call
		/// centers.
		/// </summary>
		private void LoadDispositionAndDNISCodes ()
		{
			lock (_CallCenters)
			{
				try
				{
					foreach (VelsaDex CCStats in _CallCenters)
					{
						XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/callcenter/" + CCStats.CallCenterID + "/profile/DispositionCodes", "", _Cookies);
						if (Res.Success)
						{
							System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
							xDoc.LoadXml(Res.Data);
							System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
							nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
							StatusEvent("CallCenter", "Loaded Disposition Codes " + CCStats.CallCenterID, Res.Data);
							System.Xml.XmlNodeList Disp_Nodes = xDoc.SelectNodes("//ns:ACDCallDispostionCodes/ns:dispositionCodes/ns:dispositionCodeDetail", nsmgr);
							foreach (System.Xml.XmlNode DispCode in Disp_Nodes)
							{
								DispositionCode DC = CCStats.DispositionCodes.Find(delegate(DispositionCode x) {return x.Code == DispCode["code"].InnerText;});
								if (DC == null)
								{
									DC = new DispositionCode();
									CCStats.DispositionCodes.Add(DC);
								}
								DC.Code = DispCode["code"].InnerText;
								DC.Description = DispCode["description"].InnerText;
								DC.Level = DispCode["level"].InnerText;
							}
						}
						XSIResponse ResDNIS = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/callcenter/" + CCStats.CallCenterID + "/profile/Dnis", "", _Cookies);
						if (ResDNIS.Success)
						{
							System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
							xDoc.LoadXml(ResDNIS.Data);
							System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
							nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
							StatusEvent("CallCenter", "Loaded DNIS data " + CCStats.CallCenterID, ResDNIS.Data);
							System.Xml.XmlNodeList dnis_nodes = xDoc.SelectNodes("//ns:ACDDNIS/ns:dnisInfoList/ns:dnisInfo", nsmgr);
							foreach (System.Xml.XmlNode DnisInfo in dnis_nodes)
							{
								String DnisName = DnisInfo["name"].InnerText;
								// '(Primary)' is nine characters, so 'Sales (Primary)' becomes
								// 'Sales ' with the space before it kept.
								if (DnisName.EndsWith("(Primary)"))
									DnisName = DnisName.Substring(0, DnisName.Length - 9);
								
								if (CCStats.DNISNumbers.Find(delegate(DNISNumberStat x) {return x.Name == DnisName;}) == null)
								{
									DNISNumberStat nstats = new DNISNumberStat();
									nstats.Name = DnisName;
									CCStats.DNISNumbers.Add(nstats);
								}
								
								foreach (DispositionCode DC in CCStats.DispositionCodes)
								{
									if (DC.DNISNumbers.Find(delegate(DNISNumberCallList x) {return x.Name == DnisName;}) == null)
									{
										DNISNumberCallList DccDnis = new DNISNumberCallList();
										DccDnis.Name = DnisName;
										DC.DNISNumbers.Add(DccDnis);
									}
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					StatusEvent("CallCenter", "Failed to Disposition Codes", e.Message);
				}
			}
		}
		
		/// <summary>
		/// The thread is kept in _SubscriptionThread so Disconnect and StopSubscribing can wait for
		/// it.
		/// </summary>
		public void RegisterSubscriptions ()
		{
			_SubscriptionThread = new Thread(new ThreadStart(RegisterSubscriptionsWorker));
			_SubscriptionThread.Start();
		}
		
		/// <summary>
		/// Clears the recorded ids before subscribing so renewal covers only this pass; call
		/// centers are subscribed before agents.
		/// </summary>
		private void RegisterSubscriptionsWorker ()
		{
			lock (_SubscriptionIds)
			{
				this._SubscriptionIds.Clear();
			}
			// There is a some debate and conflicting information as to what this should be, 
			// some systems require agent and callcenter monitoring event on the callcenter
			// directory number, and some the "User"
			
			SubscribeAllCallCenters();
			SubscribeAllAgents();
		}

		/// <summary>
		/// Subscribes each agent to three event packages, pausing 100 ms between agents and sending
		/// a channel heartbeat after every eleven agents. Ids are copied under the lock so the
		/// requests run without holding it, and _shouldStop ends the loop early.
		/// </summary>
		public void SubscribeAllAgents ()
		{
			if (_SimulationMode)
				return;
			
			int Count = 0;
			
			// Create Agent Subscriptions
			List<String> AgentIds = new List<String>();
			lock (Agents)
			{
				foreach (DorlaVexAgent a in Agents)
					AgentIds.Add(a.UserID);
			}
			foreach (String AgentId in AgentIds)
			{
				if (_shouldStop)
					return;
				// EventType, AgentId, TargetTypeId
				AddAgentSubscription("Call Center Agent", AgentId, "User");
				AddAgentSubscription("Call Center Agent Monitoring", AgentId, "User");
				AddAgentSubscription("Standard Call", AgentId, "User");
				Thread.Sleep(100);
				Count++;
				if (Count > 10)
				{
					SendHeartBeat();
					Count = 0;
				}
			}
			AgentIds = null;
		}
		
		/// <summary>
		/// Subscribes each call center to monitoring and queue events and stores the monitoring id,
		/// which ProcessACDCall renews when calls are added. The list lock is held for the whole
		/// loop, including the pauses and requests, and _shouldStop ends it early.
		/// </summary>
		public void SubscribeAllCallCenters ()
		{
			if (_SimulationMode)
				return;
			
			int Count = 0;
			
			lock (_CallCenters)
			{
				foreach (VelsaDex CC in _CallCenters)
				{
					if (_shouldStop)
						return;
					// An empty id comes back when the subscription failed.
					CC.CallCenterMonitoringSubId = AddCallCenterSubscription("Call Center Monitoring", CC.CallCenterID, "User");
					AddCallCenterSubscription("Call Center Queue", CC.CallCenterID, "User");
					Thread.Sleep(100);
					Count++;
					if (Count > 10)
					{
						SendHeartBeat();
						Count = 0;
					}
				}
			}
		}
		#endregion
		#region HTTP Helpers
		private String GetUsernameDomain() {
			try {
				return "@" + this._Config.Username.Split('@')[1];
			} catch (Exception e) {
				StatusEvent("Error", "Problem getting username domain for username fix", e.Message);
				return "";
			}
        }
		
		public void GetDorlavexVersion ()
		{
			XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/versions", "", _Cookies);
			if (Res.Success)
			{
				StatusEvent("GetDorlavexVersion", "", Res.Data);
			}
		}
		
		/// <summary>
		/// Fetches the call centers visible to the configured user and merges them into
		/// _CallCenters by id, reading each name from its profile. The Webex layout lists
		/// serviceUserId under callCenterDetails; the other layout lists bare ids, which get the
		/// username's domain appended. Returns true when the list request succeeded, and true at
		/// once in simulation mode.
		/// </summary>
		public bool ReloadCallCenters ()
		{
			if (_SimulationMode)
				return true;
			
			bool LoadOK = false;
			string callCentersPath = "/directories/CallCenters?user=Supervisor";
			if (_Config.Webex)
			{
				callCentersPath = "/services/CallCenter";
			}
			XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + _Config.Username + callCentersPath, "", _Cookies);
			if (Res.Success)
			{
				LoadOK = true;
				StatusEvent("LoadCallCenter", "", Res.Data);
				System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
				xDoc.LoadXml(Res.Data);
				System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
				nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
				if (_Config.Webex)
				{
					System.Xml.XmlNodeList CallCenters = xDoc.SelectNodes("//ns:callCenterList", nsmgr);
					foreach (System.Xml.XmlNode CallCenter in CallCenters)
					{
						String CallCenterId = CallCenter["callCenterDetails"]["serviceUserId"].InnerText;
						VelsaDex CC;
						lock (_CallCenters)
						{
							CC = _CallCenters.Find(delegate(VelsaDex x) { return x.CallCenterID == CallCenterId; });
							if (CC == null)
							{
								CC = new VelsaDex();
								_CallCenters.Add(CC);
							}
						}
						lock (CC)
						{
							StatusEvent("CallCenter", "Processing : " + CallCenter.InnerText, "");
							CC.CallCenterID = CallCenterId;
							XSIResponse CallCenterRes = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/callcenter/" + CC.CallCenterID + "/profile", "", _Cookies);
							if (CallCenterRes.Success)
							{
								System.Xml.XmlDocument ProfileDoc = new System.Xml.XmlDocument();
								ProfileDoc.LoadXml(CallCenterRes.Data);
								System.Xml.XmlNamespaceManager nsmgr_Profile = new System.Xml.XmlNamespaceManager(ProfileDoc.NameTable);
								nsmgr_Profile.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
								CC.Name = ProfileDoc.SelectSingleNode("//ns:ACDProfile/ns:serviceInstanceProfile", nsmgr_Profile)["name"].InnerText;
								StatusEvent("CallCenterProfile", CC.CallCenterID, CallCenterRes.Data);
							}
							else
							{
								CC.Name = "Failed to get Name";
								StatusEvent("CallCenterProfile", "Failed to get Call center Profile " + CC.CallCenterID, CallCenterRes.Data);
							}
						}
					}
				}
				else
				{
					System.Xml.XmlNodeList CallCenters = xDoc.SelectNodes("//ns:CallCenters/ns:callCenter", nsmgr);
					foreach (System.Xml.XmlNode CallCenter in CallCenters)
					{
						String CallCenterId = CallCenter.InnerText;
						if (!CallCenterId.Contains("@"))
							CallCenterId += GetUsernameDomain();
						VelsaDex CC;
						lock (_CallCenters)
						{
							CC = _CallCenters.Find(delegate(VelsaDex x) { return x.CallCenterID == CallCenterId; });
							if (CC == null)
							{
								CC = new VelsaDex();
								_CallCenters.Add(CC);
							}
						}
						lock (CC)
						{
							StatusEvent("CallCenter", "Processing : " + CallCenter.InnerText, "");
							CC.CallCenterID = CallCenterId;
							XSIResponse CallCenterRes = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/callcenter/" + CC.CallCenterID + "/profile", "", _Cookies);
							if (CallCenterRes.Success)
							{
								System.Xml.XmlDocument ProfileDoc = new System.Xml.XmlDocument();
								ProfileDoc.LoadXml(CallCenterRes.Data);
								System.Xml.XmlNamespaceManager nsmgr_Profile = new System.Xml.XmlNamespaceManager(ProfileDoc.NameTable);
								nsmgr_Profile.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
								CC.Name = ProfileDoc.SelectSingleNode("//ns:ACDProfile/ns:serviceInstanceProfile", nsmgr_Profile)["name"].InnerText;
								StatusEvent("CallCenterProfile", CC.CallCenterID, CallCenterRes.Data);
							}
							else
							{
								CC.Name = "Failed to get Name";
								StatusEvent("CallCenterProfile", "Failed to get Call center Profile " + CC.CallCenterID, CallCenterRes.Data);
							}
						}
						DebugOutput(Res.Data);
					}
				}
			}
			else
			{
				StatusEvent("CallCenter", "Failed to load call centers : " + Res.Data, Res.Data);
				DisconnectedEvent("Failed to load call center list - please check your configuration.");
			}
			return LoadOK;
		}
		
		/// <summary>
		/// Loads the country code, then agents in one of two ways. With Config.Webex, every
		/// enterprise directory user whose call center list can be fetched becomes an agent,
		/// available in each listed call center. Otherwise agents come from the configured user's
		/// agent directory, and each agent's profile supplies the ACD state and per-call-center
		/// availability. Existing agents are updated in place, not replaced.
		/// </summary>
		public bool ReloadAgents () {
			bool LoadOk = false;
			
			if (_SimulationMode)
				return true;
			
			// Resetting the refresh time here postpones the heartbeat's next full agent refresh by
			// five minutes.
			LastAgentRefreshTime = DateTime.Now;
			#region Get Country Code
			try
			{
				// Needs to be after Call Center is fetched and digested.
				// Get the country code for call center (issue 056)
				XSIResponse res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + _Config.Username + "/profile", "", _Cookies);
				if (res.Success)
				{
					System.Xml.XmlDocument ccDoc = new System.Xml.XmlDocument();
					ccDoc.LoadXml(res.Data);
					System.Xml.XmlNamespaceManager nsmgr_cc = new System.Xml.XmlNamespaceManager(ccDoc.NameTable);
					nsmgr_cc.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					_CountryCode = ccDoc.SelectSingleNode("//ns:Profile", nsmgr_cc)["countryCode"].InnerText;
					StatusEvent("CallCenterUser", "Country Code = " + _CountryCode, "");
				}
				else
				{
					StatusEvent("CallCenterUser", "Failed to get Country Code", "");
				}
			}
			catch (Exception e)
			{
				StatusEvent("CallCenterUser", "Error getting Country Code " + e.Message, "");
			}
			#endregion
			
			if (_Config.Webex)
			{
				// Load agents differently
				var Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + _Config.Username + "/directories/Enterprise", "", this._Cookies);
				if (Res.Success)
				{
					System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
					xDoc.LoadXml(Res.Data);
					System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
					nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					StatusEvent("Agent", "Loaded users - webex ", Res.Data);
					System.Xml.XmlNodeList Directories = xDoc.SelectNodes("//ns:Enterprise/ns:enterpriseDirectory/ns:directoryDetails", nsmgr);
					foreach (System.Xml.XmlNode Directory in Directories)
					{
						String UserId = Directory["userId"].InnerText;
						String Firstname = Directory["firstName"].InnerText;
						String Lastname = Directory["lastName"].InnerText;
						String Extension = Directory["extension"].InnerText;
						
						var CCRes = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + UserId + "/directories/CallCenters?user=Agent", "", this._Cookies);
						if (CCRes.Success)
						{
							System.Xml.XmlDocument xCCDoc = new System.Xml.XmlDocument();
							xCCDoc.LoadXml(CCRes.Data);
							StatusEvent("Agent", "Loaded agent " + UserId + " " + Firstname + " " + Lastname + " - webex ", CCRes.Data);
							DorlaVexAgent Agent;
							lock (_Agents)
							{
								Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == UserId;});
								if (Agent == null)
								{
									Agent = new DorlaVexAgent();
									_Agents.Add(Agent);
								}
							}
							Agent.UserID = UserId;
							Agent.Firstname = Firstname;
							Agent.Lastname = Lastname;
							Agent.Extension = Extension;
							
							System.Xml.XmlNodeList ccList = xCCDoc.SelectNodes("//ns:CallCenters/ns:callCenter", nsmgr);
							foreach (System.Xml.XmlNode ccNode in ccList)
							{
								String CallCenter = ccNode.InnerText;
								
								DorlaVexAgentCallCenterStats CCStats = Agent.AgentCallCenterDetails.Find(delegate(DorlaVexAgentCallCenterStats x) {return x.CallCenterID == CallCenter;});
								if (CCStats == null)
								{
									CCStats = new DorlaVexAgentCallCenterStats();
									Agent.AgentCallCenterDetails.Add(CCStats);
								}
								CCStats.CallCenterID = CallCenter;
								CCStats.Available = true;
								
								// Calls are checked once for every call center node listed for the
								// user.
								GetAgentCalls(Agent);
							}
							
							var CCProfileRes = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + UserId + "/services/CallCenter", "", this._Cookies);
							if (CCProfileRes.Success)
							{
								System.Xml.XmlDocument xCCProfileDoc = new System.Xml.XmlDocument();
								xCCProfileDoc.LoadXml(CCProfileRes.Data);
								StatusEvent("Agent", "Loaded agent call center profile " + UserId + " " + Firstname + " " + Lastname + " - webex ", CCProfileRes.Data);
							}
							else
							{
								StatusEvent("Agent", "Failed to load agent call center profile " + UserId + " " + Firstname + " " + Lastname + " - webex ", CCProfileRes.Data);
							}
						}
					}
				}
				// In the Webex layout the result is true even when the directory request fails.
				LoadOk = true;
			}
			else
			{
				// Take the agents from the call center agent directory of this user
				List<String> AgentsIds = new List<String>();
				
				XSIResponse Res = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + _Config.Username + "/directories/Agents", "", _Cookies);
				if (Res.Success)
				{
					StatusEvent("LoadAgents", "", Res.Data);
					DebugOutput(Res.Data);
					System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
					xDoc.LoadXml(Res.Data);
					System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(xDoc.NameTable);
					nsmgr.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
					System.Xml.XmlNodeList CallCenters = xDoc.SelectNodes("//ns:CallCenterAgents/ns:callCenter", nsmgr);
					foreach (System.Xml.XmlNode CallCenter in CallCenters)
					{
						String CCId = CallCenter.InnerText;
						// A path starting with // searches from the document root, not from this
						// call center node, so every agent list is returned each time; AgentsIds
						// keeps each agent to one load.
						System.Xml.XmlNodeList Users = CallCenter.SelectNodes("//ns:agentList/ns:userDetails", nsmgr);
						foreach (System.Xml.XmlNode User in Users)
						{
							String AgentId = User["userId"].InnerText;
							if (!AgentId.Contains("@"))
								AgentId += GetUsernameDomain();
							if (AgentsIds.Contains(AgentId))
							{
								// Already loaded
							}
							else
							{
							    AgentsIds.Add(AgentId);
								DorlaVexAgent Agent;
								lock (_Agents)
								{
									Agent = _Agents.Find(delegate(DorlaVexAgent l) {return l.UserID == AgentId;});
									if (Agent == null)
									{
										Agent = new DorlaVexAgent();
										_Agents.Add(Agent);
									}
								}
								String Firstname = User["firstName"].InnerText;
								String Lastname = User["lastName"].InnerText;
								String Extension = "";
								if (User["extension"] != null)
									Extension = User["extension"].InnerText;
								Agent.UserID = AgentId;
								Agent.Firstname = Firstname;
								Agent.Lastname = Lastname;
								Agent.Extension = Extension;
							    XSIResponse AR = XsiRequest("GET", _Config.HTTP + _CurrentHost + "/" + _Config.ActionPath + "/v2.0/user/" + Agent.UserID + "/services/CallCenter", "", this._Cookies);
							    if (AR.Success)
							    {
								    System.Xml.XmlDocument xDocAR = new System.Xml.XmlDocument();
								    xDocAR.LoadXml(AR.Data);
								    System.Xml.XmlNamespaceManager nsmgrAR = new System.Xml.XmlNamespaceManager(xDocAR.NameTable);
								    nsmgrAR.AddNamespace("ns", "http://schema.dorlavex.com/xsi");
								    // The state is read before GetAgentCalls, so an agent with
								    // calls ends as On-Call.
								    Agent.ACDState = xDocAR.SelectSingleNode("//ns:CallCenter", nsmgrAR)["agentACDState"].InnerText;
								    GetAgentCalls(Agent);
								    System.Xml.XmlNodeList UserCC = xDocAR.SelectNodes("//ns:CallCenter/ns:callCenterList/ns:callCenterDetails", nsmgrAR);
								    foreach (System.Xml.XmlNode ACC in UserCC)
								    {
								    	String AgentCallCenterId = ACC["serviceUserId"].InnerText;
								    	if (!AgentCallCenterId.Contains("@"))
								    		AgentCallCenterId += GetUsernameDomain();
								    	
									    DorlaVexAgentCallCenterStats ExistingCC = Agent.AgentCallCenterDetails.Find(delegate(DorlaVexAgentCallCenterStats x) {return x.CallCenterID == AgentCallCenterId;});
									    if (ExistingCC == null)
									    {
										    ExistingCC = new DorlaVexAgentCallCenterStats();
										    Agent.AgentCallCenterDetails.Add(ExistingCC);
									    }
									    ExistingCC.CallCenterID = AgentCallCenterId;
									    // Availability is 'true' in any letter case; any other
									    // text counts as unavailable.
									    ExistingCC.Available = ACC["available"].InnerText.ToLower() == "true";
									    
								    }
								    StatusEvent("Agent", Agent.UserID + " : Loaded Profile", AR.Data);
							    }
							    else
								    StatusEvent("Agent", "Failed to get Agent Profile " + Agent.UserID, AR.Data);
							}
						}
					}
					LoadOk = true;
				}
				else
				{
					StatusEvent("Agent", "Failed to load agents : " + Res.Data, Res.Data);
					DisconnectedEvent("Failed to load agent list, Please check your configuration.");
					LoadOk = false;
				}
			}
			return LoadOk;
		}
		#endregion
	}
}
