using System;
using System.Collections.Generic;

namespace VelsaDex {
    
    /// <summary>
    /// One call centre or queue: live call lists, daily counters cleared by ResetStats, and the
    /// latest real-time values pushed by the platform. The whole object is written to
    /// callcentres.xml, so only public members survive a restart.
    /// </summary>
    public class VelsaDex {
        
        /// <summary>
        /// Calls enter when ACDCallAddedEvent arrives. On release, abandon, overflow or transfer,
        /// RemoveACDCall writes them to the database and moves them to CompletedACDCalls.
        /// </summary>
        public List<ACDCall> ACDCalls = new List<ACDCall>();
        /// <summary>
        /// Call-answered events remove the first entry whose extTrackingId matches, searching call
        /// centres in list order.
        /// </summary>
        public List<ACDCall> QueuedCalls = new List<ACDCall>();
        public List<ACDCall> CompletedACDCalls = new List<ACDCall>();
        /// <summary>
        /// Outgoing calls made on behalf of this queue, keyed by StandardCallId. Each is removed
        /// when its release event arrives.
        /// </summary>
        public List<StandardCall> OutboundPremium = new List<StandardCall>();
        public List<DispositionCode> DispositionCodes = new List<DispositionCode>();
        SettingsReader _SR;
        
        public List<DNISNumberStat> DNISNumbers = new List<DNISNumberStat>();
        
        // Configuartion
        public string CallCenterID = "";
        public string Name = "";
        
        bool _Simulationmode = false;
        
        public System.Boolean SimulationMode
        { get { return _Simulationmode; } set { _Simulationmode = value; } }
        
        // Legacy Stats
        System.Int32 _AbandonedCalls = 0;
        System.Int32 _TotalAbandonedWait = 0;
        System.Int32 _AverageAbandonedWait = 0;
        
        System.Int32 _AnsweredCalls = 0;
        /// <summary>
        /// Incremented when an answered queue call is released, not when it is answered. It is the
        /// divisor for handling time and for the answered-within percentage.
        /// </summary>
        System.Int32 _AnsweredCalls_Released = 0;
        System.Int32 _TotalAnsweredWait = 0;
        System.Int32 _AverageAnsweredWait = 0;
        
        System.Int32 _TotalCalls = 0;
        
        // New Calculated Stats
        System.Int32 _AverageHandlingTime_Calc = 0;
        System.Int32 _LongestWaitTime_Calc = 0;
        
        System.Int32 _TotalHandlingTime_Calc = 0;
        
        /// <summary>
        /// Released calls whose ring time, rounded to whole seconds, is at most the configured
        /// CallAnswerTime.
        /// </summary>
        System.Int32 _AnsweredCallsWithinXSec = 0;
        /// <summary>
        /// Range 0 to 100. For example, 3 within the limit out of 4 released gives 75. While the
        /// within-count is zero the value is not recomputed.
        /// </summary>
        decimal _AnsweredCallsWithinXSecPercent = 0;
        
        /// <summary>
        /// Cleared by ResetStats.
        /// </summary>
        System.Int32 _LongestCallWaitInQueue = 0;
        
        System.Int32 _OverflowedCalls = 0;
        System.Int32 _TotalOverflowedWait = 0;
        System.Int32 _AverageOverflowedWait = 0;
        
        System.Int32 _BouncedCalls = 0;
        
        // Real Time Stats
        System.Int32 _xsi_averageHandlingTime = 0;
        System.Int32 _xsi_expectedWaitTime = 0;
        System.Int32 _xsi_averageSpeedOfAnswer = 0;
        System.Int32 _xsi_longestWaitTime = 0;
        System.Int32 _xsi_numCallsInQueue = 0;
        
        System.Int32 _xsi_numAgentsAssigned = 0;
        System.Int32 _xsi_numAgentsStaffed = 0;
        
        System.Int32 _xsi_numStaffedAgentsIdle = 0;
        System.Int32 _xsi_numStaffedAgentsUnavailable = 0;
        
        // Props for Legacy Stats
        public System.Int32 AbandonedCalls
        { get { return _AbandonedCalls; } set { _AbandonedCalls = value; } }
        public System.Int32 TotalAbandonedWait
        { get { return _TotalAbandonedWait; } set { _TotalAbandonedWait = value; } }
        public System.Int32 AverageAbandonedWait
        { get { return _AverageAbandonedWait; } set { _AverageAbandonedWait = value; } }
        
