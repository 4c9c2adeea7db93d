/*
 * Builds wallboard.html with one column per group. Each column shows agents as stacked coloured
 * bands, one per state, with each band's height proportional to how many of the group's agents are
 * in that state. Below the bands come cells for calls in queue, wait times, and abandoned and
 * answered calls. Generate wraps the markup from WriteGroups in the page shell, keeps the previous
 * page as wallboard.html.old and overwrites wallboard.html, logging failures instead of throwing.
 * WriteGroups uses GetHeader, inherited helpers for agent rows, times and graded colours, and the
 * _Settings stored by the constructor. When ShowDescription is set, translated labels are added.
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

    class HTMLGeneratorLanvoLio : HTMLGenerator
    {

        /// <summary>
        /// Consturor
        /// </summary>
        /// <param name="Settings"></param>
        public HTMLGeneratorLanvoLio(WallboardHostSettings Settings)
        {
            // These settings supply the Low, Med and High colours and the HighWaitTime threshold
            // used in WriteGroups.
            this._Settings = Settings;
        }


        /// <summary>
        /// Generate Queue HTML
        /// </summary>
        public override void Generate(WallboardStats WallboardStats, Boolean ShowDescription, string Directory)
        {
            try
            {

                //crete HTML
                var body = new StringBuilder();
                body.Append("<html>");
                body.Append("<head>");
                body.Append("<style>");
                body.Append("</style>");
                body.Append("</head>");
                body.Append("<body style=\"font-family: sans-serif; font-size: 62.5%;\">");

                //write html
                body.Append(WriteGroups(WallboardStats, ShowDescription));

                body.Append("</body>");
                body.Append("</html>");

                //remove existing
                try
                {
                    // Paths are concatenated, so Directory must end with a separator. The old page
                    // is copied over any earlier wallboard.html.old, and a copy failure is only
                    // logged before the new page is written.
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
                    // CreateText truncates the existing file before the markup and a trailing line
                    // break are written.
                    outputFile.WriteLine(body);
                }

                //clean up
                body = null;
            }
            catch (Exception e)
            {
                // Exceptions from building or writing the page are logged with their message only
                // and not rethrown.
                Logger.Log("HTMLGeneratorLanvoLio Exception : " + e.Message);
            }
        }
    
        /// <summary>
        /// Get Agents Header
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private string GetHeader(string state)
        {
            // Returns one small-font row: the state label in the first cell, followed by five
            // centred 15px header cells filled from the literal strings passed to string.Format.
            return string.Format("<tr style=\"font-size: 7pt\" height=\"30px\"><td>{0}</td><td width=\"15px\" align=\"center\">{1}</td><td width=\"15px\" align=\"center\">{2}</td><td width=\"15px\" align=\"center\">{3}</td><td width=\"15px\" align=\"center\">{4}</td><td width=\"15px\" align=\"center\">{5}</td></tr>", state, "ACD", "IE", "IG", "OE", "OG");
        }

        /// <summary>
        /// Convert results to HTML
        /// </summary>
        /// <param name="WallboardStats"></param>
        /// <param name="ShowDescription"></param>
        /// <returns></returns>
        private string WriteGroups(WallboardStats WallboardStats, Boolean ShowDescription)
        {
            // When the stats fail CheckWallboardStatus, the inherited NotConnected markup replaces
            // all group columns.
            if (CheckWallboardStatus(WallboardStats))
            {

                string html = "";

                html += "<table width=\"100%\" height=\"100%\"  >";
                html += "<tr>";
                foreach (var Group in WallboardStats.Groups)
                {
                    // Integer division, repeated for every group although the result never
                    // changes: 3 groups give 33 per column. The loop only runs when there is at
                    // least one group, so the divisor is never zero.
                    double tdWidth = 100 /WallboardStats.Groups.Count;
                    int tdWidthInt = (int)Math.Round(tdWidth);

                    html += "<td width=\""+ tdWidthInt.ToString() +"%\">";
                    html += "<table width=\"100%\" height=\"100%\" cellspacing=\"0\" bordercolor=\"#ffffff\" cellpadding=\"5\">";

                    // The rows of this column table take 1% for the group name, 74% for the agent
                    // bands, 5% for queue statistics and 10% for abandoned and answered
                    // statistics.
                    html += "<tr height=\"1%\"><td>";
                    html += "<div style=\"text-align: center;font-family: sans-serif; font-weight: bold;\">" + WebUtility.HtmlEncode(Group.Name) + "</div>";
                    html += "</td></tr>";

                     html += "<tr height=\"74%\"><td>";
                    html += "<table style=\"font-family: sans-serif; font-size: 80%;\" width=\"100%\" height=\"100%\"  cellspacing=\"2\" bordercolor=\"#ffffff\" cellpadding=\"10\">";

                    int AgAvail = Group.AgentsAvailable.Count;
                    int AgOnCall = Group.AgentsOnCall.Count;
                    int AgOnWrapUp = Group.AgentsWrapUp.Count;
                    int AgOnUnavailable = Group.AgentsUnavailable.Count;
                    int AgOnSignedout = Group.AgentsSignedout.Count;
                    // Band heights are shares of TotalAgents, so they fill the band area only when
                    // TotalAgents matches the five list counts combined.
                    int noAgents = Group.TotalAgents; 
                    string description;


                    // With no agents, the band table stays empty, which also avoids dividing by
                    // zero.
                    if (noAgents != 0)
                    {
                        // Each state gets its share of 100%. With 8 agents, each agent is worth
                        // 12.5: 3 available gives 37.5, rounded to 38, and 1 on call gives 12.5,
                        // rounded to 12, because Math.Round takes halves to the even number. The
                        // rounded heights need not add up to 100.
                        double heigthPerAgent = 100.0 / noAgents;
                        int AgAvailHeight = (int)Math.Round(AgAvail * heigthPerAgent);
                        int AgOnCallHeight = (int)Math.Round(AgOnCall * heigthPerAgent);
                        int AgOnWrapUpHeight = (int)Math.Round(AgOnWrapUp * heigthPerAgent);
                        int AgOnUnavailableHeight = (int)Math.Round(AgOnUnavailable * heigthPerAgent);
                        int AgOnSignedoutHeight = (int)Math.Round(AgOnSignedout * heigthPerAgent);

                        string headers = "";

                        // A band is drawn only when its rounded height is non-zero, so a state
                        // whose share rounds to 0 is left out even though it has agents. For
                        // example, 1 agent of 250 gives 0.4, which rounds to 0.
                        if (AgAvailHeight != 0)
                        {
                            html += "<tr bgcolor=\""+ _Settings.LowColour +"\" height=\"" + AgAvailHeight.ToString() + "%\"><td valign=top>";
                            html += "<table width=\"100%\" style=\"font-family: sans-serif; font-size: 100%;\" >";

                            // In the Available band, the translated state name goes into the
                            // GetHeader row. The other bands put their name in a small span above
                            // their agent table.
                            if (ShowDescription) html += GetHeader(Translation.QT("Available", false, "", ""));

                            foreach (var agent in Group.AgentsAvailable)
                            {
                                // Agent rows come from the inherited GetAgentHtml, one call per
                                // agent in the list.
                                html += GetAgentHtml(agent);
                            }

                            html += "</table>";
                            html += "</td></tr>";
                        }


                        if (AgOnCallHeight != 0)
                        {
                            // The on-call band uses a fixed blue, wrap-up uses MedColour, and the
                            // unavailable and signed-out bands share C_WEB_GREY_2. Bands stack
                            // from the top in the order they are appended here.
                            html += "<tr bgcolor=\"#5C85FF\" height=\"" + AgOnCallHeight.ToString() + "%\"><td valign=top>";
                            if (ShowDescription) html += "<span style=\"font-size: 7pt\">" + Translation.QT("On-Call", false, "", "") + "</span>";

                            html += "<table width=\"100%\" style=\"font-family: sans-serif; font-size: 100%;\" >";

                            if (ShowDescription) html += headers;

                            foreach (var agent in Group.AgentsOnCall)
                            {
                                html += GetAgentHtml(agent);
                            }

                            html += "</table>";
                            html += "</td></tr>";
                        }


                        if (AgOnWrapUpHeight != 0)
                        {
                            html += "<tr bgcolor=\""+ _Settings.MedColour +"\" height=\"" + AgOnWrapUpHeight.ToString() + "%\"><td valign=top>";
                            if (ShowDescription) html += "<span style=\"font-size: 7pt\">" + Translation.QT("Wrap up", false, "", "") + "</span>";

                            html += "<table width=\"100%\" style=\"font-family: sans-serif; font-size: 100%;\" >";

                            if (ShowDescription) html += headers;

                            foreach (var agent in Group.AgentsWrapUp)
                            {
                                html += GetAgentHtml(agent);
                            }

                            html += "</table>";
                            html += "</td></tr>";
                        }

                        if (AgOnUnavailableHeight != 0)
                        {
                            html += "<tr bgcolor=\""+ C_WEB_GREY_2 +"\" height=\"" + AgOnUnavailableHeight.ToString() + "%\"><td valign=top>";
                            if (ShowDescription) html += "<span style=\"font-size: 7pt\">" + Translation.QT("Unavailable", false, "", "") + "</span>";

                            html += "<table width=\"100%\" style=\"font-family: sans-serif; font-size: 100%;\" >";

                            if (ShowDescription) html += headers;

                            foreach (var agent in Group.AgentsUnavailable)
                            {
                                html += GetAgentHtml(agent);
                            }

                            html += "</table>";
                            html += "</td></tr>";
                        }

                        if (AgOnSignedoutHeight != 0)
                        {
                            html += "<tr bgcolor=\""+ C_WEB_GREY_2 +"\" height=\"" + AgOnSignedoutHeight.ToString() + "%\"><td valign=top>";
                            if (ShowDescription) html += "<span style=\"font-size: 7pt\">" + Translation.QT("Signed Out", false, "", "") + "</span>";

                            html += "<table width=\"100%\" style=\"font-family: sans-serif; font-size: 100%;\" >";

                            if (ShowDescription) html += headers;

                            foreach (var agent in Group.AgentsSignedout)
                            {
                                html += GetAgentHtml(agent);
                            }

                            html += "</table>";
                            html += "</td></tr>";
                        }

                    }

                    // Closes the band table and the 74% row that were opened before the agent
                    // counts were read.
                    html += "</table>";
                    html += "</td></tr>";



                    //calls in queue and average wait

                    html += "<tr height=\"5%\"><td>";
                    html += "<table width=\"100%\" height=\"100%\"  cellspacing=\"1\"  cellpadding=\"10\">";
                    html += "<tr height=\"100%\">";

                    // description is cleared once here. When ShowDescription is false it stays
                    // empty for every cell below; when true, each cell's text is assigned just
                    // before that cell is appended.
                    description = "";
                    if (ShowDescription) description = "<br><span style=\"font-size: 7pt\">" + Translation.QT("Calls in Queue", false, "", "") + "</span>";
                    html += "<td width=\"50%\" title=\"Calls in Queue\" bgcolor=\"#5C85FF\">" + CheckValue(Group.CallsInQueue) + description + "</td>";


                    // The average wait, abandoned wait and answered wait cells are all graded
                    // against the same HighWaitTime setting.
                    var WaitTimeColour = GetGradedColour(Group.AverageWait, _Settings.HighWaitTime);
                    if (ShowDescription) description = "<br><span style=\"font-size: 7pt\">" + Translation.QT("Average Queue Wait", false, "", "") + "</span>";
                    html += "<td width=\"50%\" title=\"Average Queue Wait\" bgcolor=\"" + WaitTimeColour + "\">" + FormatTime(Group.AverageWait, false) + description + "</td>";
                    html += "</tr>";
                    html += "</table>";
                    html += "</td></tr>";

                    //Abandoned
                    html += "<tr height=\"10%\"><td>";
                    // This text is only read by the abandoned-calls cell further down, so it must
                    // stay ahead of that cell even though table markup comes in between.
                    if (ShowDescription) description = "<br><span style=\"font-size: 7pt\">" + Translation.QT("Abandoned Calls", false, "", "") + " </span>";
                    html += "<table width=\"100%\" height=\"100%\"  cellspacing=\"1\"  cellpadding=\"10\">";
                    html += "<tr bgcolor=\"#5C85FF\" height=\"50%\">";
                    var AbandonedColour = _Settings.LowColour;
                    // Any abandoned call at all turns the cell HighColour; zero abandoned calls
                    // keeps LowColour.
                    if (Group.AbandonedCalls > 0)
                        AbandonedColour = _Settings.HighColour;
                    html += "<td width=\"50%\" title=\"Abandoned Calls\" bgcolor=\"" + AbandonedColour + "\">" + CheckValue(Group.AbandonedCalls) + description + "</td>";

                    var AbandonedWaitColour = _Settings.LowColour;
                    AbandonedWaitColour = GetGradedColour(Group.AverageAbandonedWait, _Settings.HighWaitTime);
                    if (ShowDescription) description = "<br><span style=\"font-size: 7pt\">" + Translation.QT("Abandoned Average Wait", false, "", "") + "</span>";
                    html += "<td width=\"50%\" title=\"Abandoned Average Wait\" bgcolor=\"" + AbandonedWaitColour + "\">" + FormatTime(Group.AverageAbandonedWait, false) + description + "</td>";
                    html += "</tr>";

                    if (ShowDescription) description = "<br><span style=\"font-size: 7pt\">" + Translation.QT("Answered Calls", false, "", "") + "</span>";
                    // Answered calls get the same fixed blue as calls in queue, with no grading.
                    html += "<tr bgcolor=\"#5C85FF\" height=\"50%\">";
                    html += "<td width=\"50%\"  title=\"Answered Calls\" bgcolor=\"#5C85FF\">" + CheckValue(Group.AnsweredCalls) + description + "</td>";

                    var AnsweredWaitColour = _Settings.LowColour;
                    AnsweredWaitColour = GetGradedColour(Group.AverageAnsweredWait, _Settings.HighWaitTime);
                    if (ShowDescription) description = "<br><span style=\"font-size: 7pt\">" + Translation.QT("Answered Average Wait", false, "", "") + "</span>";
                    html += "<td width=\"50%\" title=\"Answered Average Wait\" bgcolor=\"" + AnsweredWaitColour + "\">" + FormatTime(Group.AverageAnsweredWait, false) + description + "</td>";
                    html += "</tr>";
                    html += "</table>";
                    html += "</td></tr>";

                    // Closes the group's column table that was opened at the top of the loop,
                    // before the group's td is closed.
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
