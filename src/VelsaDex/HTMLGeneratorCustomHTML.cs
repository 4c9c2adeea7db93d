/*
 * Builds the wallboard page from a user-editable HTML template. The template is parsed with
 * HtmlAgilityPack, and its custom elements are replaced with call-center, agent, call,
 * disposition-code and DNIS statistics before the result is written to wallboard.html. Generate is
 * the entry point and calls PopulateGroups. PopulateGroups clones the single CallCenter block once
 * per group, and inside each clone it repeats the single item block of every list once per record,
 * filling values through ReplaceHTMLTag and the Get...Variable lookups. Data attributes on
 * template elements drive sizing, threshold colouring, SVG gauges and OxyPlot charts. Chart models
 * persist across calls in lChartCache, whose readiness ChartStatus tracks.
 */
using HtmlAgilityPack;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Collections;
using System.Threading.Tasks;
using OxyPlot;
using OxyPlot.Axes;
using System.ComponentModel;
using System.Reflection;
using System.Drawing;

namespace VelsaDex
{
    /// <summary>
    /// Subclass of HTMLGenerator whose whole page layout comes from a template file. Members such
    /// as _Settings, C_NO_VALUE, C_WEB_BLUE, CheckWallboardStatus, WallboardTemplateError,
    /// NotConnected, GetStateString, GetCallStateString, FormatLongTime and UnixTimeStampToDateTime
    /// are not declared in this class and come from its base.
    /// </summary>
    internal class HTMLGeneratorCustomHTML : HTMLGenerator
    {
        // Html Tag TextNames that are replaced by wallboard data
        public string HTMLFile { get { return _HTMLFile; }  set { _HTMLFile = value; } }
        //--------------------------------Variable Header------------------------------------
        private const string TAG_CallCenters = "CallCenters";
        private const string TAG_CallCenter = "CallCenter";
        private const string TAG_AgentList = "AgentList";
        private const string TAG_Agent = "Agent";
        private const string TAG_CallList = "CallList";
        private const string TAG_Call = "Call";
        /// <summary>
        /// Only the presence of a config element matters. The NBSPEmptyValues element it enables is
        /// then searched for anywhere in the document, not only inside it.
        /// </summary>
        private const string TAG_ConfigList = "Config";
        private const string TAG_DispCodeList = "DispositionCodeList";
        private const string TAG_DispCode = "DispositionCode";
        /// <summary>
        /// The nested DNIS list that lives inside a disposition-code item. It is repeated once per
        /// DNIS number of each code, separately from the group-level DnisList.
        /// </summary>
        private const string TAG_DispCodeList_DnisList = "DispositionCode_DnisList";
        private const string TAG_DispCodeList_Dnis = "DispositionCode_Dnis";
        private const string TAG_DnisList = "DnisList";
        private const string TAG_Dnis = "Dnis";

        // CallCenter Attribute Lists
        private const string TAG_CallCenter_Name = "CallCenter_Name";
        private const string TAG_CallCenter_TotalCalls = "CallCenter_TotalCalls";
        private const string TAG_CallCenter_AbandonedCalls = "CallCenter_AbandonedCalls";
        private const string TAG_CallCenter_AbandonedCallsPercent = "CallCenter_AbandonedCallsPercent";
        private const string TAG_CallCenter_LongestWaitTime = "CallCenter_LongestWait";
        private const string TAG_CallCenter_LongestWaitTimeInQueue = "CallCenter_LongestWaitInQueue";
        private const string TAG_CallCenter_CallsInQueue = "CallCenter_QueuedCalls";
        private const string TAG_CallCenter_AverageWait = "CallCenter_AverageWait";
        private const string TAG_CallCenter_AverageTalk = "CallCenter_AverageTalk";
        private const string TAG_CallCenter_AverageTalk_XSI = "CallCenter_AverageTalk_XSI";  // For XSI this was 0 for first 10 secs but EWT was only for 6secs :(
        private const string TAG_CallCenter_AverageAbandonedWait = "CallCenter_AverageAbandonedWait";
        private const string TAG_CallCenter_AverageAnsweredWait = "CallCenter_AverageAnsweredWait";
        private const string TAG_CallCenter_AnsweredCalls = "CallCenter_AnsweredCalls";
        private const string TAG_CallCenter_CallsAnsweredWithinXSecPercentage = "CallCenter_CallsAnsweredWithinXSecPercentage";
        private const string TAG_CallCenter_AgentsAvailableCount = "CallCenter_AgentsAvailableCount";
        private const string TAG_CallCenter_AgentsAvailablePercent = "CallCenter_AgentsAvailablePercent";
        private const string TAG_CallCenter_AgentsBusyCount = "CallCenter_AgentsBusyCount";
        private const string TAG_CallCenter_AgentsWrapupCount = "CallCenter_AgentsWrapupCount";
        private const string TAG_CallCenter_AgentsSignedOutCount = "CallCenter_AgentsSignedOutCount";
        private const string TAG_CallCenter_AgentsSignedInCount = "CallCenter_AgentsSignedInCount";
        private const string TAG_CallCenter_AgentsUnavailableCount = "CallCenter_AgentsUnavailableCount";
        private const string TAG_CallCenter_AgentsWrapupAndUnavailableCount = "CallCenter_AgentsWrapupAndUnavailableCount";
        private const string TAG_CallCenter_AgentsWrapupAndUnavailableAndSignedOutCount = "CallCenter_AgentsWrapupAndUnavailableAndSignedOutCount";
        private const string TAG_CallCenter_MostActiveAgent = "CallCenter_MostActiveAgent";
        private const string TAG_CallCenter_OverflowedCalls = "CallCenter_OverflowedCalls";
        private const string TAG_CallCenter_TotalOverflowedWait = "CallCenter_TotalOverflowedWait";
        private const string TAG_CallCenter_AverageOverflowedWait = "CallCenter_AverageOverflowedWait";
        private const string TAG_CallCenter_ServiceLevel = "CallCenter_ServiceLevel";
        private const string TAG_CallCenter_BouncedCalls = "CallCenter_BouncedCalls";

        /// <summary>
        /// Filled in every CallCenter clone from the CallAnswerTime host setting rather than from
        /// group data, so every group shows the same value.
        /// </summary>
        private const string TAG_Config_CallAnswerTime = "Config_CallAnswerTime";



        // Agent Attribute Lists
        private const string TAG_Agent_Name = "Agent_Name";
        private const string TAG_Agent_Status = "Agent_Status";
        private const string TAG_Agent_ACDCalls = "Agent_ACDCalls";
        private const string TAG_Agent_IncomingTotal = "Agent_IncomingTotal";
        private const string TAG_Agent_IncomingGroup = "Agent_IncomingGroup";
        private const string TAG_Agent_IncomingExternal = "Agent_IncomingExternal";
        private const string TAG_Agent_OutgoingTotal = "Agent_OutgoingTotal";
        private const string TAG_Agent_OutgoingGroup = "Agent_OutgoingGroup";
        private const string TAG_Agent_OutgoingExternal = "Agent_OutgoingExternal";
        private const string TAG_Agent_AverageWrapup = "Agent_AverageWrapup";
        private const string TAG_Agent_AverageACDIncoming = "Agent_AverageACDIncoming";
        private const string TAG_Agent_TotalACDIncomingTime = "Agent_TotalACDIncomingTime";
        private const string TAG_Agent_AverageACDOutbound = "Agent_AverageACDOutbound";
        private const string TAG_Agent_TotalACDOutgoingTime = "Agent_TotalACDOutgoingTime";
        /// <summary>
        /// The string reverses the constant's word order: templates must use an element named
        /// agent_averageacdoutboundconnected, and the total uses
        /// agent_totalacdoutgoingconnectedtime.
        /// </summary>
        private const string TAG_Agent_AverageConnectedACDOutbound = "Agent_AverageACDOutboundConnected";
        private const string TAG_Agent_TotalConnectedACDOutgoingTime = "Agent_TotalACDOutgoingConnectedTime";
        

        


        private const string TAG_Agent_DurationLoggedIn = "Agent_DurationLoggedIn";
        private const string TAG_Agent_SignInTimestamp = "Agent_SignInTimestamp";

        private const string TAG_Agent_CurrentCallDuration = "Agent_CurrentCallDuration";

        private const string TAG_Agent_CurrentCallAnswerTimeStamp = "Agent_CurrentCallAnswerTimeStamp";
        private const string TAG_Agent_CurrentCaller = "Agent_CurrentCaller";
        private const string TAG_Agent_CallerCLI = "Agent_CallerCLI";
        private const string TAG_Agent_CallerContactCompany = "Agent_CallerContactAndCompany";
        private const string TAG_Agent_CallerContact = "Agent_CallerContact";
        private const string TAG_Agent_CallerCompany = "Agent_CallerCompany";


        
        // Call List
        private const string TAG_Call_RemoteName = "Call_RemoteName";
        private const string TAG_Call_ACDNumber = "Call_ACDNumber";
        private const string TAG_Call_RemoteCallType = "Call_RemoteCallType";
        private const string TAG_Call_CLINumber = "Call_CLINumber";
        private const string TAG_Call_AgentName = "Call_AgentName";
        private const string TAG_Call_CallState = "Call_CallState";

        private const string TAG_Call_AddedDateTime = "Call_AddedDateTime";
        private const string TAG_Call_ConnectedDateTime = "Call_ConnectedDateTime";
        private const string TAG_Call_RingingDuration = "Call_RingingDuration";
        private const string TAG_Call_ConnectedDuration = "Call_ConnectedDuration";
        private const string TAG_Call_CallerContact = "Call_CallerContact";
        private const string TAG_Call_CallerCompany = "Call_CallerCompany";
        private const string TAG_Call_CallerContactAndCompany = "Call_CallerContactAndCompany";

        // Disposition Code List
        private const string TAG_DispositionCode_Description = "DispositionCode_Description";
        private const string TAG_DispositionCode_Code = "DispositionCode_Code";
        private const string TAG_DispositionCode_Level = "DispositionCode_Level";
        private const string TAG_DispositionCode_ACDInboundCallCount = "DispositionCode_ACDInboundCallCount";
        private const string TAG_DispositionCode_ACDOutboundCallCount = "DispositionCode_ACDOutboundCallCount";
        private const string TAG_DispositionCode_OutboundCallCount = "DispositionCode_OutboundCallCount";
        private const string TAG_DispositionCode_DNIS_Name = "DispositionCode_DNIS_Name";
        /// <summary>
        /// Unlike its neighbours, this string has no underscore after DispositionCode: the nested
        /// DNIS count element is named dispositioncodednis_outboundcallcount.
        /// </summary>
        private const string TAG_DispositionCode_DNIS_OutboundCallCount = "DispositionCodeDNIS_OutboundCallCount";

        // DNIS List
        private const string TAG_DNIS_Name = "DNIS_Name";
        private const string TAG_DNIS_OutboundCallCount = "DNIS_OutboundCallCount";

        // Charts
        private const string TAG_SVGChart = "SVGChart";
        /// <summary>
        /// An element filled with an OxyPlot SVG. The element's position among a group's LineChart
        /// elements forms its cache Id.
        /// </summary>
        private const string TAG_LineChart = "LineChart";
        
        //--------------------------------End -----------------------------

        string _TemplateHTML;
        string _HTMLFile;
        
        /// <summary>
        /// Set only when the constructor's read succeeds. PopulateGroups refuses to render without
        /// it and returns an error page instead, while the static path in Generate does not consult
        /// it.
        /// </summary>
        bool _LoadedTemplate = false;
        bool _IsStatic = false; // Some HTMLs dont need to display the stats but will need template loading

        private bool _ShowDescription;
        /// <summary>
        /// Created means the next LineChart pass starts a background build. The status is
        /// HistoricalLoading from the start of the build and Normal once it ends, failed or not.
        /// The background task writes Normal.
        /// </summary>
        public volatile ChartCacheStatus ChartStatus = ChartCacheStatus.Created;
        /// <summary>
        /// Chart models kept across calls, one per LineChart index and group (Id plus
        /// CallCenterId). Entries are only ever added, so a model keeps its series and points until
        /// PopulateCharts clears them.
        /// </summary>
        private List<CachedChart> lChartCache = new List<CachedChart>();
        /// <summary>
        /// Read from the template on each PopulateGroups pass that finds a config element. A
        /// template without one leaves the value from the previous pass in place, because the field
        /// is never reset.
        /// </summary>
        private bool NBSPEmptyValues = false;
        /// <summary>
        /// UniqueID of the statistics set the chart cache was built for. Starting empty means the
        /// first statistics set with any non-empty ID also counts as new.
        /// </summary>
        private string lastWallboardStatsId = "";

        /// <summary>
        /// A separate named log for per-block template and chart problems, written into the
        /// settings' data directory. Failures at the file level in Generate go through Logger.Log
        /// instead.
        /// </summary>
        private NamedLogger _Logger = new NamedLogger("", "");
        /// <summary>
        /// Resolves the template path and tries one read. A user template name is joined onto a
        /// fixed CustomTemplates folder under the per-user local application data directory using
        /// backslashes, so "Board.html" ends up as ...\CustomTemplates\Board.html. With IsSystem
        /// true, the argument is used as a complete path. IsStatic selects the copy-only mode of
        /// Generate.
        /// </summary>
        public HTMLGeneratorCustomHTML(WallboardHostSettings Settings, string HTMLFile, bool IsSystem = false, bool IsStatic = false)
        {
           
            this._Settings = Settings;
            this._IsStatic = IsStatic;
            if (IsSystem == false)
                this._HTMLFile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GalnotecWallboard\\CustomTemplates\\" + HTMLFile;
            else
                this._HTMLFile = HTMLFile;
            // Load In the Template HTML
            try
            {
                // Any read failure is swallowed and leaves _LoadedTemplate false. The text itself
                // is read again on every PopulateGroups pass, so this read mostly records whether
                // the file could be opened at construction time.
                this._TemplateHTML = File.ReadAllText(_HTMLFile);
                _LoadedTemplate = true;
            }
            catch { }

            // Setup the Named Logger
            _Logger.LogName = "HTMLGenerator";
            // Settings is dereferenced here, so a null Settings makes the constructor throw after
            // the template read.
            _Logger.LoggingDirectory = Settings.DataDirectory;

        }