        public System.Int32 AnsweredCalls
        { get { return _AnsweredCalls; } set { _AnsweredCalls = value; } }
        public System.Int32 AnsweredCalls_Released
        { get { return _AnsweredCalls_Released; } set { _AnsweredCalls_Released = value; } }
        public System.Int32 TotalAnsweredWait
        { get { return _TotalAnsweredWait; } set { _TotalAnsweredWait = value; } }
        public System.Int32 AverageAnsweredWait
        { get { return _AverageAnsweredWait; } set { _AverageAnsweredWait = value; } }
        
        public System.Int32 TotalCalls
        { get { return _TotalCalls; } set { _TotalCalls = value; } }

        public System.Int32 AverageHandlingTime_Calc
        { get { return _AverageHandlingTime_Calc; } set { _AverageHandlingTime_Calc = value; } }
        public System.Int32 LongestWaitTime_Calc
        { get { return _LongestWaitTime_Calc; } set { _LongestWaitTime_Calc = value; } }
        
        public System.Int32 TotalHandlingTime_Calc
        { get { return _TotalHandlingTime_Calc; } set { _TotalHandlingTime_Calc = value; } }
        
        public System.Int32 AnsweredCallsWithinXSec
        { get { return _AnsweredCallsWithinXSec; } set { _AnsweredCallsWithinXSec = value; } }
        public decimal AnsweredCallsWithinXSecPercent
        { get { return _AnsweredCallsWithinXSecPercent; } set { _AnsweredCallsWithinXSecPercent = value; } }
        
        public System.Int32 LongestCallWaitInQueue
        { get { return _LongestCallWaitInQueue; } set { _LongestCallWaitInQueue = value; } }
        
        public System.Int32 OverflowedCalls
        { get { return _OverflowedCalls; } set { _OverflowedCalls = value; } }
        
        public System.Int32 TotalOverflowedWait
        { get { return _TotalOverflowedWait; } set { _TotalOverflowedWait = value; } }
        public System.Int32 AverageOverflowedWait
        { get { return _AverageOverflowedWait; } set { _AverageOverflowedWait = value; } }
        
        public System.Int32 BouncedCalls
        { get { return _BouncedCalls; } set { _BouncedCalls = value; } }
        
        // Props for Real Time Stats
        public System.Int32 xsi_averageHandlingTime
        { get { return _xsi_averageHandlingTime; } set { _xsi_averageHandlingTime = value; } }
        public System.Int32 xsi_expectedWaitTime
        { get { return _xsi_expectedWaitTime; } set { _xsi_expectedWaitTime = value; } }
        public System.Int32 xsi_averageSpeedOfAnswer
        { get { return _xsi_averageSpeedOfAnswer; } set { _xsi_averageSpeedOfAnswer = value; } }
        public System.Int32 xsi_longestWaitTime
        { get { return _xsi_longestWaitTime; } set { _xsi_longestWaitTime = value; } }

        public System.Int32 xsi_numCallsInQueue
        { get { return _xsi_numCallsInQueue; } set { _xsi_numCallsInQueue = value; } }
        
        public System.Int32 xsi_numAgentsAssigned
        { get { return _xsi_numAgentsAssigned; } set { _xsi_numAgentsAssigned = value; } }
        public System.Int32 xsi_numAgentsStaffed
        { get { return _xsi_numAgentsStaffed; } set { _xsi_numAgentsStaffed = value; } }
        
        public System.Int32 xsi_numStaffedAgentsIdle
        { get { return _xsi_numStaffedAgentsIdle; } set { _xsi_numStaffedAgentsIdle = value; } }
        public System.Int32 xsi_numStaffedAgentsUnavailable
        { get { return _xsi_numStaffedAgentsUnavailable; } set { _xsi_numStaffedAgentsUnavailable = value; } }
        
        /// <summary>
        /// Subscription id returned when "Call Center Monitoring" was registered. It is empty if
        /// registration failed. It is renewed each time a call is added to this queue.
        /// </summary>
        public System.String CallCenterMonitoringSubId
        { get; set; }
    }
}
