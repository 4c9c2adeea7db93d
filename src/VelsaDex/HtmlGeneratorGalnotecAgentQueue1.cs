/*
 * Builds wallboard.html with one column per group. Each column shows the group name, a grid of six
 * call statistics and a scrollable table of the group's agents. Generate records ShowDescription
 * and wraps the markup from WriteGroups in a page shell that asks browsers not to store it. It
 * keeps the previous page as wallboard.html.old, overwrites wallboard.html and logs failures
 * rather than throwing. WriteGroups emits statistic cells through StatPanel, whose font sizes
 * shrink as the number of groups grows, and colours cells from the stored _Settings and inherited
 * helpers. GetStatsticDescription looks up a description by the name of a member selected with a
 * lambda.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Linq.Expressions;

namespace VelsaDex
{
    class HTMLGeneratorGalnotecAgentQueue1 : HTMLGenerator
    {
        private bool _ShowDescription;

        /// <summary>
        /// Consturor
        /// </summary>
        /// <param name="Settings"></param>
        public HTMLGeneratorGalnotecAgentQueue1(WallboardHostSettings Settings)
        {
            // These settings supply the Low and High colours and the HighWaitTime and
            // HighCallCount thresholds.
            this._Settings = Settings;
        }


        /// <summary>
        /// Generate Queue HTML
        /// </summary>
        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            try
            {
                this._ShowDescription = ShowDescription;

                //crete HTML
                var body = new StringBuilder();
                body.Append("<html>");
                body.Append("<head>");
                // The no-store directive asks browsers not to keep a stored copy, so a reloaded
                // wallboard reads the latest file.
                body.Append("<meta http-equiv=\"Cache-Control\" content=\"no-store\" />");
                body.Append("<style>");
                body.Append(".table_no_borders {border:0px hidden  #ffffff;  border-collapse: collapse; border-spacing:0px;}");
                body.Append(".table_stat_spacing {border:0px solid #ffffff;   border-spacing: 10px;  border-collapse: separate }");
                body.Append(".table_agent {border:1px solid #bdbdbd; }");

                body.Append("</style>");
                body.Append("</head>");
                body.Append("<body style=\"font-family: sans-serif; font-size: 100%; padding-top:5px; padding-bottom:10px;\">");

                //write html
                body.Append(WriteGroups(WallboardStats, ShowDescription));

                body.Append("</body>");
                body.Append("</html>");

                //remove existing
                try
                {
                    // Paths are concatenated onto Directory, which needs a trailing separator. The
                    // old page is copied over any earlier wallboard.html.old, and a failure here
                    // is only logged before the new page is written.
                    if (File.Exists(Directory + "wallboard.html"))
                    {
                        File.Copy(Directory + "wallboard.html", Directory + "wallboard.html.old", true);
                    }
                }
                catch
                {
                    Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Problem removing old wallboard");
                }


                //save HTML
                using (StreamWriter outputFile = File.CreateText(Directory + "wallboard.html"))
                {
                    outputFile.WriteLine(body);
                }

                //clean up
                body = null;
            }
            catch (Exception e)
            {
                // Exceptions from building or writing the page are logged with their message only
                // and not rethrown.
                Logger.Log("HTMLGeneratorGalnotecAgentQueue1 Exception : " + e.Message);
            }
        }

        /// <summary>
        /// Write stat block
        /// </summary>
        /// <param name="StatValue"></param>
        /// <param name="StatName"></param>
        /// <returns></returns>
        private string StatPanel(string StatValue, string StatName, string BackgroundColour, int NoCallCenters)
        {
            string html = "";

            // Each panel takes a third of the row, so three panels fill one row of the statistics
            // grid.
            html += "<td  width=\"33%\" align=\"center\" bgcolor=\"" + BackgroundColour + "\">";
            html += "<div class=\"cell_spacing\">";
            
            //Stat Value
            double sizeStatValue = 7;
                // Integer division: with up to 2 groups the size stays 7em. 3 groups give 4em, 4
                // give 3em, 5 or 6 give 2em, and 7 to 13 give 1em, all before the length rule
                // below. 14 or more groups give 0, which the floor below raises to 1em.
                if (NoCallCenters > 2) sizeStatValue = 13 / NoCallCenters;
                // Values longer than four characters, such as a formatted time, lose 2em. 3 groups
                // with "12:34" give 2em. 6 groups give 0 and 7 or more give -1, which the next
                // line raises to 1em.
                if (StatValue.Length > 4) sizeStatValue = sizeStatValue - 2;
                if (sizeStatValue <= 0) sizeStatValue = 1;
                // Every size computed above is a whole number, so the culture-sensitive ToString
                // yields plain digits.
                html += "<span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + sizeStatValue.ToString() + "em;\">" + StatValue + "</span>";
            
            //Stat Name
                double sizeStatName = 1.5;
                // Names are 1.5em, 1em above 2 groups and 0.7em above 4. The invariant culture
                // keeps the decimal point a dot, so CSS always receives "0.7".
                if(NoCallCenters > 2) sizeStatName = 1;
                if (NoCallCenters > 4) sizeStatName = 0.7;
            html += "<br><span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + sizeStatName.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em;\">" + StatName + "</span>";

            html += "</div>";
            html += "</td>";

            return html;
        }

        /// <summary>
        /// Get stat descriptioon form 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expr"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private static String GetStatsticDescription<T>(Expression<Func<T>> expr, List<StatDescription> list)
        {
            // The cast throws InvalidCastException unless the lambda body is a plain member access
            // such as () => x.Field. The member's name then becomes the lookup key.
            var me = (MemberExpression)expr.Body;
            string MemberName = me.Member.Name;

            // List.Find returns the first entry whose FieldName matches, or null, in which case an
            // empty string is returned.
            var StatDesc = list.Find(t => t.FieldName == MemberName);
            if (StatDesc != null)
                return StatDesc.Description;
            else
                return "";
        }
    
        /// <summary>
        /// Convert results to HTML
        /// </summary>
        /// <param name="WallboardStats"></param>
        /// <param name="ShowDescription"></param>
        /// <returns></returns>
        private string WriteGroups(WallboardStats WallboardStats, Boolean ShowDescription)
        {
            // When CheckWallboardStatus fails, the inherited NotConnected markup replaces every
            // group column.
            if (CheckWallboardStatus(WallboardStats))
            {

                string html = "";

                html += "<table class=\"table_no_borders\" width=\"100%\" height=\"100%\"  cellspacing=\"0\" cellpadding=\"0\">";
                html += "<tr>";
                
                // Integer division, so 3 groups give 33 per column. With no groups it divides by 1
                // and the row stays empty.
                double tdWidth = 100 / Math.Max(WallboardStats.Groups.Count, 1);
                int tdWidthInt = (int)Math.Round(tdWidth);

                foreach (var Group in WallboardStats.Groups)
                {

                    html += "<td width=\"" + tdWidthInt.ToString() + "%\">";
                    html += "<table class=\"table_no_borders\" width=\"100%\" height=\"100%\"  cellspacing=\"0\" bordercolor=\"fffff\" cellpadding=\"0\">";
                    html += "<tr height=\"25px\"><td>";
                    html += "<div style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: 2em;\">" + WebUtility.HtmlEncode(Group.Name) + "</div>";
                    html += "</td></tr>";

                    // With more than 4 groups, the statistics get 25% of the column height and the
                    // agent table 75%; otherwise they split it evenly.
                    int statHeight = 50;
                    int agentHeight = 50;
                    if (WallboardStats.Groups.Count > 4)
                    {
                        statHeight = 25;
                        agentHeight = 75;
                    }

                    html += "<tr height=\"" + statHeight.ToString() + "%\"><td>";
                    html += "<table class=\"table_stat_spacing\" cellspacing=\"10px\" width=\"100%\" height=\"100%\"  >";

                    decimal PercentAbandoned;
                    PercentAbandoned = default(decimal);
                    // The ratio stays zero unless both counts are positive, which avoids dividing
                    // by zero. Example: 3 abandoned of 20 total gives 0.15.
                    if (Group.AbandonedCalls > 0 && Group.TotalCalls > 0)  PercentAbandoned = (decimal)Group.AbandonedCalls / (decimal)Group.TotalCalls;


                    html += "<tr height=\"50%\">";
                    // Six panels fill two rows: total, abandoned and abandoned percentage, then
                    // queued calls, average wait and average talk. Total calls and average talk
                    // always use LowColour.
                    html += StatPanel(CheckValue(Group.TotalCalls), "Total Calls", _Settings.LowColour, WallboardStats.Groups.Count);

                    var AbandonedCallsColour = _Settings.LowColour;
                    if (Group.AbandonedCalls > 0)
                        AbandonedCallsColour = _Settings.HighColour;

                    html += StatPanel(CheckValue(Group.AbandonedCalls), "Abandoned Calls", AbandonedCallsColour, WallboardStats.Groups.Count);

                    var AbandonedRateColour = GetGradedColour(System.Convert.ToInt32(PercentAbandoned * 100), 100);
                    // The "0%" format multiplies by 100 and rounds to a whole number, so 0.15
                    // shows as 15%. The colour grades the same value, 15, against 100.
                    html += StatPanel(String.Format("{0:0%}", PercentAbandoned), "Abandoned Calls(%)", AbandonedRateColour, WallboardStats.Groups.Count);
                    html += "</tr>";


                    html += "<tr height=\"50%\">";
                    // Queued calls are graded against HighCallCount and average wait against
                    // HighWaitTime.
                    var CallsQueuedColour = GetGradedColour(Group.CallsInQueue, _Settings.HighCallCount);
                    html += StatPanel(CheckValue(Group.CallsInQueue), "Queued Calls", CallsQueuedColour, WallboardStats.Groups.Count);


                    var WaitTimeColour = GetGradedColour(Group.AverageWait, _Settings.HighWaitTime);
                    html += StatPanel(FormatTime(Group.AverageWait,false), "Average Wait" , WaitTimeColour, WallboardStats.Groups.Count);

                    html += StatPanel(FormatTime(Group.AverageTalk, false), "Average Talk", _Settings.LowColour, WallboardStats.Groups.Count);
                    html += "</tr>";
                    html += "</table>";
                    html += "</td></tr>";


                    html += "<tr height=\"" + agentHeight.ToString() + "%\" valign=\"top\"><td style=\"padding-left: 10px;padding-right:10px;padding-top:10px;\">";
                    // overflow-y:auto lets a long agent list scroll inside its own column instead
                    // of stretching the page.
                    html += "<div style=\"height: 100%; width: 100%; display:inline-block; overflow-y:auto\">";
                    html += "<table class=\"table_agent\" height=\"100%\"  width=\"100%\" border=\"1\" cellspacing=\"00\" bordercolor=\"#bdbdbd\" cellpadding=\"2\">";

                    html += "<tr height=\"50px\" style=\"font-family: sans-serif; font-weight: bold; font-size: 12px; color: white;\" bgcolor=\"" + C_DARK_BLUE + "\"><td align=center>Name</td><td align=center>Status</td><td align=center>ACD Calls</td><td align=center>Outbound</td><td align=center>Average ACD Call Time</td><td align=center>Average Wrapup</td></tr>";
                    foreach (var Agent in Group.Agents)
                    {
                        var cellBackColour = "";
                        // Any state other than Available, OnCall and WrapUp leaves the colour
                        // empty, so its Status cell keeps the default background.
                        switch (Agent.State)
                        {
                            case AgentState.Available :
                                cellBackColour = _Settings.LowColour;
                                break;
                            case AgentState.OnCall :
                                cellBackColour = _Settings.HighColour;
                                break;
                            case AgentState.WrapUp:
                                cellBackColour = C_WEB_BLUE;
                                break;
                        }

                        // Agent rows use 16px, 14px above 2 groups and 12px above 4. A group with
                        // more than 10 agents uses 10px, which overrides the group-count sizes.
                        int fontSize = 16;
                        if (WallboardStats.Groups.Count > 2) fontSize = 14;
                        if (WallboardStats.Groups.Count > 4) fontSize = 12;
                        if (Group.Agents.Count > 10) fontSize = 10;

                        // The font size and cell colour are concatenated into the format string
                        // itself. Only the agent name is HTML-encoded; the state text comes from
                        // the inherited GetStateString.
                        html += String.Format("<tr style=\"font-family: sans-serif; font-size: "+fontSize.ToString()+"px;\"><td align=center>{0}</td><td bgcolor=\"" + cellBackColour + "\" align=center>{1}</td><td align=center>{2}</td><td align=center>{3}</td><td align=center>{4}</td><td align=center>{5}</td></tr>",
                            WebUtility.HtmlEncode(Agent.Name),
                            GetStateString(Agent.State),
                            Agent.AcdCalls,
                            Agent.OutgoingTotal,
                            FormatTime(Agent.AverageACDIncoming, false),
                            FormatTime(Agent.AverageWrapUp, false)
                        );

                    }


                    html += "</table>";

                    html += "</div>";
                    html += "</td></tr>";

                    html += "</table>";
                    html += "</td>";

                }

                html += "</tr>";
                html += "</Table>";

                return html;
            }
            else
            {
                return NotConnected(WallboardStats);
            }
        }
    }

}