        /// <summary>
        /// Produces one wallboard.html per call. Directory is concatenated directly with the file
        /// name, so it must end with a path separator: "C:\Board\" gives "C:\Board\wallboard.html".
        /// A failure before File.CreateText, such as a missing static template, is logged and
        /// leaves any existing wallboard.html in place.
        /// </summary>
        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            try
            {
                this._ShowDescription = ShowDescription;
                StringBuilder html = new StringBuilder();
                // Only generate output if responding
                if (_IsStatic == true)
                {
                    // If we are static we should reload the template.
                    this._TemplateHTML = File.ReadAllText(_HTMLFile);
                    this._TemplateHTML = this._TemplateHTML.Replace("localhost", Environment.MachineName); // For static pages localhost cannot be used...
                    this._TemplateHTML = this._TemplateHTML.Replace("127.0.0.1", Environment.MachineName);  // so we use machine name instead
                    html.Append(this._TemplateHTML);
                }
                else
                {
                    // PopulateGroups always returns page text: the rendered page, a template-error
                    // page or a not-connected page. A file is therefore written on every pass that
                    // does not throw.
                    html.Append(PopulateGroups(WallboardStats, ShowDescription, Directory));
                }
                // Build and save the wallboard file 
                try
                {
                    // Remove old wallboards Sporadically broken with new .net version File Locking.
                    if (File.Exists(Directory + "wallboard.html"))
                    {
                        // The previous page is copied to wallboard.html.old, overwriting any older
                        // copy. A failure here is only logged and does not stop the new page from
                        // being written.
                        File.Copy(Directory + "wallboard.html", Directory + "wallboard.html.old",true);
                    }
                }
                catch
                {
                    Logger.Log("HTMLGeneratorCustomHTML Problem removing old wallboard");
                }
                // File.CreateText creates the file or truncates an existing wallboard.html before
                // the new text is written.
                using (StreamWriter outputFile = File.CreateText(Directory + "wallboard.html"))
                {
                    
                    // WriteLine writes the page text followed by a line terminator.
                    outputFile.WriteLine(html);

                }
                html = null;
            }
            catch (Exception exc)
            {
                // Catches failures from the static template read, from PopulateGroups' own
                // template reload and from the file write. Only the message is logged and nothing
                // is rethrown.
                Logger.Log("HTMLGeneratorCustomHTML Exception : " + exc.Message);
            }
        }

        private void ReplaceHTMLData(string tagname, string value, ref HtmlNode node)
        {

        }

        /// <summary>
        /// Replaces every element named TagName (lowercased) below Node with a node parsed from
        /// ReplaceValue, so callcenter_name becomes the group's name. Values are HTML-encoded
        /// first, so "A&amp;B" is inserted as the text A&amp;amp;B rather than as markup.
        /// C_NO_VALUE is the only value inserted without encoding. Node is passed by ref but never
        /// reassigned.
        /// </summary>
        private void ReplaceHTMLTag(string TagName, string ReplaceValue, ref HtmlNode Node)
        {

            // Some calls return null values where this is a Null value the the replace value is null and this method fails
            // Solution here handle the Null check and assigning a default of ""
            if (ReplaceValue == null)
                ReplaceValue = "";
            else if (ReplaceValue != C_NO_VALUE)
                ReplaceValue = System.Net.WebUtility.HtmlEncode(ReplaceValue);

            // Checked after encoding, so null and empty values both become &nbsp; and the entity
            // itself is not encoded again.
            if (NBSPEmptyValues == true)
            {
                if (ReplaceValue == "")
                    ReplaceValue = "&nbsp;";
            }
            // Get the list of Nodes to replace values on
            IEnumerable<HtmlNode> nodes = Node.Descendants().Where(n => n.Name == TagName.ToLower());
            if (nodes != null)
            {
                // Replace in Reverse order as this stops the enumerator becoming unstable as we remove an element
                int count = nodes.Count();
                // Walking from the last match backwards keeps the lower indices valid. With three
                // matches, index 2 is replaced first; the re-run query then yields two matches,
                // and index 1 still refers to the second original element.
                for (int idx = count - 1; idx >= 0; idx--)
                {
                    HtmlNode node = nodes.ElementAtOrDefault(idx);
                    // Insert Node to preserve order of replacement        
                    HtmlNode n = HtmlNode.CreateNode(ReplaceValue);
                    // The new node takes the old element's place among its parent's children, so
                    // the value appears exactly where the tag was. A tag at the top of a cloned
                    // fragment has the fragment's document node as its parent, so this works there
                    // too.
                    node.ParentNode.ReplaceChild(n, node);
                }
            }
        }

        private void ReplaceTag(string TagName, string ReplaceValue, ref string Source)
        {
            if (NBSPEmptyValues == true)
            {
                if (ReplaceValue == "")
                    ReplaceValue = "&nbsp";
            }
            Source = Source.Replace(string.Format("<{0}></{0}>", TagName.ToLower()), ReplaceValue);
        }

        private void ReplaceData(string TagName, string ReplaceValue, ref string Source)
        {
            Source = Source.Replace(TagName.ToLower(), ReplaceValue);
        }

        /// <summary>
        /// Copies a template block by re-parsing its inner HTML into a new HtmlDocument and
        /// returning that document's root. The block's own wrapper element is dropped: cloning a
        /// callcenter element that holds one p element yields a root holding only that p element.
        /// Each call builds an independent tree, so edits to one clone never reach the template
        /// node or other clones.
        /// </summary>
        private HtmlNode CloneChildrenOnlyFromNode(HtmlNode SourceNode)
        {
            // Ok This is a hack but it works ....could be better.
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(SourceNode.InnerHtml);
            return doc.DocumentNode;
        }


        /// <summary>
        /// -1 is the no-value marker for integer statistics: 5 gives "5", 0 gives "0", and -1 gives
        /// C_NO_VALUE. Any other negative number prints as a number.
        /// </summary>
        protected static String CheckValue(int value)
        {
            if (value != -1)
                return value.ToString();
            else
                return C_NO_VALUE;
        }
        /// <summary>
        /// Applies the same -1 rule to decimals. Other values are rounded to a whole number using
        /// Math.Round's default midpoint rule, which rounds to even: 72.5 gives "72", 73.5 gives
        /// "74", and 72.6 gives "73".
        /// </summary>
        protected static String CheckValueRoundDecimal(decimal value)
        {
            if (value != -1m)
                return Math.Round(value).ToString();
            else
                return C_NO_VALUE;
        }

        /// <summary>
        /// Formats milliseconds as mm:ss below one hour and hh:mm:ss from one hour on: 75000 gives
        /// "01:15" and 3725000 gives "01:02:05". BlankIfZero is checked before the -1 test, so 0
        /// becomes empty text only when the caller asks for it. Without the flag, 0 prints as
        /// "00:00".
        /// </summary>
        protected static String FormatTime(int value, bool BlankIfZero = false)
        {
            if (BlankIfZero == true)
            {
                if (value == 0)
                    return "";
            }

            if (value != -1)
            {

                // Convert value to hh:mm:sec
                System.TimeSpan timeSpan = System.TimeSpan.FromMilliseconds(value);
                if (timeSpan.Hours == 0)
                    return String.Format("{0:mm\\:ss}", timeSpan);
                else
                    return String.Format("{0:hh\\:mm\\:ss}", timeSpan);
            }
            else
                return C_NO_VALUE;
        }


        /// <summary>
        /// Returns a group statistic as plain text for comparisons and gauges rather than for
        /// display. Times stay raw numbers through CheckValue, and percentages are rounded with no
        /// "%" sign, so Convert.ToDecimal and Convert.ToInt32 in the callers can parse them. The
        /// name and most-active-agent tags return text that does not parse as a number. An unknown
        /// tag throws, and the caller's catch then abandons its remaining nodes for that group.
        /// </summary>
        public static string GetCallCentreVariableRaw(string TagName, Group _Group)
        {
            string ReplaceValue = "";
            switch (TagName)
            {
                case TAG_CallCenter_Name:
                    ReplaceValue = _Group.Name;
                    break;

                case TAG_CallCenter_CallsInQueue:
                    ReplaceValue = CheckValue(_Group.CallsInQueue);
                    break;
                case TAG_CallCenter_AverageWait:
                    ReplaceValue = CheckValue(_Group.AverageWait);
                    break;
                case TAG_CallCenter_LongestWaitTime:
                    ReplaceValue = CheckValue(_Group.LongestWaitTime_Calc);
                    break;
                case TAG_CallCenter_LongestWaitTimeInQueue:
                    ReplaceValue = CheckValue(_Group.LongestCallWaitInQueue);
                    break;
                case TAG_CallCenter_AverageTalk:
                    ReplaceValue = CheckValue(_Group.AverageTalk_Calc);
                    break;
                case TAG_CallCenter_AverageTalk_XSI:
                    ReplaceValue = CheckValue(_Group.AverageTalk);
                    break;
                case TAG_CallCenter_AbandonedCalls:
                    ReplaceValue = CheckValue(_Group.AbandonedCalls);
                    break;
                case TAG_CallCenter_AverageAbandonedWait:
                    ReplaceValue = CheckValue(_Group.AverageAbandonedWait);
                    break;
                case TAG_CallCenter_AverageAnsweredWait:
                    ReplaceValue = CheckValue(_Group.AverageAnsweredWait);
                    break;
                case TAG_CallCenter_AnsweredCalls:
                    ReplaceValue = CheckValue(_Group.AnsweredCalls);
                    break;
                case TAG_CallCenter_TotalCalls:
                    ReplaceValue = CheckValue(_Group.TotalCalls);
                    break;
                case TAG_CallCenter_CallsAnsweredWithinXSecPercentage:
                    ReplaceValue = CheckValueRoundDecimal(_Group.CallsAnsweredWithinXSecPercentage);
                    break;
                case TAG_CallCenter_AgentsAvailableCount:
                    ReplaceValue = CheckValue(_Group.AgentsAvailable.Count);
                    break;
                case TAG_CallCenter_AgentsBusyCount:
                    ReplaceValue = CheckValue(_Group.AgentsOnCall.Count);
                    break;
                case TAG_CallCenter_AgentsAvailablePercent:
                    ReplaceValue = CheckValue(_Group.AgentsAvailablePercent);
                    break;
                case TAG_CallCenter_AgentsWrapupCount:
                    ReplaceValue = CheckValue(_Group.AgentsWrapUp.Count);
                    break;
                case TAG_CallCenter_AgentsUnavailableCount:
                    ReplaceValue = CheckValue(_Group.AgentsUnavailable.Count);
                    break;

                case TAG_CallCenter_AgentsSignedOutCount:
                    ReplaceValue = CheckValue(_Group.AgentsSignedout.Count);
                    break;
                case TAG_CallCenter_AgentsSignedInCount:
                    ReplaceValue = CheckValue(_Group.AgentsSignedIn.Count);
                    break;
                case TAG_CallCenter_AgentsWrapupAndUnavailableCount:
                    // These combined counts add list sizes before CheckValue, so each one is a
                    // plain sum, for example 2 in wrap-up and 3 unavailable give "5".
                    ReplaceValue = CheckValue(_Group.AgentsWrapUp.Count + _Group.AgentsUnavailable.Count);
                    break;
                case TAG_CallCenter_AgentsWrapupAndUnavailableAndSignedOutCount:
                    ReplaceValue = CheckValue(_Group.AgentsWrapUp.Count + _Group.AgentsUnavailable.Count + _Group.AgentsSignedout.Count);
                    break;
                case TAG_CallCenter_MostActiveAgent:
                    ReplaceValue = _Group.MostActiveAgent_AllCalls;
                    break;
                case TAG_CallCenter_OverflowedCalls:
                    ReplaceValue = CheckValue(_Group.OverflowedCalls);
                    break;
                case TAG_CallCenter_TotalOverflowedWait:
                    ReplaceValue = CheckValue(_Group.TotalOverflowedWait);
                    break;
                case TAG_CallCenter_AverageOverflowedWait:
                    ReplaceValue = CheckValue(_Group.AverageOverflowedWait);
                    break;
                case TAG_CallCenter_AbandonedCallsPercent:
                    ReplaceValue = CheckValueRoundDecimal(_Group.AbandonedCallsPercent);
                    break;
                case TAG_CallCenter_ServiceLevel:
                    ReplaceValue = CheckValueRoundDecimal(_Group.ServiceLevel);
                    break;
                case TAG_CallCenter_BouncedCalls:
                    ReplaceValue = CheckValue(_Group.BouncedCalls);
                    break;
                default:
                    // A template naming a variable not listed above ends here. The exception text,
                    // including the tag name, reaches the _Logger entry of the block that asked
                    // for it.
                    throw new Exception("Unknown Call Center Tag Name " + TagName);
            }
            return ReplaceValue;
        }

        /// <summary>
        /// The agent counterpart of GetCallCentreVariableRaw, used by the agent colour rules.
        /// Counts and the Average...ACD values come back as raw numbers through CheckValue.
        /// AverageWrapup, CurrentCallDuration and the Total...Time tags come back already formatted
        /// as mm:ss text, and Status, names and caller fields are plain text. The agent list
        /// display formats the averages with FormatTime instead, so for those tags the displayed
        /// and compared values differ.
        /// </summary>
        public static string GetAgentVariable(string TagName, Agent _Agent)
        {
            string ReplaceValue = "";
            switch (TagName)
            {
                case TAG_Agent_Name:
                    ReplaceValue = _Agent.Name;
                    break;
                case TAG_Agent_Status:
                    ReplaceValue = GetStateString(_Agent.State);
                    break;
                case TAG_Agent_ACDCalls:
                    ReplaceValue = CheckValue(_Agent.AcdCalls);
                    break;
                case TAG_Agent_IncomingTotal:
                    ReplaceValue = CheckValue(_Agent.IncomingTotal);
                    break;
                case TAG_Agent_IncomingGroup:
                    ReplaceValue = CheckValue(_Agent.IncomingGroup);
                    break;
                case TAG_Agent_IncomingExternal:
                    ReplaceValue = CheckValue(_Agent.IncomingExternal);
                    break;
                case TAG_Agent_OutgoingTotal:
                    ReplaceValue = CheckValue(_Agent.OutgoingTotal);
                    break;
                case TAG_Agent_OutgoingGroup:
                    ReplaceValue = CheckValue(_Agent.OutgoingGroup);
                    break;
                case TAG_Agent_OutgoingExternal:
                    ReplaceValue = CheckValue(_Agent.OutgoingExternal);
                    break;
                case TAG_Agent_AverageWrapup:
                    ReplaceValue = FormatTime(_Agent.AverageWrapUp);
                    break;
                case TAG_Agent_AverageACDIncoming:
                    ReplaceValue = CheckValue(_Agent.AverageACDIncoming_Calc);
                    break;
                case TAG_Agent_TotalACDIncomingTime:
                    ReplaceValue = FormatTime(_Agent.TotalACDIncomingTime_Calc);
                    break;
                case TAG_Agent_AverageACDOutbound:
                    ReplaceValue = CheckValue(_Agent.AverageACDOutbound_Calc);
                    break;
                case TAG_Agent_TotalACDOutgoingTime:
                    ReplaceValue = FormatTime(_Agent.TotalACDOutgoingTime_Calc);
                    break;
                case TAG_Agent_AverageConnectedACDOutbound:
                    ReplaceValue = CheckValue(_Agent.AverageConnectedACDOutgoingTime_Calc);
                    break;
                case TAG_Agent_TotalConnectedACDOutgoingTime:
                    ReplaceValue = FormatTime(_Agent.TotalConnectedACDOutgoingTime_Calc);
                    break;


                case TAG_Agent_DurationLoggedIn:
                    ReplaceValue = _Agent.DurationLoggedin;
                    break;
                case TAG_Agent_SignInTimestamp:
                    // A zero timestamp is converted here like any other value, whereas the agent
                    // list display prints a blank for 0.
                    ReplaceValue = UnixTimeStampToDateTime(_Agent.SignInTimestamp).ToString();
                    break;
                case TAG_Agent_CurrentCallDuration:
                    ReplaceValue = FormatTime(_Agent.CurrentCallTimeMilliseconds);
                    break;
                case TAG_Agent_CurrentCallAnswerTimeStamp:
                    ReplaceValue = UnixTimeStampToDateTime(_Agent.CurrentCallAnswerTimeStamp).ToString();
                    break;
                case TAG_Agent_CurrentCaller:
                    ReplaceValue = _Agent.CurrentCaller;
                    break;
                case TAG_Agent_CallerCLI:
                    ReplaceValue = _Agent.CLI;
                    break;
                case TAG_Agent_CallerContactCompany:
                    ReplaceValue = _Agent.ContactAndCompany;
                    break;
                case TAG_Agent_CallerContact:
                    ReplaceValue = _Agent.ContactName;
                    break;
                case TAG_Agent_CallerCompany:
                    ReplaceValue = _Agent.CompanyName;
                    break;

                default:
                    // An unknown agent tag throws; the agent colour block catches it and stops
                    // processing rules for that agent.
                    throw new Exception("Unknown Agent Tag Name " + TagName);

            }
            return ReplaceValue;
        }

