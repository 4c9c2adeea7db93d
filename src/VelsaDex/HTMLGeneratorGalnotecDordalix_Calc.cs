/*
 * Renders a call-centre wallboard page and writes it to wallboard.html in the given directory,
 * keeping the previous page as wallboard.html.old. Generate recomputes the shared gauge size when
 * the group count changes, then wraps the output of WriteGroups in a head that also asks browsers
 * not to store the page. WriteGroups emits one row per group that passes the call-centre filter:
 * stat cells from StatPanel, a gauge pair from WriteGraphs and an agent table. With exactly one
 * group the layout stacks the name, stats and gauges differently from the multi-group case. The
 * three colour fields and the gauge size fields are instance state read by both WriteGroups and
 * WriteGraphs.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace VelsaDex
{
    /// <summary>
    /// Draws on _Settings, C_DARK_BLUE, C_WEB_BLUE, CheckWallboardStatus, NotConnected, CheckValue,
    /// FormatTime, GetGradedColour and GetStateString, which are inherited from HTMLGenerator
    /// because this class does not declare them.
    /// </summary>
    class HTMLGeneratorGalnotecDordalix_Calc : HTMLGenerator
    {
        /// <summary>
        /// Group count the gauge size was last computed for. It starts at 0, so the first call with
        /// any groups computes it.
        /// </summary>
        private int iGuageCountConfigured = 0;
        private int GuageWidth = 300;
        private int GuageHeight = 300;

        /// <summary>
        /// Page, group-panel and gauge-cell backgrounds, shared by WriteGroups and WriteGraphs.
        /// </summary>
        private string C_MAIN_BACKGROUND = "#003399";
        private string C_GROUP_BACKGROUND = "#0f4dbe";
        private string C_GRAPH_BACKGROUND = "#1e1b6e";
        public HTMLGeneratorGalnotecDordalix_Calc(WallboardHostSettings Settings)
        {
            _Settings = Settings;
        }

        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            try
            {
                #region Work out Guage Size Configured
                // Worked sizes: 1 or 2 groups give 300; 3 give 100; 4 give 133; 5 give 166; 6 give
                // 90, because the second test overrides the first; 10 give 150. Both dimensions
                // always hold the same value.
                if (WallboardStats.Groups.Count != iGuageCountConfigured)
                {
                    GuageWidth = 300;
                    GuageHeight = 300;

                    if (WallboardStats.Groups.Count > 2)
                    {
                        GuageWidth = (300 * WallboardStats.Groups.Count) / 9;
                        GuageHeight = (300 * WallboardStats.Groups.Count) / 9;
                    }

                    if (WallboardStats.Groups.Count > 5)
                    {
                        GuageWidth = 300 * WallboardStats.Groups.Count / 20;
                        GuageHeight = 300 * WallboardStats.Groups.Count / 20;
                    }
                    iGuageCountConfigured = WallboardStats.Groups.Count;
                }
                #endregion

                StringBuilder _HTML = new StringBuilder();


                _HTML.Append("<html>");
                _HTML.Append("<head>");
                // Asks the browser not to store the page, so a reload shows the newly written
                // file.
                _HTML.Append("<meta http-equiv=\"Cache-Control\" content=\"no-store\" />");
                _HTML.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">");
                _HTML.Append("<style>");
                _HTML.Append(".table_no_borders {border:0px hidden  #ffffff;   border-spacing:10px;}");
                _HTML.Append(".table_stat_spacing {border:0px solid #ffffff;   border-spacing: 10px;  border-collapse: separate }");
                _HTML.Append(".table_agent {border:1px solid #bdbdbd; }");
                _HTML.Append("span {font-family: sans-serif; font-size: 100%; }");
                _HTML.Append("</style>");
                _HTML.Append("</head>");
                _HTML.Append("<body style=\"font-family: sans-serif; font-size: 100%; margin:0; padding:0\">");
                // Either the group rows or the not-connected content, depending on
                // CheckWallboardStatus.
                _HTML.Append(WriteGroups(WallboardStats, ShowDescription, Directory));
                _HTML.Append("</body>");
                _HTML.Append("</html>");

                // The existing page is copied over any earlier .old copy first. A failed copy is
                // only logged, and the new page is written regardless.
                try
                {
                    if (File.Exists(Directory + "wallboard.html"))
                    {
                        File.Copy(Directory + "wallboard.html", Directory + "wallboard.html.old", true);
                    }
                }
                catch
                {
                    Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Problem removing old wallboard");
                }

                // Directory is joined by plain concatenation and must end with a separator.
                // CreateText truncates an existing file, and disposing the writer flushes it.
                using (StreamWriter outputFile = File.CreateText(Directory + "wallboard.html"))
                {
                    outputFile.WriteLine(_HTML);
                }


                _HTML = null;
            }

            catch (Exception ex)
            {
                // Every exception from building or writing ends here as a log line with its
                // message, so Generate does not throw.
                Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns one stat cell: a large bold value over a smaller label. NoCallCenters is the
        /// full group count, including groups the filter hides, and it scales both fonts down.
        /// </summary>
        private string StatPanel(string StatValue, string StatName, string BackgroundColour, int NoCallCenters, string fontColor="#000000")
        {
            string _Stat = "";

            _Stat = _Stat + "<td width=\"25%\" width=\"100%\" align=\"center\" bgcolor=\"" + BackgroundColour + "\">";
            _Stat = _Stat + "<div class=\"cell_spacing\">";

            double iStatFontSize = 6;
            // 13 / NoCallCenters is integer division: 3 groups → 4em, 4 → 3em, 5 → 2em, 7 or more
            // → 1em (0 from 14 groups is raised to 1em). A value longer than four characters, such
            // as "12:34", gets half that size.
            if (NoCallCenters > 2) iStatFontSize = 13 / NoCallCenters;
            if (iStatFontSize == 0) iStatFontSize = 1;
            if (StatValue.Length > 4) iStatFontSize = iStatFontSize / 2;

            // InvariantCulture writes fractional sizes such as 1.5 with a point on every locale,
            // so the CSS stays valid.
            _Stat = _Stat + "<span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + iStatFontSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em; Color:" + fontColor + "\">" + StatValue + "</span>";

            double iStatNameFont = 1;

            // Label size: 1em for up to 2 groups, 0.7em for 3 or 4, 0.5em for 5 or more.
            if (NoCallCenters > 2) iStatNameFont = 0.7;
            if (NoCallCenters > 4) iStatNameFont = 0.5;

            _Stat = _Stat + "<br><span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + iStatNameFont.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em; Color:" + fontColor + "\">" + StatName + "</span>";

            _Stat = _Stat + "</div>";
            _Stat = _Stat + "</td>";

            return _Stat;
        }

        /// <summary>
        /// Builds a table holding two gauges side by side: calls answered within the configured
        /// time, and agents available. It uses the gauge size set by Generate.
        /// </summary>
        private string WriteGraphs(Group _Group, int iGroupNumber, string Directory, int iGroupCount)
        {
            string _Return = "";

            // With more than one group, the gauges are wrapped in an extra table on the page
            // background, with the gauge table nested inside on the group background.
            if (iGroupCount > 1)
            {
                _Return = _Return + "<table class=\"table_stat_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_MAIN_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";
                _Return = _Return + "<tr>";
                _Return = _Return + "<td>";
                _Return = _Return + "<table class=\"table_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";
            }

            else
            {
                // With one group, the gauge table starts the string directly on the group
                // background, without a wrapper.
                _Return = "<table class=\"table_stat_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";
            }

            //Header - total call Guage and agents available guage
            _Return = _Return + "<tr>";

            _Return = _Return + "<td width=\"50%\" style=\"background-color:" + C_GRAPH_BACKGROUND + ";\" >";
            _Return = _Return + "<table width=\"100%\" height=\"100%\">";
            _Return = _Return + "<tr>";
            _Return = _Return + "<td style=\"text-align: center; vertical-align:bottom\" >";
            // The label includes the configured CallAnswerTime, for example 20 gives "Calls
            // answered under 20 sec" before translation.
            _Return = _Return + "<span style=\"font-size: 16pt; font-weight:bold; color: #ffffff;\">" + Translation.QT("Calls answered under",false) + " " + _Settings.CallAnswerTime.ToString() + " " + Translation.QT( "sec",false) + "</span>";
            _Return = _Return + "</td>";
            _Return = _Return + "</tr>";
            _Return = _Return + "<tr>";
            _Return = _Return + "<td style=\"text-align: center;\">";
            // The percentage is taken precomputed from the group. Convert.ToInt32 rounds halves to
            // even, so 62.5 is drawn as 62.
            _Return = _Return + CircleGuageSVG.RenderGuage(Convert.ToInt32(_Group.CallsAnsweredWithinXSecPercentage), GuageWidth, GuageHeight, System.Drawing.Color.MidnightBlue, System.Drawing.Color.CornflowerBlue, System.Drawing.Color.MidnightBlue, CircleGuageSVG.SVGGuageType.PercentCircle);
            _Return = _Return + "</td>";
            _Return = _Return + "</tr>";
            _Return = _Return + "</table>";
            _Return = _Return + "</td>";

            // Available agents as a share of all agents, for example 3 of 4 gives 75. It stays 0
            // when either count is zero, which avoids a decimal division by zero.
            decimal iAgentsAvailable = 0;

            if (_Group.AgentsAvailable.Count > 0 && _Group.Agents.Count > 0)
            {
                iAgentsAvailable = (decimal)(_Group.AgentsAvailable.Count) / (decimal)(_Group.Agents.Count) * 100;
            }

            _Return = _Return + "<td width=\"50%\" style=\"background-color:" + C_GRAPH_BACKGROUND + ";\" >";
            _Return = _Return + "<table width=\"100%\" height=\"100%\">";
            _Return = _Return + "<tr>";
            _Return = _Return + "<td style=\"text-align: center; vertical-align:bottom\" >";
            _Return = _Return + "<span style=\"font-size: 16pt; font-weight:bold; color: #ffffff;\">" + Translation.QT("Agents Available",false) + "</span>";
            _Return = _Return + "</td>";
            _Return = _Return + "</tr>";
            _Return = _Return + "<tr>";
            _Return = _Return + "<td style=\"text-align: center; \">";
            _Return = _Return + CircleGuageSVG.RenderGuage(Convert.ToInt32(iAgentsAvailable), GuageWidth, GuageHeight, System.Drawing.Color.MidnightBlue, System.Drawing.Color.CornflowerBlue, System.Drawing.Color.MidnightBlue, CircleGuageSVG.SVGGuageType.PercentCircle);
            _Return = _Return + "</td>";
            _Return = _Return + "</tr>";
            _Return = _Return + "</table>";
            _Return = _Return + "</td>";

            _Return = _Return + "</tr>";
            // With multiple groups, closes the inner table and the wrapper's cell and row; the
            // final close then ends the wrapper table.
            if (iGroupCount > 1)
            {
                _Return = _Return + "</table>";
                _Return = _Return + "</td>";
                _Return = _Return + "</tr>";
            }

            // Closes the wrapper table when there are several groups, or the only table when there
            // is one.
            _Return = _Return + "</table>";

            return _Return;
        }

        /// <summary>
        /// Emits one table row per group that passes the filter. Each row has a stats block, the
        /// gauges (placed by group count) and an agent table filling the right half.
        /// </summary>
        private string WriteGroups(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {


            if (CheckWallboardStatus(WallboardStats))
            {
                string rt = "";

                rt = rt + "<table class=\"table_no_borders\" style=\"background-color:" + C_MAIN_BACKGROUND + ";\" width=\"100%\" height=\"100%\" cellspacing=\"0\" cellpadding=\"0\">";

                // Math.Max keeps the divisor at least 1. Integer division gives 33 for 3 groups.
                double dBlockSize = 100 / Math.Max(WallboardStats.Groups.Count, 1);
                int iBlockSize = (int)Math.Round(dBlockSize);

                // Counts only groups actually emitted, because filtered groups skip the increment
                // at the end of the loop.
                int iGroupNumber = 0;

                foreach (Group _Group in WallboardStats.Groups)
                {
                    // The filter is a substring test on one settings string: with "Sales,Support",
                    // a group named "Sales" or "Sale" is kept and "Billing" is skipped. An empty
                    // filter keeps every group.
                    if (_Settings.FilterCallCenters != "") { if (_Settings.FilterCallCenters.Contains(_Group.Name) == false) { continue; } }

                    // The left cell holds the stats block (and the gauges for a single group). The
                    // right cell, added below, holds the agent list.
                    rt = rt + "<tr width=\"100%\">";
                    rt = rt + "<td width=\"50%\">";
                    rt = rt + "<table class=\"table_no_borders\" style=\"background-color:" + C_MAIN_BACKGROUND + ";\" width=\"100%\" height=\"100%\" cellspacing=\"15\" cellpadding=\"0\">";

                    rt = rt + "<tr>";
                    rt = rt + "<td>";

                    rt = rt + "<table class=\"table_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";

                    // The check uses the unfiltered group count. With several groups, the name
                    // gets its own header row spanning two columns above the stats.
                    if (WallboardStats.Groups.Count > 1)
                    {
                        rt = rt + "<tr>";
                        rt = rt + "<td colspan=\"2\"><span style=\"font-size: 24pt; font-weight:bold; color: #ffffff;\">" + WebUtility.HtmlEncode(_Group.Name) + "</span></td>";
                        rt = rt + "</tr>";
                    }
                    rt = rt + "<tr id=\"test5\">";
                    // With a single group, the name instead becomes the first cell of the first
                    // stat row.
                    if (WallboardStats.Groups.Count == 1)
                    {
                        rt = rt + "<td>";
                        rt = rt + "<span style=\"font-size: 24pt; font-weight:bold; color: #ffffff;\">" + WebUtility.HtmlEncode(_Group.Name) + "</span>";
                        rt = rt + "</td>";

                    }
                    

                    //Statics Headers
                    rt = rt + StatPanel(CheckValue(_Group.TotalCalls), Translation.QT("Total Calls",false), _Settings.LowColour,WallboardStats.Groups.Count);

                    string sAbandonBG = _Settings.LowColour;
                    if (_Group.AbandonedCalls > 0) sAbandonBG = _Settings.HighColour;
                    rt = rt + StatPanel(CheckValue(_Group.AbandonedCalls), Translation.QT("Abandoned Calls",false), sAbandonBG, WallboardStats.Groups.Count);

                    rt = rt + StatPanel(FormatTime(_Group.AverageTalk_Calc,false), Translation.QT("Average Talk",false), _Settings.LowColour, WallboardStats.Groups.Count);

                    rt = rt + StatPanel(CheckValue(_Group.AgentsAvailable.Count), Translation.QT("Agents Available",false), _Settings.LowColour, WallboardStats.Groups.Count);
                    rt = rt + "</tr>";

                    rt = rt + "<tr id=\"test2\">";
                    // Only for a single group, the second row of stat cells is placed inside one
                    // extra cell, which is closed after the Agents Busy panel.
                    if (WallboardStats.Groups.Count == 1)
                    rt = rt + "<td id=\"test\">";
                    string sQueueBG = GetGradedColour(_Group.CallsInQueue, _Settings.HighCallCount);
                    rt = rt + StatPanel(CheckValue(_Group.CallsInQueue), Translation.QT("Queued Calls",false), sQueueBG, WallboardStats.Groups.Count);

                    string sAverageTimeWaitBG = GetGradedColour(_Group.AverageAnsweredWait, _Settings.HighWaitTime);
                    rt = rt + StatPanel(FormatTime(_Group.AverageAnsweredWait,false), Translation.QT("Average Wait",false), sAverageTimeWaitBG, WallboardStats.Groups.Count);

                    // Longest wait here comes from LongestWaitTime_Calc.
                    rt = rt + StatPanel(FormatTime(_Group.LongestWaitTime_Calc,false), Translation.QT("Longest Wait",false), _Settings.LowColour, WallboardStats.Groups.Count);

                    // Busy agents always get HighColour with white text, whatever their count.
                    rt = rt + StatPanel(CheckValue(_Group.AgentsOnCall.Count), Translation.QT("Agents Busy",false), _Settings.HighColour, WallboardStats.Groups.Count, "#ffffff");
                    if (WallboardStats.Groups.Count == 1)
                        rt = rt + "</td>";

                    rt = rt + "</tr>";
                    rt = rt + "</table>";
                    rt = rt + "</td>";

                    // A single group gets its gauges in a new row under the stats, inside the same
                    // wrapper table. The lines after this block close that row and table.
                    if (WallboardStats.Groups.Count == 1)
                    {
                        rt = rt + "</tr>";
                        rt = rt + "<tr>";
                        rt = rt + "<td>";
                        rt = rt + WriteGraphs(_Group, iGroupNumber, Directory, WallboardStats.Groups.Count);
                    }

                    rt = rt + "</tr>";
                    rt = rt + "</table>";
                    rt = rt + "</td>";

                    // With several groups, the gauges sit in their own cell between the stats cell
                    // and the agent table.
                    if (WallboardStats.Groups.Count > 1)
                    {

                        rt = rt + "<td>";
                        rt = rt + WriteGraphs(_Group, iGroupNumber, Directory, WallboardStats.Groups.Count);
                        rt = rt + "</td>";
                    }

                    rt = rt + "<td width=\"50%\" valign=\"top\" style=\"padding-top:15px;padding-right:15px;\">";
                    rt = rt + "<table class=\"table_spacing\"   width=\"100%\" bgcolor=\"#0f4dbe\">";
                    // Two header rows: the first groups columns in pairs (Agent, Calls, Average),
                    // and the second names the six columns beneath them.
                    rt = rt + "<tr valign=\"top\" height=\"30px\" style=\"font-family: sans-serif; font-weight: bold; font-size: 12px; color: white; vertical-align:middle;\" bgcolor=\"" + C_DARK_BLUE + "\"><td colspan=\"2\" align=center>" + Translation.QT("Agent",false) + "</td><td colspan=\"2\" align=center>" + Translation.QT("Calls",false) + "</td><td colspan=\"2\" align=center>"+Translation.QT("Average",false)+"</td></tr>";

                    rt = rt + "<tr valign=\"top\" height=\"30px\" style=\"font-family: sans-serif; font-weight: bold; font-size: 12px; color: white; vertical-align:middle;\" bgcolor=\"" + C_DARK_BLUE + "\"><td align=center>" + Translation.QT("Name",false) + "</td><td align=center>" + Translation.QT("Status",false) + "</td><td align=center>"+Translation.QT("In",false)+"</td><td align=center>"+Translation.QT("Out",false)+"</td><td align=center>"+Translation.QT("Call Time",false)+"</td><td align=center>"+Translation.QT("Wrapup",false)+"</td></tr>";

                    foreach (Agent _Agent in _Group.Agents)
                    {
                        string sColour = "#ffffff";

                        // Row colour by state: Available uses LowColour, OnCall uses HighColour,
                        // WrapUp uses C_WEB_BLUE, and any other state stays white.
                        switch (_Agent.State)
                        {
                            case AgentState.Available:
                                sColour = _Settings.LowColour;
                                break;

                            case AgentState.OnCall:
                                sColour = _Settings.HighColour;
                                break;

                            case AgentState.WrapUp:
                                sColour = C_WEB_BLUE;
                                break;
                        }

                        // Agent font: 16px, 14px above 2 groups, 12px above 4 groups, and 10px
                        // whenever the group has more than 10 agents. For example, 5 groups with 8
                        // agents give 12px, and 2 groups with 12 agents give 10px.
                        int iSize = 16;
                        if (WallboardStats.Groups.Count > 2) iSize = 14;
                        if (WallboardStats.Groups.Count > 4) iSize = 12;
                        if (_Group.Agents.Count > 10) iSize = 10;

                        // The colour and size are concatenated into the format string, and the six
                        // cell values fill placeholders 0 to 5. Only the agent name is
                        // HTML-encoded.
                        rt = rt + string.Format("<tr bgcolor=\"" + sColour + "\" height=\"30px\" style=\"font-family: sans-serif; font-size: " + iSize.ToString() + "px;\"><td align=center>{0}</td><td  align=center>{1}</td><td align=center>{2}</td><td align=center>{3}</td><td align=center>{4}</td><td align=center>{5}</td></tr>", WebUtility.HtmlEncode(_Agent.Name), GetStateString(_Agent.State), _Agent.AcdCalls, _Agent.OutgoingTotal, FormatTime(_Agent.AverageACDIncoming_Calc,false), FormatTime(_Agent.AverageWrapUp,false));
                    }

                    rt = rt + "</table>";
                    rt = rt + "</td>";
                    rt = rt + "</tr>";

                    iGroupNumber++;
                }

                // Closes the outer table opened before the group loop.
                rt = rt + "</Table>";

                return rt;

            }
            else
            {
                // Returned in place of any group rows when CheckWallboardStatus reports false.
                return NotConnected(WallboardStats);
            }
        }

    }
}
