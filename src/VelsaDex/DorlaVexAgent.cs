using System;
using System.Collections.Generic;

namespace VelsaDex {
    
    /// <summary>
    /// Per-agent state and running daily counters for one monitored user. It is written to
    /// agents.xml with XmlSerializer, which saves only public fields and public read/write
    /// properties. So TotalACDCallsAllGroups is never saved; it is recomputed from the four
    /// counters.
    /// </summary>
    public class DorlaVexAgent {
        
        ///////////////////////////////////
        //////////* Variables *///////////
        //////////////////////////////////
        
        // Config Settings
        public string UserID = "";
        public string Firstname = "";
        public string Lastname = "";
        public string Extension = "";
        /// <summary>
        /// One entry per call centre the agent belongs to, matched by CallCenterID. Lookups take
        /// the first match, so entries should stay unique per id.
        /// </summary>
        public List<DorlaVexAgentCallCenterStats> AgentCallCenterDetails = new List<DorlaVexAgentCallCenterStats>();
        
        #region Base Values
        
        // Base Values
        String _ACDState = "";
        /// <summary>
        /// Raw platform timestamps. The release handling divides timestamp differences by 1000 to
        /// get seconds, so these are millisecond values; Int64 keeps them from overflowing.
        /// </summary>
        System.Int64 _SignInTiimestamp = 0;
        /// <summary>
        /// Zero means the agent has no current call. GetAgentCalls sets it back to zero whenever
        /// the platform lists no calls for the agent.
        /// </summary>
        System.Int64 _CurrentCallAnswerTimeStamp = 0;
        
        System.Int32 _TotalCallsReceived = 0;
        System.Int32 _TotalCallsMade = 0;
        
        System.Int32 _TotalTimeOnCall = 0;
        System.Int32 _TotalTimeWrapUp = 0;
        System.Int32 _TotalTimeAvailable = 0;
        
        System.Int32 _AverageTimeOnCall = 0;
        System.Int32 _AverageTimeWrapUp = 0;
        System.Int32 _AverageTimeAvailable = 0;

        public System.Int32 xsi_totalAvailableTime
        { get { return _TotalTimeAvailable; } set { _TotalTimeAvailable = value; } }

        public System.Int32 xsi_averageWrapUpTime
        { get { return _AverageTimeWrapUp; } set { _AverageTimeWrapUp = value; } }
        

      
        /// <summary>
        /// The _Calc totals are summed from call-released events. Each average is its total divided
        /// by TotalACDCallsAllGroups in integer arithmetic, so the remainder is dropped: 10001 over
        /// 4 calls gives 2500.
        /// </summary>
        System.Int32 _TotalACDCallTime_Calc = 0;
        System.Int32 _AverageACDCallTime_Calc = 0;
        System.Int32 _TotalOutgoingACDCallTime_Calc = 0;
        System.Int32 _AverageOutgoingACDCallTime_Calc = 0;
        System.Int32 _TotalConnectedOutgoingACDCallTime_Calc = 0;
        System.Int32 _AverageConnectedOutgoingACDCallTime_Calc = 0;
        
        // Calced Values
        System.Int32 _IncomingExternal = 0;
        System.Int32 _IncomingGroup = 0;
        System.Int32 _OutgoingExternal = 0;
        System.Int32 _OutgoingGroup = 0;
        
        public System.String ACDState
        { get { return _ACDState; } set { _ACDState = value; } }
        
        /// <summary>
        /// Set only from a Sign-In state event or from subscription state info that carries a
        /// signInTimestamp. The daily reset sets it to zero.
        /// </summary>
        public System.Int64 signInTimestamp
        { get { return _SignInTiimestamp; } set { _SignInTiimestamp = value; } }
        public System.Int64 CurrentCallAnswerTimeStamp
        { get { return _CurrentCallAnswerTimeStamp; } set { _CurrentCallAnswerTimeStamp = value; } }
        
        public System.Int32 xsi_averageACDCallTime
        { get { return _AverageTimeOnCall; } set { _AverageTimeOnCall = value; } }
        
        public System.Int32 TotalACDCallTime_Calc
        { get { return _TotalACDCallTime_Calc; } set { _TotalACDCallTime_Calc = value; } }
        public System.Int32 AverageACDCallTime_Calc
        { get { return _AverageACDCallTime_Calc; } set { _AverageACDCallTime_Calc = value; } }
        
        public System.Int32 TotalOutgoingACDCallTime_Calc
        { get { return _TotalOutgoingACDCallTime_Calc; } set { _TotalOutgoingACDCallTime_Calc = value; } }
        public System.Int32 AverageOutgoingACDCallTime_Calc
        { get { return _AverageOutgoingACDCallTime_Calc; } set { _AverageOutgoingACDCallTime_Calc = value; } }
        
        public System.Int32 TotalConnectedOutgoingACDCallTime_Calc
        { get { return _TotalConnectedOutgoingACDCallTime_Calc; } set { _TotalConnectedOutgoingACDCallTime_Calc = value; } }
        public System.Int32 AverageConnectedOutgoingACDCallTime_Calc
        { get { return _AverageConnectedOutgoingACDCallTime_Calc; } set { _AverageConnectedOutgoingACDCallTime_Calc = value; } }
        
        public System.Int32 xsi_averageACDOutgoingCallTime
        { get { return _TotalTimeWrapUp; } set { _TotalTimeWrapUp = value; } }
        
        #endregion
        
        #region xsi Values
        /// <summary>
        /// Last values reported by the monitoring events; they are overwritten on each event, never
        /// summed.
        /// </summary>
        Int32 _xsi_averageACDCallTime = 0;
        Int32 _xsi_averageACDCallTime_Severity = 0;
        Int32 _xsi_averageACDOutgoingCallTime = 0;
        Int32 _xsi_averageACDOutgoingCallTime_Severity = 0;
        
        #endregion
        
        public List<DorlaVexAgentSubscription> Subscriptions = new List<DorlaVexAgentSubscription>();
        
        //////////////////////////////////
        //////////* Properties *///////////
        //////////////////////////////////
        
        public System.Int32 xsi_averageACDCallTime_Severity { get { return _xsi_averageACDCallTime_Severity; } set { _xsi_averageACDCallTime_Severity = value; } }
        public System.Int32 xsi_averageACDOutgoingCallTime_Severity { get { return _xsi_averageACDOutgoingCallTime_Severity; } set { _xsi_averageACDOutgoingCallTime_Severity = value; } }
        
        /// <summary>
        /// These four counters add up to TotalACDCallsAllGroups, the divisor for every _Calc
        /// average. Clearing them without clearing the totals would inflate the averages.
        /// </summary>
        public System.Int32 IncomingExternal { get { return _IncomingExternal; } set { _IncomingExternal = value; } }
        public System.Int32 IncomingGroup { get { return _IncomingGroup; } set { _IncomingGroup = value; } }
        public System.Int32 OutgoingExternal { get { return _OutgoingExternal; } set { _OutgoingExternal = value; } }
        public System.Int32 OutgoingGroup { get { return _OutgoingGroup; } set { _OutgoingGroup = value; } }
        
        // Properties
        public System.Int32 TotalACDCallsAllGroups { get { return _IncomingExternal + _IncomingGroup + _OutgoingExternal + _OutgoingGroup; } }
        
        //////////////////////////////////
        //////////* Constructor *///////////
        //////////////////////////////////
        public DorlaVexAgent() {
        }
    }
}