        /// <summary>
        /// Only the ringing and connected durations can drive call colour rules. Both are returned
        /// as the Call's own strings, so a comparison works only when those strings parse as
        /// decimals. Any other variable name throws.
        /// </summary>
        private string GetCallVariable(string TagName, Call _Call)
        {
            string ReplaceValue = "";
            switch (TagName)
            {
                case TAG_Call_RingingDuration:
                    ReplaceValue = _Call.RingDuration;
                    break;
                case TAG_Call_ConnectedDuration:
                    ReplaceValue = _Call.TotalDuration;
                    break;
                default:
                    throw new Exception("Unknown  Call Tag Name " + TagName);

            }
            return ReplaceValue;
        }

        /// <summary>
        /// Lets a data-cc-set-compare attribute name a host setting instead of a number.
        /// "HighWaitTime" becomes the current HighWaitTime setting as text, while any other text,
        /// such as "30", is returned unchanged for Convert.ToDecimal to parse. Matching is
        /// case-sensitive. Only the call-center colour rules call this; agent and call rules use
        /// the attribute text as written.
        /// </summary>
        private string CheckHostConfigThresholdValue(string Compare)
        {
            string Output = Compare;
            switch (Compare)

            {
                case "LowWaitTime":
                    Output = _Settings.LowWaitTime.ToString();
                    break;
                case "HighWaitTime":
                    Output = _Settings.HighWaitTime.ToString();
                    break;
                case "LowCallCount":
                    Output = _Settings.LowCallCount.ToString();
                    break;
                case "HighCallCount":
                    Output = _Settings.HighCallCount.ToString();
                    break;
                case "LowSLA":
                    Output = _Settings.LowSLA.ToString();
                    break;
                case "HighSLA":
                    Output = _Settings.HighSLA.ToString();
                    break;
                case "CallAnswerTime":
                    Output = _Settings.CallAnswerTime.ToString();
                    break;

            }
            return Output;
        }

        /// <summary>
        /// The same pass-through mapping for colour keywords: "LowColour" becomes the configured
        /// colour string, and anything else, such as a literal colour or a CSS class name, is
        /// returned unchanged. The colour rules then treat a result starting with "#" as an inline
        /// style colour and anything else as a class.
        /// </summary>
        private string CheckHostConfigColourValue(string Compare)
        {
            string Output = Compare;
            switch (Compare)

            {
                case "LowColour":
                    Output = _Settings.LowColour;
                    break;
                case "MedColour":
                    Output = _Settings.MedColour;
                    break;
                case "HighColour":
                    Output = _Settings.HighColour;
                    break;
                case "LowSLAColour":
                    Output = _Settings.LowSLAColour;
                    break;
                case "MedSLAColour":
                    Output = _Settings.MedSLAColour;
                    break;
                case "HighSLAColour":
                    Output = _Settings.HighSLAColour;
                    break;

            }
            return Output;
        }

        /// <summary>
        /// Builds the page text from the template and statistics. Every list's item block is
        /// detached from the document before the CallCenter block is cloned, so each group clone
        /// carries empty list containers that are then refilled per record. Template structure
        /// errors return a WallboardTemplateError page at the first failed check. Exceptions inside
        /// the main body are reported together with ParseTrackingTag, the last stage that started.
        /// </summary>
        private string PopulateGroups(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            string Output;

            // The Template must be loaded up during class constructor, if it was not just tell HTML
            if (_LoadedTemplate == false)
                Output = WallboardTemplateError("Cannot find template :" + _HTMLFile);
            else
            {
                // As HTML templates may be edited while active. we reload the file each time
                this._TemplateHTML = File.ReadAllText(_HTMLFile);
                // Only generate output if responding
                if (CheckWallboardStatus(WallboardStats) == true)
                {
                    // Reset the Chart Cache and build it on a background thread
                    if (WallboardStats.UniqueID != lastWallboardStatsId)
                    {
                        // Time to build a new set of charts from scratch.
                        ChartStatus = ChartCacheStatus.Created;
                        // Storing the ID makes the reset happen once per new statistics set rather
                        // than on every pass.
                        lastWallboardStatsId = WallboardStats.UniqueID;
                    }


                    // Names the stage in progress. Each stage overwrites it, so the error page and
                    // the log name the last stage that began before an exception.
                    string ParseTrackingTag = "";
                    // Attempts to make the parsing of the template more robust
                    try
                    {
                        ParseTrackingTag = "Loading HTML Document";

                        // Create the HTML parser and load the html to parse
                        // Load the html and create the tree Load HTML
                        string html = _TemplateHTML;
                        HtmlDocument doc = new HtmlDocument();
                        // HtmlAgilityPack accepts malformed markup without throwing, so template
                        // mistakes surface later as missing or duplicated elements rather than as
                        // a parse failure here.
                        doc.LoadHtml(html);

                        ParseTrackingTag = "Read Config Nodes";
                        //-----------------------------------------------
                        // Read Config Nodes From Template and see if we should preserve our values

                        IEnumerable<HtmlNode> ConfigNodes = doc.DocumentNode.Descendants(TAG_ConfigList);
                        // NBSPEmptyValues is honoured only when the template also contains a
                        // config element. Its value attribute must exist, or the exception
                        // produces the error page. Only the text "true", in any letter case, turns
                        // the option on.
                        if (ConfigNodes.Count() > 0)
                        {
                            IEnumerable<HtmlNode> NBSPNode = doc.DocumentNode.Descendants("NBSPEmptyValues");
                            if (NBSPNode != null && NBSPNode.Any())
                                NBSPEmptyValues = NBSPNode.First().Attributes["value"].Value.ToLower() == "true";
                        }

                        ParseTrackingTag = "Checking if AgentList Nodes exist";
                        //-----------------------------------------------
                        // Read AgentList Nodes From Template
                        bool IsAgentListPresent = true;
                        // SelectNodes returns null rather than an empty collection when nothing
                        // matches, which is why every check below tests for null first.
                        HtmlNodeCollection AgentListNodes = doc.DocumentNode.SelectNodes("//" + TAG_AgentList.ToLower());
                        HtmlNodeCollection AgentNodes = doc.DocumentNode.SelectNodes("//" + TAG_Agent.ToLower());
                        // A list is optional. If the list element is absent, its item elements are
                        // left in the template untouched and no records are rendered for it.
                        if ((AgentListNodes == null) || (AgentListNodes.Count() == 0))
                            IsAgentListPresent = false;

                        //-----------------------------------------------
                        // Read DispCodeList Nodes From Template
                        bool IsDispCodeListPresent = true;
                        HtmlNodeCollection DispCodeListNodes = doc.DocumentNode.SelectNodes("//" + TAG_DispCodeList.ToLower());
                        HtmlNodeCollection DispCodeNodes = doc.DocumentNode.SelectNodes("//" + TAG_DispCode.ToLower());
                        if ((DispCodeListNodes == null) || (DispCodeListNodes.Count() == 0))
                            IsDispCodeListPresent = false;

                        //-----------------------------------------------
                        // Read DispCodeList Dnis Nodes From Template
                        bool IsDispCodeListDnisListPresent = true;
                        // The nested DNIS pair is searched across the whole template, so it is
                        // validated even though it is filled only inside disposition-code items.
                        HtmlNodeCollection DispCodeListDnisListNodes = doc.DocumentNode.SelectNodes("//" + TAG_DispCodeList_DnisList.ToLower());
                        HtmlNodeCollection DispCodeListDnisNodes = doc.DocumentNode.SelectNodes("//" + TAG_DispCodeList_Dnis.ToLower());
                        if ((DispCodeListDnisListNodes == null) || (DispCodeListDnisListNodes.Count() == 0))
                            IsDispCodeListDnisListPresent = false;

                        //-----------------------------------------------
                        // Dnis Nodes From Template
                        bool IsDnisListPresent = true;
                        HtmlNodeCollection DnisListNodes = doc.DocumentNode.SelectNodes("//" + TAG_DnisList.ToLower());
                        HtmlNodeCollection DnisNodes = doc.DocumentNode.SelectNodes("//" + TAG_Dnis.ToLower());
                        if ((DnisListNodes == null) || (DnisListNodes.Count() == 0))
                            IsDnisListPresent = false;

                        // Store the original unaltered nodes to use as a template later when we loop through the agents
                        HtmlNode AgentNode = null;
                        // A list that is present must have exactly one list element and exactly
                        // one item element anywhere in the template. Zero or several items stop
                        // rendering with an error page naming the tag.
                        if (IsAgentListPresent == true)
                        {
                            ParseTrackingTag = "Parsing AgentList Nodes";
                            if (AgentListNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_AgentList + "&gt; tag defined");
                                return Output;
                            }

                            if ((AgentNodes == null) || (AgentNodes.Count() == 0))
                            {
                                Output = WallboardTemplateError("No &lt;" + TAG_Agent + "&gt; tag defined");
                                return Output;
                            }
                            if (AgentNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_Agent + "&gt; tag defined");
                                return Output;
                            }
                            HtmlNode AgentListNode = AgentListNodes[0];
                            // AgentNode keeps its children after Remove, so it stays usable as the
                            // per-agent template for every group.
                            AgentNode = AgentNodes[0];
                            // Now Remove the Agent Node otherwise this is how the original Template will end up
                            AgentNode.Remove();
                        }

                        // Store the original unaltered nodes to use as a template later when we loop through the agents
                        HtmlNode DispCodeNode = null;
                        // The same one-list, one-item rule as the agent list applies here.
                        if (IsDispCodeListPresent == true)
                        {
                            ParseTrackingTag = "Parsing DispCodesList Nodes";
                            if (DispCodeListNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_DispCodeList + "&gt; tag defined");
                                return Output;
                            }

                            if ((DispCodeNodes == null) || (DispCodeNodes.Count() == 0))
                            {
                                Output = WallboardTemplateError("No &lt;" + TAG_DispCode + "&gt; tag defined");
                                return Output;
                            }
                            if (DispCodeNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_DispCode + "&gt; tag defined");
                                return Output;
                            }
                            HtmlNode DispCodeListNode = DispCodeListNodes[0];
                            DispCodeNode = DispCodeNodes[0];
                            // Now Remove the Disp Node otherwise this is how the original Template will end up
                            DispCodeNode.Remove();
                        }

                        // Store the original unaltered nodes to use as a template later when we loop through the agents
                        HtmlNode DispCodeDnisNode = null;
                        // When the DNIS item sits inside the disposition-code item, removing it
                        // here still strips it from the already detached DispCodeNode, so each
                        // disposition-code clone starts with an empty nested DNIS list.
                        if (IsDispCodeListDnisListPresent == true)
                        {
                            ParseTrackingTag = "Parsing DispCodesList DnisList Nodes";
                            if (DispCodeListDnisListNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_DispCodeList_DnisList + "&gt; tag defined");
                                return Output;
                            }

