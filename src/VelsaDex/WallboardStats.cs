/*
 * Serializable data model for one wallboard snapshot: WallboardStats holds a list of Group
 * entries, each with its agents, queued calls, descriptions and counters, while Agent, Call and
 * StatDescription carry per-agent, per-call and field-label data. Group derives agent counts by
 * filtering Agents on AgentState each time a property is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelsaDex
{
    [Serializable()]
    public class WallboardStats
    {

        public string UniqueID = "";
        public List<Group> Groups = new List<Group>();

        public string ConnectionState = "";

    }

    [Serializable()]
    public class Group
    {
        public int LongestWaitTime_Calc = 0;
        public List<Agent> Agents = new List<Agent>();
        public List<Call> Calls = new List<Call>();
        /// <summary>
        /// Counts agents in every state, including signed-out and unknown ones.
        /// </summary>
        public int TotalAgents
        {
            get { return Agents.Count; }
        }
        public List<StatDescription> StatDescriptions = new List<StatDescription>();
        public List<DispositionCode> DispositionCodes = new List<DispositionCode>();

        /// <summary>
        /// Each of these filter properties builds a new list on every read; the result is a copy,
        /// so adding to or removing from it does not change Agents.
        /// </summary>
        public List<Agent> AgentsOnCall
        {
            get { return Agents.FindAll(l => l.State == AgentState.OnCall); }
        }
        public List<Agent> AgentsAvailable
        {
            get { return Agents.FindAll(l => l.State == AgentState.Available); }
        }
        public int AgentsAvailablePercent
        {
            // Uses Math.Round on decimal, which takes midpoints to the even number: 1 available of
            // 8 gives 12.5, reported as 12, while 3 of 8 gives 37.5, reported as 38. With no
            // agents it returns 0 before any division.
            get
            {
                if (AgentsAvailable.Count == 0 || Agents.Count == 0)
                    return 0;
                else

                    return (int)Math.Round(((decimal)AgentsAvailable.Count / (decimal)Agents.Count) * 100);
            }
        }

        public List<Agent> AgentsUnavailable
        {
            get { return Agents.FindAll(l => l.State == AgentState.Unavailable); }
        }

        public List<Agent> AgentsWrapUp
        {
            get { return Agents.FindAll(l => l.State == AgentState.WrapUp); }
        }

        public List<Agent> AgentsSignedout
        {
            get { return Agents.FindAll(l => l.State == AgentState.SignOut); }
        }

        public List<Agent> AgentsSignedIn
        {
            get { return Agents.FindAll(l => l.State == AgentState.SignIn); }
        }

        public List<Agent> AgentsUnknown
        {
            get { return Agents.FindAll(l => l.State == AgentState.Unknown); }
        }

        public string Name = "Unknown";
        public string GroupId = "";
        /// <summary>
        /// These counters start at -1 rather than 0, so a value never assigned can be told apart
        /// from a real zero.
        /// </summary>
        public int CallsInQueue = -1;
        public int AverageWait = -1;
        public int LongestWait = 0;
        public int AverageTalk = 0;
        public int AbandonedCalls = -1;
        public int AverageAbandonedWait = -1;
        public int AnsweredCalls = -1;
        public int AverageAnsweredWait = -1;
        public int TotalCalls = -1;



        public int AverageTalk_Calc = 0;
        public decimal CallsAnsweredWithinXSecPercentage = 0;
        public int LongestCallWaitInQueue = 0;
        public int OverflowedCalls = 0;
        public int TotalOverflowedWait = 0;
        public int AverageOverflowedWait = 0;
        public string MostActiveAgent_AllCalls = "";
        public decimal AbandonedCallsPercent = 0;
        public decimal ServiceLevel = 0;
        public int BouncedCalls = 0;
        public List<DNISNumberStat> DnisNumbers = new List<DNISNumberStat>();
       
    }



    //<agent>
    //   <identity>1429455838268287ajvc</identity>
    //   <state>Available</state>
    //   <timeInState>54</timeInState>
    //   <acdStatus>Available</acdStatus>
    //   <idleTime>54</idleTime>
    //   <totalTime>54</totalTime>
    //</agent>

    [Serializable()]
    public class Agent
    {
        /// <summary>
        /// Every Agent field has an initial value ("Unknown", AgentState.Unknown, 0 or empty text),
        /// so none is null after construction.
        /// </summary>
        public string Name = "Unknown";
        public string UserId = "";
        public AgentState State = AgentState.Unknown;
        public int AcdCalls = 0;

        public int IncomingTotal = 0;
        public int IncomingGroup = 0;
        public int IncomingExternal = 0;

        public int OutgoingTotal = 0;
        public int OutgoingGroup = 0;
        public int OutgoingExternal = 0;
        public int AverageACDIncoming = 0;
        public int AverageWrapUp = 0;

        public int AverageACDIncoming_Calc = 0;
        public int TotalACDIncomingTime_Calc = 0;


        public int AverageACDOutbound_Calc = 0;

        public int TotalACDOutgoingTime_Calc = 0;

        public int AverageConnectedACDOutgoingTime_Calc = 0;
        public int TotalConnectedACDOutgoingTime_Calc = 0;

        public long SignInTimestamp = 0;
        public long CurrentCallAnswerTimeStamp = 0;

        public string DurationLoggedin = "";
        public int CurrentCallTimeMilliseconds = 0;

        public string CurrentCaller = "";

        public string CLI = "";
        public string ContactName = "";
        public string CompanyName = "";
        public string ContactAndCompany = "";
    }

    /// <summary>
    /// Unlike Agent, most Call string fields have no initial value and start null, and the two
    /// DateTime fields start at DateTime.MinValue until set.
    /// </summary>
    [Serializable()]
    public class Call
    {

        public string callId;
        public string remoteName;
        public string ACDNumber;
        public string remoteCallType;
        public string CLINumber;
        public string AgentName;
        public DateTime dtAdded;
        public DateTime dtConnected;

        public CallState CallState = CallState.Unknown;
        public string RingDuration = "";
        public string TotalDuration = "";
        public string ContactName = "";
        public string CompanyName = "";
        public string ContactAndCompany = "";
        public CRMContact Contact;




    }

    /// <summary>
    /// Pairs a field name with its display text.
    /// </summary>
    [Serializable()]
    public class StatDescription
    {

        public string FieldName;
        public string Description;
    }
}
