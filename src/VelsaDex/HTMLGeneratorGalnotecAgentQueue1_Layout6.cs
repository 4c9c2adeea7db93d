/*
 * Renders a wallboard page with one column per group and writes it to wallboard.html in the given
 * directory, after copying any existing page to wallboard.html.old. Generate builds the head and
 * styles and takes the body from WriteGroups, which gives each group a heading, six statistic
 * cells made by StatPanel and a scrollable agent table. The cells show total, abandoned, longest
 * queue wait, queued, average wait and average talk, and only the queued-calls cell takes a graded
 * colour. Agents that are signed out get no row. The inherited _Settings supplies the colours and
 * the queue threshold, and the constructor sets it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using System.IO;
using System.Net;
using System.Data.SQLite;
using System.Linq;

namespace VelsaDex
{
    class HTMLGeneratorGalnotecAgentQueue1_Layout6 : HTMLGenerator
    {
        /// <summary>
        /// Holds the ShowDescription flag passed to the latest Generate call.
        /// </summary>
        bool _ShowDescription;

        /// <summary>
        /// Stores the settings in the inherited _Settings field, where WriteGroups reads LowColour,
        /// HighColour and HighCallCount; with null Settings, rendering a group throws and Generate
        /// only logs it.
        /// </summary>
        public HTMLGeneratorGalnotecAgentQueue1_Layout6(WallboardHostSettings Settings)
        {
            _Settings = Settings;
        }

        //generate wallboard
        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            // Any exception from building or writing the page is caught below and only its message
            // is logged, so the caller never sees a failure and the previous wallboard.html stays
            // as it was (or partly written if the write itself failed).
            try
            {
                _ShowDescription = ShowDescription;

                StringBuilder sb = new StringBuilder();

                sb.Append("<html>"); 
                sb.Append("<head>");
                sb.Append("<meta http-equiv=\"Cache-Control\" content=\"no-store\" />");
                sb.Append("<style>");
                sb.Append(".table_no_borders {border:0px hidden  #ffffff;  border-collapse: collapse; border-spacing:0px;}");
                sb.Append(".table_stat_spacing {border:0px solid #ffffff;   border-spacing: 10px;  border-collapse: separate }");
                sb.Append(".table_agent {border:1px solid #bdbdbd; }");
                sb.Append("span {font-family: sans-serif; font-size: 100%; }");
                sb.Append("</style>");
                sb.Append("</head>");
                sb.Append("<body style=\"font-family: sans-serif; font-size: 100%; padding-top:5px; padding-bottom:10px;\">");
                // The body is fully built before any file is touched, so an exception in
                // WriteGroups stops the run before the backup step.
                sb.Append(WriteGroups(WallboardStats, ShowDescription));
                sb.Append("</body>");
                sb.Append("</html>");

				//back up old file if it exists
				try
				{
					// Directory is joined by plain string concatenation, so it must already end
					// with a path separator.
					if (File.Exists(Directory + "wallboard.html"))
					{
						// The overwrite flag replaces any earlier backup, so only the previous
						// run's page is kept; a failed copy is logged and the new page is still
						// written.
						File.Copy(Directory + "wallboard.html", Directory + "wallboard.html.old", true);
					}
				}
				catch
				{
					Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Problem removing old wallboard");
				}

				//write new file				
                using (StreamWriter outputFile = File.CreateText(Directory + "wallboard.html"))
                {
                    // File.CreateText creates the file or truncates an existing one, and the using
                    // block closes it even when the write throws.
                    outputFile.WriteLine(sb);
				}


				sb = null;
            }
            catch(Exception ex)
            {
                Logger.Log("HTMLGeneratorGalnotecAgentQueue1 Exception : " + ex.Message);
            }
        }
       
        /// <summary>
        /// Builds one of the six statistic cells, 33% wide so three fill a row. The value font is
        /// 6em for one or two groups, otherwise 13 / NoCallCenters in integer arithmetic: 3 groups
        /// give 4em, 4 give 3em, 5 or 6 give 2em, 7 to 13 give 1em. The value's length is not
        /// considered, so a formatted time gets the same size as a short count.
        /// </summary>
        string StatPanel(string StatValue, string StatName, string BackgroundColour, int NoCallCenters)
        {
            string sReturn = "";
            sReturn += "<td  width=\"33%\" align=\"center\" bgcolor=\"" + BackgroundColour + "\">";
            sReturn += "<div class=\"cell_spacing\">";
            double sizeStatValue = 6;
            if (NoCallCenters > 2) sizeStatValue = 13 / NoCallCenters;
            // Only more than 13 groups bring the integer division to 0; that case is raised to 1em
            // so the value still has a size.
            if (sizeStatValue == 0) sizeStatValue = 1;


            sReturn += "<span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + sizeStatValue + "em;\">" + StatValue + "</span>";
            // Name font: 2em for one or two groups, 1em for three or four, 0.7em for five or more;
            // the invariant culture keeps 0.7 written with a dot, as CSS needs.
            double sizeStatName = 2;
            if (NoCallCenters > 2) sizeStatName = 1;
            if (NoCallCenters > 4) sizeStatName = 0.7;
            sReturn += "<br><span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + sizeStatName.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em;\">" + StatName + "</span>";
            sReturn += "</div>";
            sReturn += "</td>";
            return sReturn;
        }



        /// <summary>
        /// Finds the description for the member named in a lambda such as () =&gt;
        /// stats.TotalCalls. The body is cast to MemberExpression, so any other body shape throws
        /// InvalidCastException; the first entry whose FieldName matches supplies Description, and
        /// no match returns an empty string.
        /// </summary>
        static string GetStatsticDescription<T>(Expression<Func<T>> expr, List<StatDescription> list)
        {
            var memberExpr = (MemberExpression)expr.Body;
            string MemberName = memberExpr.Member.Name;
            StatDescription sd = list.Find(t => t.FieldName == MemberName);

            if (sd != null) return sd.Description;
            else return "";

        }

        /// <summary>
        /// Returns the body markup: a full-size table with one cell per group, or the NotConnected
        /// markup when CheckWallboardStatus returns false.
        /// </summary>
        string WriteGroups(WallboardStats WallboardStats, bool ShowDescription)
        {

            if (CheckWallboardStatus(WallboardStats))
            {

                string sReturn = "";

                sReturn += "<table class=\"table_no_borders\" width=\"100%\" height=\"100%\"  cellspacing=\"0\" cellpadding=\"0\">";

                sReturn += "<tr>";

                // The division is done on integers before the conversion to double, so Math.Round
                // has nothing to round: 3 groups give 33% and 7 give 14%. An empty Groups list
                // divides by 1 and gives an empty row.
                double GroupWidth = 100 / Math.Max(WallboardStats.Groups.Count, 1);
                // GroupWidth already holds a whole number, so rounding and casting keep the same
                // value.
                int pcentWidth = (int)Math.Round(GroupWidth);

                foreach (Group g in WallboardStats.Groups)
                {
                    sReturn += "<td width=\"" + pcentWidth + "%\">";

                    sReturn += "<table class=\"table_no_borders\" width=\"100%\" height=\"100%\"  cellspacing=\"0\" bordercolor=\"fffff\" cellpadding=\"0\">";

                    //group heading
                    sReturn += "<tr height=\"25px\"><td>";
                    sReturn += "<div style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: 2em;\">" + WebUtility.HtmlEncode(g.Name) + "</div>";
                    sReturn += "</td></tr>";

                    int statHeight = 50;
                    int agentHeight = 50;

                    // With more than four groups the stats block drops to a quarter of the group
                    // height and the agent table gets three quarters.
                    if (WallboardStats.Groups.Count > 4)
                    {
                        statHeight = 25;
                        agentHeight = 75;
                    }

                    //call stats
                    sReturn += "<tr height=\"" + statHeight + "%\"><td>";
                    sReturn += "<table class=\"table_stat_spacing\" cellspacing=\"10px\" width=\"100%\" height=\"100%\"  >";

                    decimal abandonPercentage;
                    abandonPercentage = 0;

                    if (g.AbandonedCalls > 0 && g.TotalCalls > 0)
                        abandonPercentage = (decimal)g.AbandonedCalls / (decimal)g.TotalCalls;

                    sReturn += "<tr height=\"50%\">";
                    sReturn += StatPanel(CheckValue(g.TotalCalls), Translation.QT("Total Calls", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count);

                    // Abandoned calls are always shown on LowColour here, whatever their count.
                    sReturn += StatPanel(CheckValue(g.AbandonedCalls), Translation.QT("Abandoned Calls", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count);
                    // Longest current wait in the queue, formatted by FormatTime, also on
                    // LowColour.
                    sReturn += StatPanel(FormatTime(g.LongestCallWaitInQueue, false), Translation.QT("Longest Wait", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count);
                    
                    
                    sReturn += "</tr>";

                    sReturn += "<tr height=\"50%\">";

                    // The queued-calls cell takes its colour from GetGradedColour with
                    // HighCallCount as the threshold; average wait and average talk stay on
                    // LowColour.
                    string sBackgroundColour = GetGradedColour(g.CallsInQueue,_Settings.HighCallCount);



                    sReturn += StatPanel(CheckValue(g.CallsInQueue), Translation.QT("Queued Calls", false, "", ""), sBackgroundColour, WallboardStats.Groups.Count);

                    sReturn += StatPanel(FormatTime(g.AverageAnsweredWait, false), Translation.QT("Average Wait", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count);
                    sReturn += StatPanel(FormatTime(g.AverageTalk_Calc, false), Translation.QT("Average Talk", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count);
                    
                    sReturn += "</tr>";

                    sReturn += "</table>";
                    sReturn += "</td></tr>";


                    //agent panel
                    sReturn += "<tr height=\"" + agentHeight + "%\" valign=\"top\"><td style=\"padding-left: 10px;padding-right:10px;padding-top:10px;\">";

                    //scrollable active panel
                    sReturn += "<div style=\"height: 100%; width: 100%; display:inline-block; overflow-y:auto\">";
                    sReturn += "<table class=\"table_agent\" height=\"100%\"  width=\"100%\" border=\"1\" cellspacing=\"00\" bordercolor=\"#bdbdbd\" cellpadding=\"2\">";
                    // The six translated header columns follow the same order as the cells written
                    // for each agent below, so the two must change together.
                    sReturn += "<tr height=\"50px\" style=\"font-family: sans-serif; font-weight: bold; font-size: 12px; color: white;\" bgcolor=\"" + C_DARK_BLUE + "\"><td align=center>" + Translation.QT("Name", false, "", "") + "</td><td align=center>" + Translation.QT("Status", false, "", "") + "</td><td align=center>" + Translation.QT("ACD Calls", false, "", "") +  "</td><td align=center>" + Translation.QT("Outbound", false, "", "") + "</td><td align=center>" + Translation.QT("Average ACD Call Time", false, "", "") + "</td><td align=center>" + Translation.QT("Average Wrapup", false, "", "") + "</td></tr>";

                    foreach (Agent agent in g.Agents)
                    {
                        // Signed-out agents get no row; every other state is listed.
                        if (agent.State == AgentState.SignOut) continue;

                        string sBgColour = "";

                        // States other than Available, OnCall and WrapUp leave sBgColour empty,
                        // which writes an empty bgcolor attribute on the status cell.
                        switch (agent.State)
                        {
                            case AgentState.Available:
                                sBgColour = _Settings.LowColour;
                                break;
                            case AgentState.OnCall:
                                sBgColour = _Settings.HighColour;
                                break;
                            case AgentState.WrapUp:
                                sBgColour = C_WEB_BLUE;
                                break;
                        }

                        // Later checks override earlier ones: 16px for 1 or 2 groups, 14px for 3
                        // or 4, 12px for 5 or more, and 10px for a group with more than 10 agents.
                        int iFontSize = 16;

                        if (WallboardStats.Groups.Count > 2) iFontSize = 14;
                        if (WallboardStats.Groups.Count > 4) iFontSize = 12;
                        // g.Agents.Count still includes the signed-out agents skipped above, so
                        // the 10px size can apply even when ten or fewer rows are shown.
                        if (g.Agents.Count > 10) iFontSize = 10;


                        // Font size and colour are concatenated into the format string, and only
                        // the six cell values go through the {0} to {5} placeholders; the agent
                        // name is HTML-encoded.
                        sReturn += string.Format("<tr style=\"font-family: sans-serif; font-size: " + iFontSize + "px;\"><td align=center>{0}</td><td bgcolor=\"" + sBgColour + "\" align=center>{1}</td><td align=center>{2}</td><td align=center>{3}</td><td align=center>{4}</td><td align=center>{5}</td></tr>", WebUtility.HtmlEncode(agent.Name), GetStateString(agent.State), agent.AcdCalls, agent.OutgoingTotal, FormatTime(agent.AverageACDIncoming_Calc, false), FormatTime(agent.AverageWrapUp, false));
                    }

                    sReturn += "</table>";
                    sReturn += "</div>";
                    sReturn += "</td></tr>";


                    sReturn += "</table>";
                    sReturn += "</td>";
                }

                sReturn += "</tr>";

                sReturn += "</Table>";

                return sReturn;
            }
            else
            {
                // The page body is then only the NotConnected markup, with nothing from the
                // groups.
                return NotConnected(WallboardStats);
            }
        }
    }
}