                            if ((DispCodeListDnisNodes == null) || (DispCodeListDnisNodes.Count() == 0))
                            {
                                Output = WallboardTemplateError("No &lt;" + TAG_DispCodeList_Dnis + "&gt; tag defined");
                                return Output;
                            }
                            if (DispCodeListDnisNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_DispCodeList_Dnis + "&gt; tag defined");
                                return Output;
                            }
                            HtmlNode DispCodeListDnisListNode = DispCodeListDnisListNodes[0];
                            DispCodeDnisNode = DispCodeListDnisNodes[0];
                            // Now Remove the Disp Node otherwise this is how the original Template will end up
                            DispCodeDnisNode.Remove();
                        }

                        // Store the original unaltered nodes to use as a template later when we loop through the agents
                        HtmlNode DnisNode = null;
                        // The group-level DNIS list follows the same one-list, one-item rule.
                        if (IsDnisListPresent == true)
                        {
                            ParseTrackingTag = "Parsing DnisList Nodes";
                            if (DnisListNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_DnisList + "&gt; tag defined");
                                return Output;
                            }

                            if ((DnisNodes == null) || (DnisNodes.Count() == 0))
                            {
                                Output = WallboardTemplateError("No &lt;" + TAG_Dnis + "&gt; tag defined");
                                return Output;
                            }
                            if (DnisNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_Dnis + "&gt; tag defined");
                                return Output;
                            }
                            HtmlNode DnisListNode = DnisListNodes[0];
                            DnisNode = DnisNodes[0];
                            // Now Remove the Disp Node otherwise this is how the original Template will end up
                            DnisNode.Remove();
                        }


                        ParseTrackingTag = "Checking if CallList Nodes exist";
                        //-----------------------------------------------
                        // Read CallList Nodes From Template
                        bool IsCallListPresent = true;
                        HtmlNode CallNode = null;
                        HtmlNodeCollection CallListNodes = doc.DocumentNode.SelectNodes("//" + TAG_CallList.ToLower());
                        HtmlNodeCollection CallNodes = doc.DocumentNode.SelectNodes("//" + TAG_Call.ToLower());
                        if ((CallListNodes == null) || (CallListNodes.Count() == 0))
                            IsCallListPresent = false;
                        // The call list follows the same rule and is handled last among the lists,
                        // after all the optional list templates are detached.
                        if (IsCallListPresent == true)
                        {
                            ParseTrackingTag = "Parsing CallList Nodes";
                            if (CallListNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_CallList + "&gt; tag defined");
                                return Output;
                            }

                            if ((CallNodes == null) || (CallNodes.Count() == 0))
                            {
                                Output = WallboardTemplateError("No &lt;" + TAG_Call + "&gt; tag defined");
                                return Output;
                            }
                            if (CallNodes.Count() > 1)
                            {
                                Output = WallboardTemplateError("More than one &lt;" + TAG_Call + "&gt; tag defined");
                                return Output;
                            }
                            HtmlNode CallListNode = CallListNodes[0];
                            CallNode = CallNodes[0];
                            // Now Remove the Agent Node otherwise this is how the original Template will end up
                            CallNode.Remove();
                        }

                        // Unlike the lists, the CallCenters and CallCenter pair is mandatory:
                        // there must be exactly one of each.
                        ParseTrackingTag = "Parsing CallCenter Nodes";
                        //--------------------------------------------------
                        // Read the CallCenters Node From Template
                        HtmlNodeCollection CallCentersRootNodes = doc.DocumentNode.SelectNodes("//" + TAG_CallCenters.ToLower());
                        HtmlNodeCollection CallCenterNodes = doc.DocumentNode.SelectNodes("//" + TAG_CallCenter.ToLower());
                        if ((CallCentersRootNodes == null) || (CallCentersRootNodes.Count() == 0))
                        {
                            Output = WallboardTemplateError("No &lt;" + TAG_CallCenters + "&gt; tag defined");
                            return Output;
                        }
                        if (CallCentersRootNodes.Count() > 1)
                        {
                            Output = WallboardTemplateError("More than one &lt;" + TAG_CallCenters + "&gt; tag defined");
                            return Output;
                        }
                        if ((CallCenterNodes == null) || (CallCenterNodes.Count() == 0))
                        {
                            Output = WallboardTemplateError("No &lt;" + TAG_CallCenter + "&gt; tag defined");
                            return Output;
                        }
                        if (CallCenterNodes.Count() > 1)
                        {
                            Output = WallboardTemplateError("More than one &lt;" + TAG_CallCenter + "&gt; tag defined");
                            return Output;
                        }

                        // Create a document fragment to preserve the object we will use as a template.
                        HtmlNode CallCentersRootNode = CallCentersRootNodes[0];

                        HtmlNode CallCenterNode = CallCenterNodes[0];

                        // Get the number of Groups to display METHOD 2
                        int iGroupCountToDisplay = WallboardStats.Groups.Count();
                        // iGroupCountToDisplay starts as the number of groups. iCurrentGroup
                        // counts the groups rendered so far and ends the loop when it reaches the
                        // limit.
                        int iCurrentGroup = 0;

                        // See if CallCenter Control has a maxcount value
                        try
                        {
                            // maxCount can only lower the count. With 10 groups, maxCount="4"
                            // shows the first 4 and maxCount="20" stays at 10. A value that fails
                            // Convert.ToInt16, such as "abc" or anything above 32767, is ignored
                            // and all groups are shown. The final count also drives every size
                            // calculation below.
                            if (CallCentersRootNode.Attributes["maxCount"] != null)
                            {
                                iGroupCountToDisplay = Convert.ToInt16(CallCentersRootNode.Attributes["maxCount"].Value);
                                if (iGroupCountToDisplay > WallboardStats.Groups.Count())
                                    iGroupCountToDisplay = WallboardStats.Groups.Count();
                            }
                        }
                        catch { }


                        // Now Remove the CallCenter Node otherwise this is how the original Template will end up.
                        CallCenterNode.Remove();

                        // Groups are taken in the statistics' own order, so a maxCount limit keeps
                        // the first ones.
                        foreach (Group _Group in WallboardStats.Groups)
                        {
                            if (iCurrentGroup >= iGroupCountToDisplay)
                            {
                                break;
                            }
                            iCurrentGroup++;

                            // Now rebuild the the new structure using the fragment we created earlier
                            HtmlNode GroupNode = CloneChildrenOnlyFromNode(CallCenterNode);

                            // Check if this is a CallCenterListCCWidthsClass control, if so, apply the widths now.. before the rest of the code runs.
                            try
                            {
                                // The width, height and font rules only set attributes. They run
                                // before the clone is appended and before any statistic is filled
                                // in. An exception is logged, and the remaining nodes of that rule
                                // kind are skipped for this group.
                                HtmlNodeCollection objHNC_DataCCSetWidthNodes = GroupNode.SelectNodes("//*[@data-cc-set-width]");
                                if (objHNC_DataCCSetWidthNodes != null)
                                {
                                    // This element has data-cc-set-width set on it, time to parse and fill in..
                                    foreach (HtmlNode objHN_WithAttr in objHNC_DataCCSetWidthNodes)
                                    {
                                        string sWidthRepValue = objHN_WithAttr.Attributes["data-cc-set-width"].Value.ToString();

                                        switch (sWidthRepValue)
                                        {
                                            case "grp_width_percent":
                                                // Integer division happens before rounding, so the
                                                // value is already whole: 4 groups give "25%" and 3
                                                // give "33%". The plus-one variant with 3 groups
                                                // computes 100/4 and gives "25%".
                                                double dPercentWidthValue = (100 / iGroupCountToDisplay);
                                                objHN_WithAttr.SetAttributeValue("width", Math.Round(dPercentWidthValue).ToString() + "%");
                                                break;
                                            case "grpplus1_width_percent":
                                                double dPercentWidthPlusOneValue = (100 / (iGroupCountToDisplay + 1));
                                                objHN_WithAttr.SetAttributeValue("width", Math.Round(dPercentWidthPlusOneValue).ToString() + "%");
                                                break;
                                        }
                                    }
                                }
                            }
                            catch (Exception x)
                            {
                                _Logger.Log("CCWidthsListClass - Exception " + x.Message);
                            }

                            // Check if this is a CallCenterListCCHeightsClass control, if so, apply the heights now.. before the rest of the code runs.
                            try
                            {
                                HtmlNodeCollection objHNC_DataCCSetHeightNodes = GroupNode.SelectNodes("//*[@data-cc-set-height]");
                                if (objHNC_DataCCSetHeightNodes != null)
                                {
                                    // This element has data-cc-set-height set on it, time to parse and fill in..
                                    foreach (HtmlNode objHN_WithAttr in objHNC_DataCCSetHeightNodes)
                                    {
                                        string sHeightRepValue = objHN_WithAttr.Attributes["data-cc-set-height"].Value.ToString();

                                        switch (sHeightRepValue)
                                        {
                                            case "grp_height_percent":
                                                // Heights use the same integer arithmetic as widths,
                                                // for example 3 groups give "33%" and the plus-one
                                                // variant gives "25%".
                                                double dPercentHeightValue = (100 / iGroupCountToDisplay);
                                                objHN_WithAttr.SetAttributeValue("height", Math.Round(dPercentHeightValue).ToString() + "%");
                                                break;
                                            case "grpplus1_height_percent":
                                                double dPercentHeightPlusOneValue = (100 / (iGroupCountToDisplay + 1));
                                                objHN_WithAttr.SetAttributeValue("height", Math.Round(dPercentHeightPlusOneValue).ToString() + "%");
                                                break;
                                        }
                                    }
                                }
                            }
                            catch (Exception x)
                            {
                                _Logger.Log("CCHeightListClass - Exception " + x.Message);
                            }

                            // Check if this is a CallCenterListCCFontsClass control, if so, apply the font sizes now.. before the rest of the code runs.
                            try
                            {
                                HtmlNodeCollection objHNC_DataCCSetFontNodes = GroupNode.SelectNodes("//*[@data-cc-set-fontsize]");
                                if (objHNC_DataCCSetFontNodes != null)
                                {
                                    // This element has data-cc-set-fontsize set on it, time to parse and fill in..
                                    foreach (HtmlNode objHN_WithAttr in objHNC_DataCCSetFontNodes)
                                    {
                                        string sFontSizeRepValue = objHN_WithAttr.Attributes["data-cc-set-fontsize"].Value.ToString();
                                        switch (sFontSizeRepValue)
                                        {
                                            // Up to two groups, the size is 7em. Above two, 13 is
                                            // divided by the group count in integers: 3 groups
                                            // give 4em, 4 give 3em, 5 or 6 give 2em, and 7 to 13
                                            // give 1em. Fourteen or more would give 0, which is
                                            // lifted to 1em.
                                            case "autolarge":

                                                double dFontInBoxSize = 7;
                                                if (iGroupCountToDisplay > 2) dFontInBoxSize = (13 / iGroupCountToDisplay);
                                                if (dFontInBoxSize == 0) dFontInBoxSize = 1;
                                                objHN_WithAttr.SetAttributeValue("font-size", dFontInBoxSize.ToString() + "em");
                                                break;
                                            case "autosmall":
                                                // The size is 1.5em up to two groups, 1em for three
                                                // or four, and 0.7em above four. The invariant
                                                // culture keeps the decimal point, so the output is
                                                // "1.5em" in every locale.
                                                double dFontSizeRep = 1.5;
                                                if (iGroupCountToDisplay > 2) dFontSizeRep = 1;
                                                if (iGroupCountToDisplay > 4) dFontSizeRep = .7;
                                                objHN_WithAttr.SetAttributeValue("font-size", dFontSizeRep.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em");
                                                break;
                                        }
                                    }
                                }
                            }
                            catch (Exception x)
                            {
                                _Logger.Log("CCAutoFontListClass - Exception " + x.Message);
                            }


                            // AppendChild adds the clone as the last child of the CallCenters
                            // element's parent. Groups therefore follow, in order, everything
                            // already in that parent; the CallCenters element itself is removed at
                            // the end.
                            CallCentersRootNode.ParentNode.AppendChild(GroupNode);

                            ParseTrackingTag = "Replacing CallCenter Statistic Tags";
                            // Now replace the Call Center Tags from each HTML Node
                            //-------------------------------------------------------------------


                            ReplaceHTMLTag(TAG_CallCenter_Name, _Group.Name, ref GroupNode);
                            // These are display values: times pass through FormatTime as mm:ss
                            // text and the three percentage tags get a "%" suffix, even when the
                            // value is C_NO_VALUE. ServiceLevel is rounded but shown with no sign.
                            // The colour rules below compare the raw values from
                            // GetCallCentreVariableRaw instead.
                            ReplaceHTMLTag(TAG_CallCenter_CallsInQueue, CheckValue(_Group.CallsInQueue), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AverageWait, FormatTime(_Group.AverageWait), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_LongestWaitTime, FormatTime(_Group.LongestWaitTime_Calc), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_LongestWaitTimeInQueue, FormatTime(_Group.LongestCallWaitInQueue), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AverageTalk, FormatTime(_Group.AverageTalk_Calc), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AverageTalk_XSI, FormatTime(_Group.AverageTalk), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AbandonedCalls, CheckValue(_Group.AbandonedCalls), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AverageAbandonedWait, FormatTime(_Group.AverageAbandonedWait), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AverageAnsweredWait, FormatTime(_Group.AverageAnsweredWait), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AnsweredCalls, CheckValue(_Group.AnsweredCalls), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_TotalCalls, CheckValue(_Group.TotalCalls), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_CallsAnsweredWithinXSecPercentage, CheckValueRoundDecimal(_Group.CallsAnsweredWithinXSecPercentage) + "%", ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsAvailableCount, CheckValue(_Group.AgentsAvailable.Count), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsBusyCount, CheckValue(_Group.AgentsOnCall.Count), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_MostActiveAgent, _Group.MostActiveAgent_AllCalls, ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_OverflowedCalls, CheckValue(_Group.OverflowedCalls), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_TotalOverflowedWait, FormatTime(_Group.TotalOverflowedWait), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AverageOverflowedWait, FormatTime(_Group.AverageOverflowedWait), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AbandonedCallsPercent, CheckValueRoundDecimal(_Group.AbandonedCallsPercent) + "%", ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsAvailablePercent, CheckValueRoundDecimal( _Group.AgentsAvailablePercent) + "%", ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_ServiceLevel, CheckValueRoundDecimal(_Group.ServiceLevel), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_BouncedCalls, CheckValue(_Group.BouncedCalls), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsWrapupCount, CheckValue(_Group.AgentsWrapUp.Count), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsSignedOutCount, CheckValue(_Group.AgentsSignedout.Count), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsSignedInCount, CheckValue(_Group.AgentsSignedIn.Count), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsUnavailableCount, CheckValue(_Group.AgentsUnavailable.Count), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsWrapupAndUnavailableCount, CheckValue(_Group.AgentsWrapUp.Count + _Group.AgentsUnavailable.Count), ref GroupNode);
                            ReplaceHTMLTag(TAG_CallCenter_AgentsWrapupAndUnavailableAndSignedOutCount, CheckValue(_Group.AgentsWrapUp.Count + _Group.AgentsUnavailable.Count + _Group.AgentsSignedout.Count), ref GroupNode);

                            ReplaceHTMLData(TAG_CallCenter_CallsInQueue, "CallCenter_QueuedCalls=\"" + CheckValue(_Group.CallsInQueue) + "\"", ref GroupNode);

                            ReplaceHTMLTag(TAG_Config_CallAnswerTime, CheckValue(_Settings.CallAnswerTime), ref GroupNode);

                            // Check for custom colour tags
                            try
                            {
                                // Conditional styling: each element carrying data-cc-set-variable
                                // holds one rule evaluated against this group. A missing required
                                // attribute or a value that does not parse throws. The throw is
                                // logged below and leaves the remaining marked elements of this
                                // group unstyled.
                                HtmlNodeCollection objHNC_DataCCSetVarNodes = GroupNode.SelectNodes("//*[@data-cc-set-variable]");
                                if (objHNC_DataCCSetVarNodes != null)
                                {
                                    // This element has data-cc-set-variable set on it, time to parse and fill in..
                                    foreach (HtmlNode objHN_VarWithAttr in objHNC_DataCCSetVarNodes)
                                    {
                                        string scVariableToCompare = objHN_VarWithAttr.Attributes["data-cc-set-variable"].Value.ToString();
                                        string scCompare_Operator = objHN_VarWithAttr.Attributes["data-cc-set-operator"].Value.ToString();
                                        // The "systemcolor" operator skips comparison. The
                                        // variable attribute holds a colour keyword such as
                                        // "HighColour", which is resolved and written as a
                                        // background-color style that replaces any existing style
                                        // attribute.
                                        if (scCompare_Operator == "systemcolor")
                                        {
                                            string systemColor = CheckHostConfigColourValue(scVariableToCompare);
                                            objHN_VarWithAttr.SetAttributeValue("style", "background-color: " + systemColor + ";");
                                        }
                                        else
                                        {
                                            string backGroundWord = "background-color: ";
                                            // data-cc-attribute-to-set changes the CSS property
                                            // written by the graded and "#" colour branches;
                                            // "color" writes "color: value;" instead of a
                                            // background colour. The systemcolor branch above
                                            // always writes background-color.
                                            if (objHN_VarWithAttr.Attributes["data-cc-attribute-to-set"] != null)
                                            {
                                                backGroundWord = objHN_VarWithAttr.Attributes["data-cc-attribute-to-set"].Value.ToString() + ": ";
                                            }
                                            string scCompare_AgainstValue = objHN_VarWithAttr.Attributes["data-cc-set-compare"].Value.ToString();
                                            scCompare_AgainstValue = CheckHostConfigThresholdValue(scCompare_AgainstValue);
                                            string scStatisticValue = GetCallCentreVariableRaw(scVariableToCompare, _Group);
                                            bool boolTestOut;

                                            boolTestOut = false;
                                            bool boolProcessIF_OK = true;
                                            if (boolProcessIF_OK == true)
                                            {
                                                // For example, take variable CallCenter_QueuedCalls
                                                // with operator greaterthan and compare value
                                                // HighCallCount, where that setting is 5. With 7
                                                // calls queued the test is 7 > 5, which is true, so
                                                // data-cc-set-class is applied. An operator not
                                                // listed leaves the test false.
                                                switch (scCompare_Operator)
                                                {
                                                    case "greaterthan":
                                                        boolTestOut = (Convert.ToDecimal(scStatisticValue) > Convert.ToDecimal(scCompare_AgainstValue));
                                                        break;
                                                    case "greaterthanorequal":
                                                        boolTestOut = (Convert.ToDecimal(scStatisticValue) >= Convert.ToDecimal(scCompare_AgainstValue));
                                                        break;
                                                    case "lessthan":
                                                        boolTestOut = (Convert.ToDecimal(scStatisticValue) < Convert.ToDecimal(scCompare_AgainstValue));
                                                        break;
                                                    case "lessthanorequal":
                                                        boolTestOut = (Convert.ToDecimal(scStatisticValue) <= Convert.ToDecimal(scCompare_AgainstValue));
                                                        break;
                                                    case "equal":
                                                        boolTestOut = (Convert.ToDecimal(scStatisticValue) == Convert.ToDecimal(scCompare_AgainstValue));
                                                        break;
                                                    case "notequal":
                                                        boolTestOut = (Convert.ToDecimal(scStatisticValue) != Convert.ToDecimal(scCompare_AgainstValue));
                                                        break;
                                                    // Both values must parse as Int32. GetGradedColour's
                                                    // result is written into the chosen CSS property,
                                                    // and continue skips the class handling below.
                                                    case "gradedcolor":
                                                        string gradedcolor = GetGradedColour(Convert.ToInt32(scStatisticValue), Convert.ToInt32(scCompare_AgainstValue));
                                                        objHN_VarWithAttr.SetAttributeValue("style", backGroundWord + gradedcolor + ";");
                                                        continue; //Continue as we may have more nodes in the future to process.
                                                    // Same as gradedcolor, except that a statistic of
                                                    // exactly 0 leaves the element unchanged.
                                                    case "gradedcolor_ignorezero":
                                                        if (Convert.ToInt32(scStatisticValue) != 0)
                                                        {
                                                            string gradedcolor_ignorezero = GetGradedColour(Convert.ToInt32(scStatisticValue), Convert.ToInt32(scCompare_AgainstValue));
                                                            objHN_VarWithAttr.SetAttributeValue("style", backGroundWord + gradedcolor_ignorezero + ";");
                                                        }
                                                        continue; //Continue as we may have more nodes in the future to process.
                                                }
                                            }

                                            // data-cc-set-class is required on every non-graded
                                            // rule, even one whose test is false, because it is
                                            // read before the result is checked.
                                            string IfTrueColor = objHN_VarWithAttr.Attributes["data-cc-set-class"].Value.ToString();
                                            IfTrueColor = CheckHostConfigColourValue(IfTrueColor);

                                            if (boolTestOut == true)
                                            {
                                                // A resolved value starting with "#" is written as
                                                // an inline style and replaces the whole style
                                                // attribute. Anything else is appended to the
                                                // existing classes after a space.
                                                if (IfTrueColor.StartsWith("#"))
                                                    objHN_VarWithAttr.SetAttributeValue("style", backGroundWord + IfTrueColor + ";");
                                                else
                                                    objHN_VarWithAttr.SetAttributeValue("class", objHN_VarWithAttr.GetAttributeValue("class", "") + " " + IfTrueColor);
                                            }
                                            else
                                            {
                                                // data-cc-not-set-class is optional. Without it, a
                                                // false test leaves the element as it was.
                                                if (objHN_VarWithAttr.Attributes["data-cc-not-set-class"] != null)
                                                {
                                                    string IfFalseColor = objHN_VarWithAttr.Attributes["data-cc-not-set-class"].Value.ToString();
                                                    IfFalseColor = CheckHostConfigColourValue(IfFalseColor);
                                                    if (IfFalseColor.StartsWith("#"))
                                                        objHN_VarWithAttr.SetAttributeValue("style", backGroundWord + IfFalseColor + ";");
                                                    else
                                                        objHN_VarWithAttr.SetAttributeValue("class", objHN_VarWithAttr.GetAttributeValue("class", "") + " " + IfFalseColor);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception x)
                            {
                                _Logger.Log("CCColoursListClass - Exception " + x.Message);
                            }

                            //--------------------------------------
                            // AgentList
                            if (IsAgentListPresent == true)
                            {
                                // First We must Replace the Agent Statistic Tags
                                ParseTrackingTag = "Replacing AgentLists";
                                // This is the group's copy of the agent list element. It serves
                                // only as a position marker: agent items are appended to its
                                // parent, and the marker is removed once every agent has been
                                // added.
                                HtmlNode TemplateAgentListNode = GroupNode.Descendants().Where(n => n.Name == TAG_AgentList.ToLower()).FirstOrDefault();
                                // Aha ha, what about serving multiple instances of data to accomodate 5 agents in groups per call centre
                                // Result wont work with multiple instances, only update
                                // Need to use a static variable for template node unless we only generate upon page reload.
                                // MUST NOT FORGET IF THE SEARCH STRING IS NULL THIS METHOD WILL FAIL AND THROW AN EXCEPTION
                                foreach (Agent _Agent in _Group.Agents)
                                {
                                    // Now rebuild the the new structure using the fragment we created earlier
                                    ParseTrackingTag = "Replacing Agent Statistic Tags";
                                    // Each agent gets a fresh copy of the item template's inner
                                    // HTML, so values filled in for one agent never carry over to
                                    // the next.
                                    HtmlNode ItemNode = CloneChildrenOnlyFromNode(AgentNode);
                                    // Inset the New AgentNode into the Heirarchy
                                    TemplateAgentListNode.ParentNode.AppendChild(ItemNode);

                                    ReplaceHTMLTag(TAG_Agent_Name, _Agent.Name, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_Status, GetStateString(_Agent.State), ref ItemNode);

                                    ReplaceHTMLTag(TAG_Agent_ACDCalls, CheckValue(_Agent.AcdCalls), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_IncomingTotal, CheckValue(_Agent.IncomingTotal), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_IncomingGroup, CheckValue(_Agent.IncomingGroup), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_IncomingExternal, CheckValue(_Agent.IncomingExternal), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_OutgoingTotal, CheckValue(_Agent.OutgoingTotal), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_OutgoingGroup, CheckValue(_Agent.OutgoingGroup), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_OutgoingExternal, CheckValue(_Agent.OutgoingExternal), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_AverageWrapup, FormatTime(_Agent.AverageWrapUp), ref ItemNode);

                                    // The averages are shown as mm:ss text here, while
                                    // GetAgentVariable returns them as raw numbers for
                                    // comparisons.
                                    ReplaceHTMLTag(TAG_Agent_AverageACDIncoming, FormatTime(_Agent.AverageACDIncoming_Calc), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_TotalACDIncomingTime, FormatTime(_Agent.TotalACDIncomingTime_Calc), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_AverageACDOutbound, FormatTime(_Agent.AverageACDOutbound_Calc), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_TotalACDOutgoingTime, FormatTime(_Agent.TotalACDOutgoingTime_Calc), ref ItemNode);

                                    ReplaceHTMLTag(TAG_Agent_AverageConnectedACDOutbound, FormatTime(_Agent.AverageConnectedACDOutgoingTime_Calc), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_TotalConnectedACDOutgoingTime, FormatTime(_Agent.TotalConnectedACDOutgoingTime_Calc), ref ItemNode);

                                    

                                    ReplaceHTMLTag(TAG_Agent_DurationLoggedIn, _Agent.DurationLoggedin, ref ItemNode);

                                    // A zero sign-in or answer timestamp is shown blank instead of
                                    // being converted.
                                    if (_Agent.SignInTimestamp != 0)
                                        ReplaceHTMLTag(TAG_Agent_SignInTimestamp, UnixTimeStampToDateTime(_Agent.SignInTimestamp).ToString(), ref ItemNode);
                                    else
                                        ReplaceHTMLTag(TAG_Agent_SignInTimestamp, "", ref ItemNode);

                                    if (_Agent.CurrentCallAnswerTimeStamp != 0)
                                        ReplaceHTMLTag(TAG_Agent_CurrentCallAnswerTimeStamp, UnixTimeStampToDateTime(_Agent.CurrentCallAnswerTimeStamp).ToString(), ref ItemNode);
                                    else
                                        ReplaceHTMLTag(TAG_Agent_CurrentCallAnswerTimeStamp, "", ref ItemNode);

                                    // BlankIfZero turns a current-call duration of 0 into an empty
                                    // value instead of "00:00".
                                    ReplaceHTMLTag(TAG_Agent_CurrentCallDuration, FormatTime(_Agent.CurrentCallTimeMilliseconds, true), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_CurrentCaller, _Agent.CurrentCaller, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_CallerCLI, _Agent.CLI, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_CallerContactCompany, _Agent.ContactAndCompany, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_CallerContact, _Agent.ContactName, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Agent_CallerCompany, _Agent.CompanyName, ref ItemNode);

                                    // Agents State replacements, needed for Custom HTML via CCStatColoursReplacements List
                                    switch (_Agent.State)
                                    {
                                        case AgentState.OnCall:
                                            ReplaceHTMLData("data-Agent_Status=\"\"", "data-Agent_Status=\"OnCall\"", ref ItemNode);
                                            break;
                                        case AgentState.Available:
                                            ReplaceHTMLData("data-Agent_Status=\"\"", "data-Agent_Status=\"Available\"", ref ItemNode);
                                            break;
                                    }

                                    // Check for custom colour tags
                                    try
                                    {
                                        // Agent rules offer two special state-based variables. Any
                                        // other variable is compared like the group rules but with
                                        // fewer options: there is no systemcolor, graded,
                                        // false-class or "#" style branch, and the compare value
                                        // is used literally without a host-setting lookup.
                                        HtmlNodeCollection objHNC_DataCCSetVarNodes = ItemNode.SelectNodes("//*[@data-cc-set-variable]");
                                        if (objHNC_DataCCSetVarNodes != null)
                                        {
                                            // This element has data-cc-set-variable set on it, time to parse and fill in..
                                            foreach (HtmlNode objHN_VarWithAttr in objHNC_DataCCSetVarNodes)
                                            {
                                                #region Special cases..
                                                string scVariableToCompare = objHN_VarWithAttr.Attributes["data-cc-set-variable"].Value.ToString();

                                                // Agent_Status_Color replaces the element's whole
                                                // class attribute with one fixed class per state.
                                                // States not listed leave the attribute unchanged.
                                                if (scVariableToCompare == "Agent_Status_Color")
                                                {
                                                    switch (_Agent.State)
                                                    {
                                                        case AgentState.Available:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "agent-status-available");
                                                            break;
                                                        case AgentState.OnCall:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "agent-status-on-call");
                                                            break;
                                                        case AgentState.SignIn:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "agent-status-sign-in");
                                                            break;
                                                        case AgentState.SignOut:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "agent-status-sign-out");
                                                            break;
                                                        case AgentState.Unavailable:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "agent-status-unavailable");
                                                            break;
                                                        case AgentState.Unknown:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "agent-status-unknown");
                                                            break;
                                                        case AgentState.WrapUp:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "agent-status-wrapup");
                                                            break;
                                                    }
                                                }
                                                else if (scVariableToCompare == "Agent_Status_Color_System")
                                                {
                                                    string systemColorToUse = "";
                                                    switch (_Agent.State)
                                                    {
                                                        case AgentState.Available:
                                                            systemColorToUse = _Settings.LowColour;
                                                            break;
                                                        case AgentState.OnCall:
                                                            systemColorToUse = _Settings.HighColour;
                                                            break;
                                                        case AgentState.WrapUp:
                                                            systemColorToUse = C_WEB_BLUE;
                                                            break;
                                                    }
                                                    objHN_VarWithAttr.SetAttributeValue("style", "background-color: " + systemColorToUse + ";");
                                                }
                                                else
                                                {
                                                    #endregion
                                                    string scCompare_Operator = objHN_VarWithAttr.Attributes["data-cc-set-operator"].Value.ToString();
                                                    string scCompare_AgainstValue = objHN_VarWithAttr.Attributes["data-cc-set-compare"].Value.ToString();
                                                    // Standard Class Colour Manual Replacement (Default)
                                                    string sc_DataSetClassToApply = objHN_VarWithAttr.Attributes["data-cc-set-class"].Value.ToString();

                                                    // GetAgentVariable throws for unknown names, and its
                                                    // mm:ss values do not parse as decimals. Either
                                                    // failure is logged below and ends rule processing
                                                    // for this agent.
                                                    string scStatisticValue = GetAgentVariable(scVariableToCompare, _Agent).ToString();

                                                    bool boolTestOut;

                                                    boolTestOut = false;
                                                    bool boolProcessIF_OK = true;
                                                    if (boolProcessIF_OK == true)
                                                    {
                                                        switch (scCompare_Operator)
                                                        {
                                                            case "greaterthan":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) > Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "greaterthanorequal":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) >= Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "lessthan":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) < Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "lessthanorequal":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) <= Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "equal":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) == Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "notequal":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) != Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                        }
                                                    }
                                                    if (boolTestOut == true)
                                                    {
                                                        objHN_VarWithAttr.SetAttributeValue("class", objHN_VarWithAttr.GetAttributeValue("class", "") + " " + sc_DataSetClassToApply);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception x)
                                    {
                                        _Logger.Log("CCColoursListClassAgent - Exception " + x.Message);
                                    }

                                }

                                // Removing the marker after the loop leaves only the agent items.
                                // With no agents, the list element simply disappears.
                                TemplateAgentListNode.Remove();
                            }


                            //--------------------------------------
                            // DispCodeList
                            if (IsDispCodeListPresent == true)
                            {
                                // First We must Replace the Agent Statistic Tags
                                ParseTrackingTag = "Replacing DispCodeList";
                                // Disposition codes use the same marker-and-append pattern as
                                // agents, with a nested DNIS list inside each item.
                                HtmlNode TemplateDispCodeListNode = GroupNode.Descendants().Where(n => n.Name == TAG_DispCodeList.ToLower()).FirstOrDefault();
                                // Aha ha, what about serving multiple instances of data to accomodate 5 agents in groups per call centre
                                // Result wont work with multiple instances, only update
                                // Need to use a static variable for template node unless we only generate upon page reload.
                                // MUST NOT FORGET IF THE SEARCH STRING IS NULL THIS METHOD WILL FAIL AND THROW AN EXCEPTION
                                foreach (DispositionCode _Disp in _Group.DispositionCodes)
                                {
                                    // Now rebuild the the new structure using the fragment we created earlier
                                    ParseTrackingTag = "Replacing Disp Code Tags";
                                    HtmlNode ItemNode = CloneChildrenOnlyFromNode(DispCodeNode);
                                    // Inset the New AgentNode into the Heirarchy
                                    TemplateDispCodeListNode.ParentNode.AppendChild(ItemNode);

                                    ReplaceHTMLTag(TAG_DispositionCode_Description, _Disp.Description, ref ItemNode);
                                    ReplaceHTMLTag(TAG_DispositionCode_Code, _Disp.Code, ref ItemNode);
                                    ReplaceHTMLTag(TAG_DispositionCode_Level, _Disp.Level, ref ItemNode);
                                    ReplaceHTMLTag(TAG_DispositionCode_ACDInboundCallCount, CheckValue(_Disp.ACDCalls.Count), ref ItemNode);

                                    // Aggregate the Outbound calls made to the DNIS's
                                    int ACDOutboundCallCount = 0;
                                    // The outbound count sums the calls of every DNIS number under
                                    // the code: two numbers with 3 and 4 calls give 7.
                                    foreach (var itemDNIS in _Disp.DNISNumbers)
                                    {
                                        ACDOutboundCallCount = ACDOutboundCallCount + itemDNIS.OutboundCalls.Count();
                                    }
                                    ReplaceHTMLTag(TAG_DispositionCode_ACDOutboundCallCount, CheckValue(ACDOutboundCallCount), ref ItemNode);


                                    // We have to keep replicating the DNIS Inside the Dispsition Code
                                    if (IsDispCodeListDnisListPresent == true)
                                    {
                                        // The nested marker is looked up inside this
                                        // disposition-code item, so each code's DNIS entries are
                                        // appended within that item's own markup.
                                        HtmlNode TemplateDispCodeListDnisListNode = ItemNode.Descendants().Where(n => n.Name == TAG_DispCodeList_DnisList.ToLower()).FirstOrDefault();

                                        foreach (var _DNIS in _Disp.DNISNumbers)
                                        {
                                            // Now rebuild the the new structure using the fragment we created earlier
                                            HtmlNode DnisItemNode = CloneChildrenOnlyFromNode(DispCodeDnisNode);
                                            ReplaceHTMLTag(TAG_DispositionCode_DNIS_Name, _DNIS.Name, ref DnisItemNode);
                                            ReplaceHTMLTag(TAG_DispositionCode_DNIS_OutboundCallCount, CheckValue(_DNIS.OutboundCalls.Count()), ref DnisItemNode);

                                            TemplateDispCodeListDnisListNode.ParentNode.AppendChild(DnisItemNode);
                                        }
                                    }
                         
                                }

                                TemplateDispCodeListNode.Remove();
                            }


                            //--------------------------------------
                            // DnisList
                            if (IsDnisListPresent == true)
                            {
                                // First We must Replace the Agent Statistic Tags
                                ParseTrackingTag = "Replacing DnisList";
                                // This is the group-level DNIS list, separate from the per-code
                                // nested list. Its marker is null-checked before removal, so a
                                // group with no DNIS numbers still renders when the marker is
                                // absent.
                                HtmlNode TemplateDnisListNode = GroupNode.Descendants().Where(n => n.Name == TAG_DnisList.ToLower()).FirstOrDefault();
                                // Aha ha, what about serving multiple instances of data to accomodate 5 agents in groups per call centre
                                // Result wont work with multiple instances, only update
                                // Need to use a static variable for template node unless we only generate upon page reload.
                                // MUST NOT FORGET IF THE SEARCH STRING IS NULL THIS METHOD WILL FAIL AND THROW AN EXCEPTION
                                foreach (DNISNumberStat _DNIS in _Group.DnisNumbers)
                                {
                                    // Now rebuild the the new structure using the fragment we created earlier
                                    ParseTrackingTag = "Replacing Dnis Tags";
                                    HtmlNode ItemNode = CloneChildrenOnlyFromNode(DnisNode);
                                    // Inset the New AgentNode into the Heirarchy
                                    TemplateDnisListNode.ParentNode.AppendChild(ItemNode);

                                    ReplaceHTMLTag(TAG_DNIS_Name, _DNIS.Name, ref ItemNode);
                                    ReplaceHTMLTag(TAG_DNIS_OutboundCallCount, CheckValue(_DNIS.OutboundCalls), ref ItemNode);


                                }

                                if (TemplateDnisListNode != null)
                                    TemplateDnisListNode.Remove();
                            }


                            //--------------------------------------
                            // CallList
                            if (IsCallListPresent == true)
                            {
                                // First We must Replace the Agent Statistic Tags
                                ParseTrackingTag = "Replacing CallLists";
                                // Calls use the same marker-and-append pattern, one item per call
                                // in the group's Calls collection.
                                HtmlNode TemplateCallListNode = GroupNode.Descendants().Where(n => n.Name == TAG_CallList.ToLower()).FirstOrDefault();
                                // Aha ha, what about serving multiple instances of data to accomodate 5 agents in groups per call centre
                                // Result wont work with multiple instances, only update
                                // Need to use a static variable for template node unless we only generate upon page reload.
                                // MUST NOT FORGET IF THE SEARCH STRING IS NULL THIS METHOD WILL FAIL AND THROW AN EXCEPTION
                                foreach (Call _Call in _Group.Calls)
                                {
                                    // Now rebuild the the new structure using the fragment we created earlier
                                    ParseTrackingTag = "Replacing Call Statistic Tags";
                                    HtmlNode ItemNode = CloneChildrenOnlyFromNode(CallNode);
                                    // Inset the New AgentNode into the Heirarchy
                                    TemplateCallListNode.ParentNode.AppendChild(ItemNode);

                                    ReplaceHTMLTag(TAG_Call_RemoteName, _Call.remoteName, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_ACDNumber, _Call.ACDNumber, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_RemoteCallType, _Call.remoteCallType, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_CLINumber, _Call.CLINumber, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_AgentName, _Call.AgentName, ref ItemNode);
                                    // The state text comes from GetCallStateString, while the
                                    // colour rules below test the CallState enum directly.
                                    ReplaceHTMLTag(TAG_Call_CallState, GetCallStateString(_Call.CallState), ref ItemNode);

                                    ReplaceHTMLTag(TAG_Call_AddedDateTime, FormatLongTime(_Call.dtAdded), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_ConnectedDateTime, FormatLongTime(_Call.dtConnected), ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_RingingDuration, _Call.RingDuration, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_ConnectedDuration, _Call.TotalDuration, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_CallerCompany, _Call.CompanyName, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_CallerContact, _Call.ContactName, ref ItemNode);
                                    ReplaceHTMLTag(TAG_Call_CallerContactAndCompany, _Call.ContactAndCompany, ref ItemNode);

                                    // Call State replacements, needed for Custom HTML via CCStatColoursReplacements List
                                    switch (_Call.CallState)
                                    {
                                        case CallState.Ringing:
                                            ReplaceHTMLData("data-Call_CallState=\"\"", "data-Call_CallState=\"Ringing\"", ref ItemNode);
                                            break;
                                        case CallState.Connected:
                                            ReplaceHTMLData("data-Call_CallState=\"\"", "data-Call_CallState=\"Connected\"", ref ItemNode);
                                            break;
                                    }

                                    // Check for custom colour tags
                                    try
                                    {
                                        HtmlNodeCollection objHNC_DataCCSetVarNodes = ItemNode.SelectNodes("//*[@data-cc-set-variable]");
                                        if (objHNC_DataCCSetVarNodes != null)
                                        {
                                            // This element has data-cc-set-variable set on it, time to parse and fill in..
                                            foreach (HtmlNode objHN_VarWithAttr in objHNC_DataCCSetVarNodes)
                                            {
                                                #region Special cases..
                                                string scVariableToCompare = objHN_VarWithAttr.Attributes["data-cc-set-variable"].Value.ToString();

                                                // Call_Status_Color replaces the whole class
                                                // attribute with one class per call state. Unlisted
                                                // states leave it unchanged.
                                                if (scVariableToCompare == "Call_Status_Color")
                                                {
                                                    switch (_Call.CallState)
                                                    {
                                                        case CallState.Ringing:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "call-status-ringing");
                                                            break;
                                                        case CallState.Connected:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "call-status-connected");
                                                            break;
                                                        case CallState.Unknown:
                                                            objHN_VarWithAttr.SetAttributeValue("class", "call-status-unknown");
                                                            break;
                                                    }
                                                }
                                                else if (scVariableToCompare == "Call_Status_Color_System")
                                                {
                                                    // Ringing uses HighColour, Connected uses LowColour,
                                                    // and Unknown writes an empty background-color.
                                                    string systemColorToUse = "";
                                                    switch (_Call.CallState)
                                                    {
                                                        case CallState.Unknown:
                                                            systemColorToUse = "";
                                                            break;
                                                        case CallState.Ringing:
                                                            systemColorToUse = _Settings.HighColour;
                                                            break;
                                                        case CallState.Connected:
                                                            systemColorToUse = _Settings.LowColour;
                                                            break;
                                                    }
                                                    objHN_VarWithAttr.SetAttributeValue("style", "background-color: " + systemColorToUse + ";");
                                                }
                                                else
                                                {
                                                    #endregion
                                                    // Call rules compare only the two durations
                                                    // GetCallVariable knows, against data-cc-set-compare
                                                    // taken literally, and can only append a class.
                                                    string scCompare_Operator = objHN_VarWithAttr.Attributes["data-cc-set-operator"].Value.ToString();
                                                    string scCompare_AgainstValue = objHN_VarWithAttr.Attributes["data-cc-set-compare"].Value.ToString();

                                                    // Standard Class Colour Manual Replacement
                                                    string sc_DataSetClassToApply = objHN_VarWithAttr.Attributes["data-cc-set-class"].Value.ToString();

                                                    string scStatisticValue = GetCallVariable(scVariableToCompare, _Call).ToString();

                                                    bool boolTestOut;

                                                    boolTestOut = false;
                                                    bool boolProcessIF_OK = true;
                                                    if (boolProcessIF_OK == true)
                                                    {
                                                        switch (scCompare_Operator)
                                                        {
                                                            case "greaterthan":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) > Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "greaterthanorequal":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) >= Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "lessthan":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) < Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "lessthanorequal":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) <= Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "equal":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) == Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                            case "notequal":
                                                                boolTestOut = (Convert.ToDecimal(scStatisticValue) != Convert.ToDecimal(scCompare_AgainstValue));
                                                                break;
                                                        }
                                                    }
                                                    if (boolTestOut == true)
                                                    {
                                                        objHN_VarWithAttr.SetAttributeValue("class", objHN_VarWithAttr.GetAttributeValue("class", "") + " " + sc_DataSetClassToApply);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception x)
                                    {
                                        _Logger.Log("CCColoursListClassAgent - Exception " + x.Message);
                                    }
                                }

                                TemplateCallListNode.Remove();
                            }

                            //--------------------------------------
                            // SVG Guages
                            try
                            {
                                // Every svgchart element in the group is replaced by a rendered
                                // gauge. The attributes variable, GuageWidth, GuageHeight,
                                // BackColor, PercentColor and RingColor are required, spelled as
                                // shown; a missing one stops the remaining gauges of this group.
                                HtmlNodeCollection objHNC_DataCCSVGChart_Nodes = GroupNode.SelectNodes("//" + TAG_SVGChart.ToLower());
                                if (objHNC_DataCCSVGChart_Nodes != null)
                                {
                                    // This template has SVG Charts
                                    foreach (HtmlNode objHN_ChartNode in objHNC_DataCCSVGChart_Nodes)
                                    {
                                        string SVGVariable = objHN_ChartNode.Attributes["variable"].Value.ToString();
                                        string GuageWidth = objHN_ChartNode.Attributes["GuageWidth"].Value.ToString();
                                        string GuageHeight = objHN_ChartNode.Attributes["GuageHeight"].Value.ToString();
                                        bool HidePercent = false;
                                        // GuageType "Circle" or "PercentCircle" selects the style,
                                        // and any other value keeps PercentCircle. HidePercent
                                        // turns on only for the exact text "true".
                                        CircleGuageSVG.SVGGuageType GType = CircleGuageSVG.SVGGuageType.PercentCircle;
                                        if (objHN_ChartNode.Attributes["GuageType"] != null)
                                        {
                                            if (objHN_ChartNode.Attributes["GuageType"].Value.ToString() == "Circle")
                                                GType = CircleGuageSVG.SVGGuageType.Circle;
                                            if (objHN_ChartNode.Attributes["GuageType"].Value.ToString() == "PercentCircle")
                                                GType = CircleGuageSVG.SVGGuageType.PercentCircle;

                                        }

                                        if (objHN_ChartNode.Attributes["HidePercent"] != null)
                                        {
                                            if (objHN_ChartNode.Attributes["HidePercent"].Value.ToString() == "true")
                                                HidePercent = true;
                                        }
                                        int _GuageWidth = 0;
                                        int _GuageHeight = 0;
                                        // A size of "Auto" depends on the group count. It is 300
                                        // up to 2 groups, 300×n/9 for 3 to 5 groups (3 give 100, 5
                                        // give 166), and 300×n/20 above 5 (6 give 90, 10 give
                                        // 150). Any other value must be an integer.
                                        if (GuageWidth != "Auto")
                                            _GuageWidth = Convert.ToInt32(GuageWidth);
                                        else
                                        {
                                            _GuageWidth = 300;
                                            if (iGroupCountToDisplay > 2)
                                                _GuageWidth = (300 * iGroupCountToDisplay) / 9;
                                            if (iGroupCountToDisplay > 5)
                                                _GuageWidth = (300 * iGroupCountToDisplay) / 20;
                                        }

                                        if (GuageHeight != "Auto")
                                            _GuageHeight = Convert.ToInt32(GuageHeight);
                                        else
                                        {
                                            _GuageHeight = 300;
                                            if (iGroupCountToDisplay > 2)
                                                _GuageHeight = (300 * iGroupCountToDisplay) / 9;
                                            if (iGroupCountToDisplay > 5)
                                                _GuageHeight = (300 * iGroupCountToDisplay) / 20;
                                        }

                                        string BackColor = objHN_ChartNode.Attributes["BackColor"].Value.ToString();
                                        string PercentColor = objHN_ChartNode.Attributes["PercentColor"].Value.ToString();
                                        string RingColor = objHN_ChartNode.Attributes["RingColor"].Value.ToString();
                                        string svgData = GetCallCentreVariableRaw(SVGVariable, _Group);

                                        // With LowSLA 60 and HighSLA 80, a value of 60 or less
                                        // takes LowSLAColour, 61 to 79 takes MedSLAColour, and 80
                                        // or more takes HighSLAColour. RingColor below uses the
                                        // same bands.
                                        if (PercentColor == "slacolour")
                                        {
                                            if (Convert.ToInt32(svgData) <= _Settings.LowSLA)
                                                PercentColor = _Settings.LowSLAColour;
                                            if ((Convert.ToInt32(svgData) > _Settings.LowSLA) && (Convert.ToInt32(svgData) < _Settings.HighSLA))
                                                PercentColor = _Settings.MedSLAColour;
                                            if (Convert.ToInt32(svgData) >= _Settings.HighSLA)
                                                PercentColor = _Settings.HighSLAColour;
                                        }
                                        if (RingColor == "slacolour")
                                        {
                                            if (Convert.ToInt32(svgData) <= _Settings.LowSLA)
                                                RingColor = _Settings.LowSLAColour;
                                            if ((Convert.ToInt32(svgData) > _Settings.LowSLA) && (Convert.ToInt32(svgData) < _Settings.HighSLA))
                                                RingColor = _Settings.MedSLAColour;
                                            if (Convert.ToInt32(svgData) >= _Settings.HighSLA)
                                                RingColor = _Settings.HighSLAColour;
                                        }
                                        // This option exists for PercentColor only. Values of 5
                                        // and above, 3 to 4, and 2 or less each map to one fixed
                                        // colour code.
                                        if (PercentColor == "queuecolour")
                                        {
                                            if (Convert.ToInt32(svgData) >= 5)
                                                PercentColor = "#da291c";
                                            if ((Convert.ToInt32(svgData) >= 3) && (Convert.ToInt32(svgData) < 5))
                                                PercentColor = "#ed8b00";
                                            if (Convert.ToInt32(svgData) <= 2)
                                                PercentColor = "#63666a";
                                        }
                                        // The gauge value is the raw statistic parsed as Int32, so
                                        // the variable must yield a whole number. Only the
                                        // element's content is replaced; its attributes stay in
                                        // the output.
                                        string SVGInnerHTML = CircleGuageSVG.RenderGuage(Convert.ToInt32(svgData), _GuageWidth, _GuageHeight, BackColor, PercentColor, RingColor, GType, HidePercent);
                                        objHN_ChartNode.InnerHtml = SVGInnerHTML;
                                    }
                                }
                            }
                            catch (Exception x)
                            {
                                _Logger.Log("SVGCharts - Exception " + x.Message);
                            }


                            try
                            {
                                // While the cache is not ready, every linechart element of this
                                // group shows a loading placeholder. ChartWidth, ChartHeight and
                                // ChartBackgroundColor are required on each.
                                HtmlNodeCollection objHNC_SVGCharts_Nodes = GroupNode.SelectNodes("//" + TAG_LineChart.ToLower());
                                if (objHNC_SVGCharts_Nodes != null)
                                {
                                    if (ChartStatus == ChartCacheStatus.Created || ChartStatus == ChartCacheStatus.HistoricalLoading)
                                    {
                                        foreach (var taghead in objHNC_SVGCharts_Nodes)
                                        {
                                            // This template has Line Charts
                                            var ChartWidth = taghead.Attributes["ChartWidth"].Value.ToString();
                                            var ChartHeight = taghead.Attributes["ChartHeight"].Value.ToString();
                                            var ChartBackgroundColor = taghead.Attributes["ChartBackgroundColor"].Value.ToString();
                                            // An Auto width in the placeholder is 1880 divided by
                                            // the group count in integers, so 4 groups give 470px.
                                            // This matches the width PopulateChartData exports.
                                            if (ChartWidth == "Auto")
                                                ChartWidth = Convert.ToString(1880 / iGroupCountToDisplay);

                                            taghead.InnerHtml = string.Format("<div style=\"width: {0}px; height: {1}px;  display:table-cell; vertical-align:middle; text-align:center; background-color: {2};\" ><img  src='/ajax-loader_greybg.gif'></div>", ChartWidth, ChartHeight, "#E2E2E2");
                                        }
                                    }
                                    // The first pass starts one background build that fills
                                    // lChartCache from a copy of these nodes, so the page written
                                    // this cycle shows the placeholder. The status is set before
                                    // the build starts, so later groups and passes start no second
                                    // one. Once the status is Normal, charts are rendered inline
                                    // from the cache on every pass; lChartCache is locked while a
                                    // build uses it.
                                    if (ChartStatus == ChartCacheStatus.Created)
                                    {
                                        ChartStatus = ChartCacheStatus.HistoricalLoading;
                                        // The build works on a clone of the group, so the
                                        // background task writes chart SVG into a detached copy
                                        // and never touches the document being written. Only
                                        // lChartCache carries its result to later passes.
                                        HtmlNodeCollection objHNC_BuildNodes = CloneChildrenOnlyFromNode(GroupNode).SelectNodes("//" + TAG_LineChart.ToLower());
                                        // Only the group being rendered when the status was
                                        // Created is built in the background. Other groups create
                                        // their cache entries inline, under the lock, on their
                                        // first pass after the status becomes Normal.
                                        Task.Run(async () =>
                                        {
                                            try
                                            {
                                                lock (lChartCache)
                                                    PopulateCharts(objHNC_BuildNodes, _Group, iGroupCountToDisplay);
                                            }
                                            catch (Exception x)
                                            {
                                                _Logger.Log("LineCharts - Exception " + x.Message);
                                            }
                                            ChartStatus = ChartCacheStatus.Normal;
                                        }
                                        );

                                    }
                                    else if (ChartStatus == ChartCacheStatus.Normal)
                                    {
                                        lock (lChartCache)
                                            PopulateCharts(objHNC_SVGCharts_Nodes, _Group, iGroupCountToDisplay);
                                    }
                                }
                            }
                            catch (Exception x)
                            {
                                _Logger.Log("LineCharts - Exception " + x.Message);
                            }


                        } // end Loop through call centers

                        // Removing the CallCenters element drops the emptied template container.
                        // The group clones were appended beside it, so they remain in the output.
                        CallCentersRootNode.Remove();
                        // Read back the result
                        string newHTML = doc.DocumentNode.WriteContentTo();
                        Output = newHTML;
                    }
                    catch (Exception exc)
                    {
                        _Logger.Log(ParseTrackingTag + " - Exception " + exc.Message);
                        // The error page names the stage from ParseTrackingTag, for example
                        // "Parsing CallCenter Nodes Error: " followed by the exception message.
                        Output = WallboardTemplateError(ParseTrackingTag + " Error: " + exc.Message);
                    }


                }
                else
                {
                    // If CheckWallboardStatus reports no usable connection, the page comes from
                    // NotConnected and the template is not parsed.
                    Output = NotConnected(WallboardStats);
                    // Nothing to populate app not connected
                }
            }

            return Output;
        }

        private double f(int i)
        {
            var ret = (59894 - 8128 * i + 262 * i * i - 1.6 * i * i * i);
            return ret;

        }
        /// <summary>
        /// Finds or creates the cached chart for each linechart node of one group, keyed by
        /// "LineChart" plus the node's index and the group's GroupId, so a group's second chart is
        /// "LineChart1". Variable, ObjectType, ChartType, ChartWidth, ChartHeight,
        /// ChartBackgroundColor, ChartForegroundColor and VariableLabel are required attributes.
        /// StartHour, EndHour and Difference are optional. Both callers hold the lChartCache lock
        /// while this runs.
        /// </summary>
        private void PopulateCharts(HtmlNodeCollection chartNodes, Group _Group, int GroupCount)
        {
            int ChartNumber = 0;
            foreach (HtmlNode taghead in chartNodes)
            {
                string ChartId = TAG_LineChart + ChartNumber.ToString();
                CachedChart thisChart = lChartCache.Find(x => x.Id == ChartId && x.CallCenterId == _Group.GroupId);
                bool InvalidateChart = false;

                string _Variable = taghead.Attributes["Variable"].Value.ToString();
                string _ObjectType = taghead.Attributes["ObjectType"].Value.ToString();
                string _ChartType = taghead.Attributes["ChartType"].Value.ToString();
                string _ChartWidth = taghead.Attributes["ChartWidth"].Value.ToString();
                string _ChartHeight = taghead.Attributes["ChartHeight"].Value.ToString();
                string _ChartBackgroundColor = taghead.Attributes["ChartBackgroundColor"].Value.ToString();
                string _ChartForeGroundColour = taghead.Attributes["ChartForegroundColor"].Value.ToString();
                string _VariableLabel = taghead.Attributes["VariableLabel"].Value.ToString();
                string _StartHourText = "";
                if (taghead.Attributes["StartHour"] != null)
                    _StartHourText = taghead.Attributes["StartHour"].Value.ToString();
                string _EndHourText = "";
                if (taghead.Attributes["EndHour"] != null)
                    _EndHourText = taghead.Attributes["EndHour"].Value.ToString();
                bool _Difference = false;
                if (taghead.Attributes["Difference"] != null)
                    _Difference = (taghead.Attributes["Difference"].Value.ToString() == "true");

                // StartHour defaults to 0 and EndHour to -1, meaning no end was given. Non-numeric
                // text throws out to the caller's catch.
                int _StartHour = 0;
                int _EndHour = -1;
                if (_StartHourText != "")
                    _StartHour = Convert.ToInt32(_StartHourText);
                if (_EndHourText != "")
                    _EndHour = Convert.ToInt32(_EndHourText);

                // A new entry gets its model styling, axes, ChartType, ObjectType and Difference
                // once. None of these is updated later for an existing entry, even if the template
                // attributes change.
                if (thisChart == null)
                {
                    thisChart = new CachedChart();
                    lChartCache.Add(thisChart);
                    thisChart.Id = ChartId;
                    thisChart.plotModel = new PlotModel();
                    thisChart.plotModel.LegendSymbolLength = 24;
                    thisChart.plotModel.PlotAreaBorderThickness = new OxyThickness(0);
                    thisChart.plotModel.Background = OxyColor.Parse(_ChartBackgroundColor);
                    thisChart.plotModel.TextColor = OxyColor.Parse(_ChartForeGroundColour);
                    thisChart.plotModel.LegendTextColor = OxyColor.Parse(_ChartForeGroundColour);
                    thisChart.plotModel.PlotMargins = new OxyThickness(55);
                    thisChart.plotModel.LegendPlacement = LegendPlacement.Inside;
                    thisChart.plotModel.LegendItemAlignment = HorizontalAlignment.Left;
                    thisChart.plotModel.LegendMargin = 20;
                    thisChart.plotModel.LegendLineSpacing = 10;
                    thisChart.Difference = _Difference;
                    thisChart.ChartType = _ChartType;
                    thisChart.ObjectType = _ObjectType;

                    // Allow direct setting of the plotmodel attributes
                    SetSpecialChartAttributes(taghead, "plotmodel_", thisChart.plotModel);

                    // Lets process the Charting Axes Once
                    if (_ChartType == "Line")
                    {
                        // Line charts get two linear axes: values from 0 on the left, and hours on
                        // the bottom from StartHour to EndHour (23 when no end is given), one step
                        // per hour. The leftaxis_ and bottomaxis_ attributes then override any of
                        // these defaults, just as plotmodel_ attributes did for the model.
                        LinearAxis leftAxis = new LinearAxis
                        {
                            Position = AxisPosition.Left,
                            Title = _VariableLabel,
                            MajorGridlineStyle = OxyPlot.LineStyle.Dot,
                            TicklineColor = OxyColor.Parse(_ChartForeGroundColour),
                            MajorGridlineColor = OxyColor.Parse(_ChartForeGroundColour),
                            MinorGridlineColor = OxyColor.Parse(_ChartForeGroundColour),
                            TickStyle = TickStyle.None,
                            Minimum = 0,
                            AxisTickToLabelDistance = 25,
                            IntervalLength = 15,
                        };
                        SetSpecialChartAttributes(taghead, "leftaxis_", leftAxis);
                        thisChart.plotModel.Axes.Add(leftAxis);

                        LinearAxis bottomAxis = new LinearAxis
                        {
                            Position = AxisPosition.Bottom,
                            Title = "Hour",
                            TicklineColor = OxyColor.Parse(_ChartForeGroundColour),
                            MajorGridlineColor = OxyColor.Parse(_ChartForeGroundColour),
                            MinorGridlineColor = OxyColor.Parse(_ChartForeGroundColour),
                            TickStyle = TickStyle.None,
                            AxisTickToLabelDistance = 20,
                            Minimum = _StartHour,
                            MajorStep = 1,
                        };
                        if (_EndHour != -1)
                            bottomAxis.Maximum = _EndHour;
                        else
                            bottomAxis.Maximum = 23;
                        SetSpecialChartAttributes(taghead, "bottomaxis_", bottomAxis);
                        thisChart.plotModel.Axes.Add(bottomAxis);
                    }
                    // Bar charts get a value axis and a category axis whose hour labels
                    // PopulateChartData adds. No prefixed overrides are applied to these two axes.
                    if (_ChartType == "Bar")
                    {
                        var valueAxis = new LinearAxis()
                        {
                            Title = _VariableLabel,
                            Position = AxisPosition.Left,
                            MinimumPadding = 0.0,
                            MaximumPadding = 0.06,
                            AbsoluteMinimum = 0,
                        };
                        thisChart.plotModel.Axes.Add(valueAxis);

                        var categoryAxis = new CategoryAxis()
                        {
                            Title = "Hour",
                            Position = AxisPosition.Bottom,

                        };
                        thisChart.plotModel.Axes.Add(categoryAxis);
                    }
                }

                // Changing the plotted variable, the group or the day restarts the chart at
                // StartHour with no series. A change of size or colours only forces a fresh
                // export.
                if (thisChart.Variable != _Variable)
                {
                    InvalidateChart = true;
                    thisChart.NextHourToProcess = _StartHour;
                    thisChart.plotModel.Series.Clear();
                }
                if ((thisChart.ChartHeight != _ChartHeight) || (thisChart.ChartWidth != _ChartWidth) || (thisChart.ChartBackgroundColor != _ChartBackgroundColor) || thisChart.ChartForeGroundColour != _ChartForeGroundColour)
                {
                    InvalidateChart = true;
                }
                // Find already matched on CallCenterId, so only a freshly created entry can differ
                // here.
                if (thisChart.CallCenterId != _Group.GroupId)
                {
                    InvalidateChart = true;
                    thisChart.NextHourToProcess = _StartHour;
                    thisChart.plotModel.Series.Clear();
                }
                // Only the day of the month is compared: a model last plotted on the 3rd is reset
                // on the 4th.
                if (DateTime.Now.Day != thisChart.dtLastPlotTime.Day)
                {
                    InvalidateChart = true;
                    thisChart.NextHourToProcess = _StartHour;
                    thisChart.plotModel.Series.Clear();
                }

                // The entry now records this pass's settings, and the next pass compares against
                // them.
                thisChart.Variable = _Variable;
                thisChart.ChartHeight = _ChartHeight;
                thisChart.ChartWidth = _ChartWidth;
                thisChart.ChartBackgroundColor = _ChartBackgroundColor;
                thisChart.ChartForeGroundColour = _ChartForeGroundColour;
                thisChart.CallCenterId = _Group.GroupId;
                thisChart.VariableLabel = _VariableLabel;

                PopulateChartData(thisChart, taghead, InvalidateChart, _Group, GroupCount);
                ChartNumber++;
            }
        }

        /// <summary>
        /// Appends hourly points from Database for every hour from NextHourToProcess up to now,
        /// then exports the model to SVG and caches it; otherwise it reuses the cached SVG. For
        /// example, NextHourToProcess 9 at 11:20 loads hours 9, 10 and 11 and then sets
        /// NextHourToProcess to 12. Both paths write the cached SVG into aNode. Any exception
        /// outside the per-hour fetch is logged and skips the rest.
        /// </summary>
        private void PopulateChartData(CachedChart aChart, HtmlNode aNode, bool chartInvalidated, Group _Group, int GroupCount)
        {
            try
            {
                // Local clock time is used. Hours run from 0 to 23 and are compared directly with
                // NextHourToProcess.
                int CurrentHour = DateTime.Now.Hour;
                // A new Random per call serves only to pick colours for series created during this
                // call.
                Random random = new Random();


                // The single | evaluates both sides but gives the same truth result as ||.
                if ((aChart.NextHourToProcess <= CurrentHour) | chartInvalidated)
                {
                    // Only update every Hour retrieving the historic counts

                    bool DoItNow = true;

                    // When the only pending hour is the current one, it is fetched only once
                    // Database.LastHourSaved has reached it. At 14:05 with NextHourToProcess 14
                    // and LastHourSaved 13, nothing is fetched and aNode gets whatever SVG is
                    // already cached.
                    if (CurrentHour == aChart.NextHourToProcess)
                    {
                        if (aChart.NextHourToProcess > Database.LastHourSaved)
                            DoItNow = false;
                    }


                    if (DoItNow)
                    {
                        _Logger.Log("LineCharts Processing Hour CurrentHour" + CurrentHour.ToString() + " aChart.CurrentHour " + aChart.NextHourToProcess.ToString() + " " + _Group.GroupId + " " + aChart.Variable + " " + aChart.Id);
                        // ObjectType must be exactly "Agent" or "CallCenter". Any other value
                        // plots nothing, yet NextHourToProcess still advances and the model is
                        // still exported.
                        switch (aChart.ObjectType)
                        {
                            case TAG_Agent:
                                foreach (var aAgent in _Group.Agents)
                                {
                                    // Draws a random "#RRGGBB" colour. If it equals the chart's
                                    // background or foreground text exactly, one more is drawn.
                                    // The colour is used only when a new series is created.
                                    string ColorText = String.Format("#{0:X6}", random.Next(0x1000000));
                                    if ((ColorText == aChart.ChartBackgroundColor) || (ColorText == aChart.ChartForeGroundColour))
                                    {
                                        ColorText = String.Format("#{0:X6}", random.Next(0x1000000));
                                    }


                                    // Find a Series for this User
                                    var item = aChart.plotModel.Series.Where(x => x.Title == aAgent.Name).FirstOrDefault();

                                    if (item == null)
                                    {
                                        // We could not match a series so create the series and add it to our chart
                                        if (aChart.ChartType == "Line")
                                        {
                                            item = new OxyPlot.Series.LineSeries()
                                            {
                                                Title = aAgent.Name,
                                                Color = OxyColor.Parse(ColorText),
                                                MarkerType = MarkerType.None,
                                                MarkerSize = 6,
                                                MarkerStroke = OxyColors.White,
                                                MarkerFill = OxyColors.SkyBlue,
                                                MarkerStrokeThickness = 1.5,
                                            };
                                        }

                                        if (aChart.ChartType == "Bar")
                                        {
                                            item = new OxyPlot.Series.ColumnSeries()
                                            {
                                                Title = aAgent.Name,
                                                StrokeColor = OxyColors.Black,
                                                FillColor = OxyColor.Parse(ColorText),
                                                StrokeThickness = 1,
                                            };
                                        }

                                        // series_ attributes override the defaults of each newly
                                        // created series, applied before it is added to the model.
                                        SetSpecialChartAttributes(aNode, "series_", item);
                                        aChart.plotModel.Series.Add(item);

                                    }
                                    // Points are only appended. Moving NextHourToProcess past the
                                    // current hour after this loop is what keeps an hour from
                                    // being added twice on later passes.
                                    for (int iHour = aChart.NextHourToProcess; iHour <= CurrentHour; iHour++)
                                    {
                                        DateTime dtStart = DateTime.Now;
                                        // Statistics are requested for the top of each hour of
                                        // today: iHour 9 gives 09:00 on the current date.
                                        DateTime dtCallStatistic = new DateTime(dtStart.Year, dtStart.Month, dtStart.Day, iHour, 0, 0);
                                        // Get the user If it fails crete a dummy Json Object
                                        Newtonsoft.Json.Linq.JObject JUser = new Newtonsoft.Json.Linq.JObject();
                                        try
                                        {
                                            // Difference selects the hourly-difference query
                                            // instead of the plain one for every hour of this
                                            // chart.
                                            if (aChart.Difference)
                                                JUser = Database.GetAgentHourlyDifference(aAgent.UserId, dtCallStatistic);
                                            else
                                                JUser = Database.GetAgent(aAgent.UserId, dtCallStatistic);

                                            // The JObject indexer gives null for a missing
                                            // property, which produces a 0 point. A present value
                                            // must convert to double.
                                            Newtonsoft.Json.Linq.JToken JVariable = JUser[aChart.Variable];

                                            if (aChart.ChartType == "Line")
                                            {
                                                if (JVariable != null)
                                                {
                                                    ((OxyPlot.Series.LineSeries)item).Points.Add(new DataPoint(iHour, (double)JVariable));
                                                }
                                                else
                                                {
                                                    ((OxyPlot.Series.LineSeries)item).Points.Add(new DataPoint(iHour, 0));
                                                }
                                            }
                                            if (aChart.ChartType == "Bar")
                                            {
                                                // The category axis gets one label per hour, added
                                                // once and shared by all series. Each series then
                                                // adds one column for that hour, so columns line up
                                                // with labels by position.
                                                var categoryAxis = (CategoryAxis)aChart.plotModel.Axes.Where(x => x.GetType() == typeof(CategoryAxis)).FirstOrDefault();
                                                if (categoryAxis.Labels.Where(x => x == iHour.ToString()).FirstOrDefault() == null)
                                                    categoryAxis.Labels.Add(iHour.ToString());

                                                if (JVariable != null)
                                                {

                                                    ((OxyPlot.Series.ColumnSeries)item).Items.Add(new OxyPlot.Series.ColumnItem { Value = (double)JVariable });

                                                }
                                                else
                                                {
                                                    ((OxyPlot.Series.ColumnSeries)item).Items.Add(new OxyPlot.Series.ColumnItem { Value = 0 });
                                                }

                                            }
                                        }

                                        catch (Exception ex)
                                        {
                                            // A failed hour adds no point for this agent, and the
                                            // loop continues with the next hour.
                                            _Logger.Log("Agent Charts Exception adding point " + iHour.ToString() + " " + ex.Message);
                                            JUser.Add(new Newtonsoft.Json.Linq.JProperty("Error", ex.Message));

                                        }

                                    }

                                }
                                break;
                            // A single series titled with the group name is filled the same way
                            // from the group-level queries, and each added point is also logged.
                            case TAG_CallCenter:
                                {

                                    string ColorText = String.Format("#{0:X6}", random.Next(0x1000000));
                                    if ((ColorText == aChart.ChartBackgroundColor) || (ColorText == aChart.ChartForeGroundColour))
                                    {
                                        ColorText = String.Format("#{0:X6}", random.Next(0x1000000));
                                    }

                                    var item = aChart.plotModel.Series.Where(x => x.Title == _Group.Name).FirstOrDefault();
                                    if (item == null)
                                    {
                                        if (aChart.ChartType == "Line")
                                        {

                                            item = new OxyPlot.Series.LineSeries()
                                            {
                                                Title = _Group.Name,
                                                Color = OxyColor.Parse(ColorText),
                                                MarkerType = MarkerType.None,
                                                MarkerSize = 6,
                                                MarkerStroke = OxyColors.White,
                                                MarkerFill = OxyColors.SkyBlue,
                                                MarkerStrokeThickness = 1.5,
                                            };
                                        }

                                        if (aChart.ChartType == "Bar")
                                        {



                                            item = new OxyPlot.Series.ColumnSeries()
                                            {
                                                Title = _Group.Name,
                                                StrokeColor = OxyColors.Black,
                                                FillColor = OxyColor.Parse(ColorText),
                                                StrokeThickness = 1,
                                            };

                                        }
                                        SetSpecialChartAttributes(aNode, "series_", item);
                                        aChart.plotModel.Series.Add(item);
                                    }


                                    for (int iHour = aChart.NextHourToProcess; iHour <= CurrentHour; iHour++)
                                    {
                                        DateTime dtStart = DateTime.Now;
                                        DateTime dtCallStatistic = new DateTime(dtStart.Year, dtStart.Month, dtStart.Day, iHour, 0, 0);
                                        // Get the user If it fails crete a dummy Json Object
                                        Newtonsoft.Json.Linq.JObject JGroup = new Newtonsoft.Json.Linq.JObject();
                                        try
                                        {
                                            // Difference chooses between the difference and plain
                                            // group queries, as for agents.
                                            if (aChart.Difference)
                                                JGroup = Database.GetCallCenterDifference(_Group.GroupId, dtCallStatistic);
                                            else
                                                JGroup = Database.GetCallCenter(_Group.GroupId, dtCallStatistic);

                                            Newtonsoft.Json.Linq.JToken JVariable = JGroup[aChart.Variable];

                                            if (aChart.ChartType == "Line")
                                            {
                                                if (JVariable != null)
                                                {
                                                    ((OxyPlot.Series.LineSeries)item).Points.Add(new DataPoint(iHour, (double)JVariable));
                                                    _Logger.Log("CallCenter LineCharts - Adding Point " + iHour.ToString() + " " + ((double)JVariable).ToString());
                                                }
                                                else
                                                {
                                                    ((OxyPlot.Series.LineSeries)item).Points.Add(new DataPoint(iHour, 0));
                                                    _Logger.Log("CallCenter LineCharts - Adding Point " + iHour.ToString() + " no value");

                                                }
                                            }
                                            if (aChart.ChartType == "Bar")
                                            {
                                                var categoryAxis = (CategoryAxis)aChart.plotModel.Axes.Where(x => x.GetType() == typeof(CategoryAxis)).FirstOrDefault();
                                                if (categoryAxis.Labels.Where(x => x == iHour.ToString()).FirstOrDefault() == null)
                                                    categoryAxis.Labels.Add(iHour.ToString());

                                                if (JVariable != null)
                                                {

                                                    ((OxyPlot.Series.ColumnSeries)item).Items.Add(new OxyPlot.Series.ColumnItem { Value = (double)JVariable });


                                                    _Logger.Log("CallCenter BarChart - Adding Point " + iHour.ToString() + " " + ((double)JVariable).ToString());
                                                }
                                                else
                                                {
                                                    ((OxyPlot.Series.ColumnSeries)item).Items.Add(new OxyPlot.Series.ColumnItem { Value = 0 });
                                                    _Logger.Log("CallCenter BarChart - Adding Point " + iHour.ToString() + " no value");
                                                }

                                            }
                                        }

                                        catch (Exception ex)
                                        {
                                            _Logger.Log("CallCenter Charts Exception adding point " + iHour.ToString() + " " + ex.Message);
                                            JGroup.Add(new Newtonsoft.Json.Linq.JProperty("Error", ex.Message));

                                        }

                                    }
                                }
                                break;
                            default:
                                break;
                        }

                        // set the start hour to next period
                        if (!(aChart.NextHourToProcess > CurrentHour))
                            aChart.NextHourToProcess = CurrentHour + 1;

                        // The recorded plot time lets PopulateCharts reset the chart when the day
                        // of the month changes.
                        aChart.dtLastPlotTime = DateTime.Now;
                        // Passing true makes OxyPlot recompute the series data before the export
                        // below reads the model.
                        aChart.plotModel.InvalidatePlot(true);

                        var exporter = new SvgExporter();
                        // An Auto width is 1880 divided by the number of displayed groups, in
                        // integers, so 3 groups give 626. The height must be an integer string.
                        if (aChart.ChartWidth == "Auto")
                        {
                            exporter.Width = 1880 / GroupCount;
                        }
                        else
                            exporter.Width = Convert.ToInt32(aChart.ChartWidth);
                        exporter.Height = Convert.ToInt32(aChart.ChartHeight); 
                        aChart.SVGHtml = exporter.ExportToString(aChart.plotModel);
                        // The fixed width and height are replaced by a viewBox so the SVG
                        // stretches to the container's width at the configured height. Width 470
                        // and height 300 give viewBox "0 0 470 300" with height:300px. If the
                        // exporter's text does not contain this exact pattern, the SVG is left
                        // unchanged.
                        aChart.SVGHtml = aChart.SVGHtml.Replace($"svg width=\"{exporter.Width}\" height=\"{exporter.Height}\"", $"svg  viewBox=\"0 0 {exporter.Width} {exporter.Height}\" preserveAspectRatio=\"xMidYMin slice\" style = \"width: 100%; height:{exporter.Height}px;  overflow: visible\"");
                    }
                    // aNode gets the cached SVG even when DoItNow was false, so a pending hour
                    // shows the previous export.
                    aNode.InnerHtml = aChart.SVGHtml;
                }
                else
                {
                    aNode.InnerHtml = aChart.SVGHtml;
                }
            }
            catch (Exception ex)
            {
                _Logger.Log("Charts Exception PopulateChartData " + ex.Message);
            }
        }

        /// <summary>
        /// Lets a template set public properties of an OxyPlot object through prefixed attributes.
        /// With prefix "leftaxis_", leftaxis_maximum="50" sets the axis Maximum to 50 using the
        /// property type's TypeDescriptor converter. Property names match case-insensitively, and a
        /// value starting "OxyColor:" is parsed with OxyColor.Parse instead. Unknown names are
        /// ignored, and a value that fails to convert or set is skipped silently while later
        /// attributes are still applied.
        /// </summary>
        private void SetSpecialChartAttributes(HtmlNode aNode, string AttrPrefix, Object Obj)
        {
            // Allow direct setting of the plotmodel attributes
            try
            {
                foreach (var attr in aNode.Attributes)
                {
                    try
                    {

                        if (attr.Name.StartsWith(AttrPrefix))
                        {
                            string PropName = attr.Name.Replace(AttrPrefix, "");

                            string strTypeValue = attr.Value;
                            PropertyInfo piInstance = Obj.GetType().GetProperty(PropName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                            if (piInstance != null)
                            {
                                Type pType = piInstance.PropertyType;
                                if (strTypeValue.StartsWith("OxyColor:"))
                                {
                                    OxyColor parsedColor = OxyColor.Parse(strTypeValue.Replace("OxyColor:", ""));
                                    piInstance.SetValue(Obj, parsedColor, null);
                                }
                                else
                                {
                                    object propValue;
                                    propValue = TypeDescriptor.GetConverter(pType).ConvertFrom(strTypeValue);
                                    piInstance.SetValue(Obj, propValue, null);
                                }

                            }
                        }
                    }
                    catch {  }

                }
            }
            catch {  }
        }
    }
}
