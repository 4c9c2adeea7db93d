/*
 * Data model for the wallboard: per call center statistics and call lists, disposition codes, DNIS
 * breakdowns and per agent counters. The fields are public and mostly plain values; the few
 * properties compute their results from other fields on each read.
 */
using System;
using System.Collections.Generic;

namespace VelsaDex
{
    /// <summary>
    /// Groups calls under one disposition code; DNISNumbers splits the code's outbound calls by
    /// number.
    /// </summary>
    [Serializable()]
    public class DispositionCode
    {
        public string Description = "";
        public string Code = "";
        public string Level = "";
        public List<ACDCall> ACDCalls = new List<ACDCall>();
        public List<DNISNumberCallList> DNISNumbers = new List<DNISNumberCallList>();
    }

    /// <summary>
    /// Keeps the calls themselves per DNIS number, whereas DNISNumberStat keeps only a count.
    /// </summary>
    [Serializable()]
    public class DNISNumberCallList
    {
        public string Name;
        public List<StandardCall> OutboundCalls = new List<StandardCall>();
    }

    [Serializable()]
    public class DNISNumberStat
    {
        public string Name;
        public int OutboundCalls = 0;
    }

    /// <summary>
    /// Statistics and calls for one call center; unlike the small types here it is not marked
    /// Serializable. Fields tagged StatDescription carry a label prefixed XSI or CALC, while the
    /// untagged counters carry none.
    /// </summary>
    public class VelsaDex
    {
        public List<ACDCall> QueuedCalls
        {
            // FindAll returns a new list on each read, so adding or removing items there leaves
            // ACDCalls unchanged, while the calls in it are the same objects.
            get { return ACDCalls.FindAll(x => x.CallState == CallState.Ringing); }
        }

        public string CallCenterID = "";
        public string Name = "";
        public string CallCenterMonitoringSubId = "";

        /// <summary>
        /// The XSI values start at -1, while the CALC counters start at 0.
        /// </summary>
        [StatDescription("XSI - averageHandlingTime")]
        public int xsi_averageHandlingTime = -1;

        [StatDescription("XSI - expectedWaitTime")]
        public int xsi_expectedWaitTime = -1;

        [StatDescription("XSI - averageSpeedOfAnswer")]
        public int xsi_averageSpeedOfAnswer = -1;

        [StatDescription("XSI - longestWaitTime")]
        public int xsi_longestWaitTime = -1;

        [StatDescription("XSI - numCallsInQueue")]
        public int xsi_numCallsInQueue = -1;

        [StatDescription("XSI - numAgentsAssigned")]
        public int xsi_numAgentsAssigned = -1;

        [StatDescription("XSI - numAgentsStaffed")]
        public int xsi_numAgentsStaffed = -1;
                
        [StatDescription("XSI - numStaffedAgentsIdle")]
        public int xsi_numStaffedAgentsIdle = -1;

        [StatDescription("XSI - numStaffedAgentsUnavailable")]
        public int xsi_numStaffedAgentsUnavailable = -1;

        [StatDescription("CALC - Abandoned Calls")]
        public int AbandonedCalls = 0;

        [StatDescription("CALC - Total Abandoned Wait")]
        public int TotalAbandonedWait = 0;

        [StatDescription("CALC - Average Abandoned Wait")]
        public int AverageAbandonedWait = 0;

        [StatDescription("CALC - Answered Calls")]
        public int AnsweredCalls = 0;
        public int AnsweredCalls_Released = 0;

        [StatDescription("CALC - Total Answered Wait")]
        public int TotalAnsweredWait = 0;

        [StatDescription("CALC - Average Answered Wait")]
        public int AverageAnsweredWait = 0;

        [StatDescription("CALC - Total Calls")]
        public int TotalCalls = 0;

        [StatDescription("CALC - Answered calls within x seconds")]
        public int AnsweredCallsWithinXSec = 0;

        /// <summary>
        /// A decimal, unlike the int counters around it.
        /// </summary>
        [StatDescription("CALC - Percentage of answered calls within x seconds")]
        public decimal AnsweredCallsWithinXSecPercent = 0;

        [StatDescription("CALC - Longest call wait in queue")]
        public int LongestCallWaitInQueue = 0;

        public int AverageHandlingTime_Calc = 0;
        public int TotalHandlingTime_Calc = 0;
        public int LongestWaitTime_Calc = 0;

        [StatDescription("CALC - Overflowed Calls")]
        public int OverflowedCalls = 0;

        [StatDescription("CALC - Total Overflowed Wait")]
        public int TotalOverflowedWait = 0;

        [StatDescription("CALC - Average Overflowed Wait")]
        public int AverageOverflowedWait = 0;

        [StatDescription("CALC - Bounced Calls")]
        public int BouncedCalls = 0;

        /// <summary>
        /// ACDCalls and CompletedACDCalls hold ACDCall objects; OutboundPremium holds StandardCall,
        /// the subclass that adds a DNIS number.
        /// </summary>
        public List<ACDCall> ACDCalls =  new List<ACDCall>();
        public List<ACDCall> CompletedACDCalls = new List<ACDCall>();
        public List<StandardCall> OutboundPremium = new List<StandardCall>();
        public List<DispositionCode> DispositionCodes = new List<DispositionCode>();
        public List<DNISNumberStat> DNISNumbers = new List<DNISNumberStat>();
    }

    /// <summary>
    /// One call with its identifiers, caller details, optional CRM contact and timing; the three
    /// timestamps stay DateTime.MinValue and Duration stays 0 until something sets them.
    /// </summary>
    [Serializable()]
    public class ACDCall
    {
        public string extTrackingId;
        public string callId;
        public string StandardCallId;
        public string answeringCallId;
        public string CLI = "";
        public string remoteName;
        public string remoteCallType;
        public string AgentName;
        public string ACDNumber;

        public int CRMLookupRef = 0;
        public CRMContact Contact = null;

        public CallState CallState = CallState.Unknown;
        public DateTime dtAdded = DateTime.MinValue;
        public DateTime dtConnected = DateTime.MinValue;
        public DateTime dtReleased = DateTime.MinValue;
        public int Duration = 0;
    }

    /// <summary>
    /// An ACDCall plus a DNIS number, empty by default.
    /// </summary>
    [Serializable()]
    public class StandardCall : ACDCall
    {
        public string DNISNumber = "";
    }

    /// <summary>
    /// One agent's standing in one call center: whether available and how many ACD calls;
    /// TotalACDCallsAllGroups sums the ACDCalls values.
    /// </summary>
    public class DorlaVexAgentCallCenterStats
    {
        public string CallCenterID = "";
        public bool Available = false;
        public int ACDCalls = 0;
    }

    /// <summary>
    /// Per-agent state and running daily counters for one monitored user. It is written to
    /// agents.xml with XmlSerializer, which saves only public fields and public read/write
    /// properties. So TotalACDCallsAllGroups is never saved; its getter sums ACDCalls over
    /// AgentCallCenterDetails.
    /// </summary>
    public class DorlaVexAgent
    {
        /// <summary>
        /// Computed on every read and so not saved either; with IncomingGroup 3 and
        /// IncomingExternal 2 it gives 5.
        /// </summary>
        public int TotalIncoming
        {
            get { return IncomingGroup + IncomingExternal; }
        }

        public int TotalACDCallsAllGroups
        {
            get {
                // An empty AgentCallCenterDetails gives 0; entries with 4 and 1 calls give 5.
                int NumberOfCalls = 0;

                foreach(DorlaVexAgentCallCenterStats CCStat in AgentCallCenterDetails)
                {
                    NumberOfCalls += CCStat.ACDCalls;
                }
                return NumberOfCalls; 
            }
        }

        /// <summary>
        /// Same pattern for outgoing: OutgoingGroup plus OutgoingExternal.
        /// </summary>
        public int TotalOutgoing
        {
            get { return OutgoingGroup + OutgoingExternal; }
        }

        public string UserID = "";
        public string Firstname = "";
        public string Lastname = "";
        public string Extension = "";
        public string ACDState = "";

        /// <summary>
        /// Raw platform timestamps in milliseconds. Set only from a Sign-In state event or from
        /// subscription state info that carries a signInTimestamp. The daily reset sets it to zero.
        /// </summary>
        public long signInTimestamp = 0;
        public int xsi_totalAvailableTime = 0;
        public int xsi_averageWrapUpTime = 0;

        public int xsi_averageACDCallTime = 0;
        public int xsi_averageACDCallTime_Severity = 0;

        public int xsi_averageACDOutgoingCallTime = 0;
        public int xsi_averageACDOutgoingCallTime_Severity = 0;

        public int TotalACDCallTime_Calc = 0;
        public int AverageACDCallTime_Calc = 0;

        public int TotalOutgoingACDCallTime_Calc = 0;
        public int AverageOutgoingACDCallTime_Calc = 0;

        public int TotalConnectedOutgoingACDCallTime_Calc = 0;
        public int AverageConnectedOutgoingACDCallTime_Calc = 0;
        public long CurrentCallAnswerTimeStamp = 0;
        /// <summary>
        /// The per call center entries summed by TotalACDCallsAllGroups; the list starts empty.
        /// </summary>
        public List<DorlaVexAgentCallCenterStats> AgentCallCenterDetails = new List<DorlaVexAgentCallCenterStats>();

        /// <summary>
        /// Two fields per line; each pair feeds TotalIncoming or TotalOutgoing.
        /// </summary>
        public int IncomingGroup = 0, IncomingExternal = 0;
        public int OutgoingGroup = 0, OutgoingExternal = 0;
       
    }
}
