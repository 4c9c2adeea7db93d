/*
 * Renders queue statistics as an HTML grid and saves it as wallboard.html in the given directory.
 * The grid has a left column of row labels, then one column per group, and each row holds the same
 * statistic for every group. Generate wraps the markup returned by WriteGroups in the page shell,
 * copies any existing wallboard.html to wallboard.html.old, then overwrites wallboard.html.
 * WriteGroups uses the _Settings stored by the constructor for colours and thresholds and uses
 * inherited helpers for formatting. When CheckWallboardStatus rejects the stats it returns the
 * NotConnected markup instead, and failures are logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace VelsaDex
{
    class HTMLGeneratorGalnotecBasicQueue1 : HTMLGenerator
    {

        /// <summary>
        /// Consturor
        /// </summary>
        /// <param name="Settings"></param>
        public HTMLGeneratorGalnotecBasicQueue1(WallboardHostSettings Settings)
        {
            // These settings supply the Low and High colours and the wait-time and call-count
            // thresholds that WriteGroups uses to colour cells.
            this._Settings = Settings;
        }


        /// <summary>
        /// Generate Queue HTML
        /// </summary>
        public override void Generate(WallboardStats WallboardStats, Boolean ShowDescription, string Directory)
        {
            // Any exception while building or writing the page is caught below and logged with its
            // message only, so callers get no exception when the page cannot be produced.
            try
            {

                //crete HTML
                var body = new StringBuilder();
                body.Append("<html>");
                body.Append("<head>");
                body.Append("<style>");
                body.Append(".table_no_borders {border:0px solid #ffffff;  border-collapse: collapse;}");
                body.Append("</style>");
                body.Append("</head>");
                body.Append("<body style=\"font-family: sans-serif; font-size: 100%;\">");

                //write html
                body.Append(WriteGroups(WallboardStats, ShowDescription));

                body.Append("</body>");
                body.Append("</html>");

                //remove existing
                try
                {
                    // Paths are joined by plain string concatenation, so Directory must already
                    // end with a path separator. The existing page is copied, not moved, to
                    // wallboard.html.old, replacing any earlier copy. If the copy fails, the error
                    // is logged and the new page is still written.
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
                    // File.CreateText truncates any existing wallboard.html, and WriteLine writes
                    // the builder's text followed by a line break.
                    outputFile.WriteLine(body);
                }

                //clean up
                body = null;
            }
            catch (Exception e)
            {
                Logger.Log("HTMLGeneratorGalnotecBasicQueue1 Exception : " + e.Message);
            }
        }
    
        /// <summary>
        /// Convert results to HTML
        /// </summary>
        /// <param name="WallboardStats"></param>
        /// <param name="ShowDescription"></param>
        /// <returns></returns>
        private string WriteGroups(WallboardStats WallboardStats, Boolean ShowDescription)
        {
            // When CheckWallboardStatus returns false, the whole grid is skipped and the inherited
            // NotConnected markup becomes the page body.
            if (CheckWallboardStatus(WallboardStats))
            {

                string html = "";

                html += "<table class=\"table_no_borders\" width=\"100%\" height=\"100%\" cellspacing=\"0\" cellpadding=\"0\">";
                html += "<tr>";

                // Integer division, with one extra column for the labels: 3 groups give 100 / 4 =
                // 25 per column, and 2 groups give 33. The + 1 also keeps the divisor at least 1
                // with no groups, leaving only the label column at 100. Math.Round then has
                // nothing left to round.
                double tdWidth = 100 / ((WallboardStats.Groups.Count) + 1);
                int tdWidthInt = (int)Math.Round(tdWidth);

                html += "<td width=\"" + tdWidthInt.ToString() + "%\">";

                html += "<table width=\"100%\" height=\"100%\" >";
                // This blank first row matches the group-name row in each group column, so the
                // eight label rows below line up with the value rows. The labels must stay in the
                // same order as the values appended in the loop.
                html += "<tr height=\"5%\"><td nowrap><div style=\"text-align: center;font-family: sans-serif; font-weight: bold;\">&nbsp;</div></td></tr>";
                html += "<tr height=\"12%\" style=\"background-color:#dddddd;\"><td><div style=\"padding-left:10px; font-weight: bold;\">Average Talk Time</div></td></tr>";
                html += "<tr height=\"12%\"><td><div style=\"padding-left:10px; font-weight: bold;\">Agents Available</div></td></tr>";
                html += "<tr height=\"12%\" style=\"background-color:#dddddd; font-weight: bold;\"><td><div style=\"padding-left:10px;\">Average Queue Time</div></td></tr>";
                html += "<tr height=\"12%\"><td><div style=\"padding-left:10px; font-weight: bold;\">Abandoned Calls (%)</div></td></tr>";
                html += "<tr height=\"12%\" style=\"background-color:#dddddd; font-weight: bold;\"><td><div style=\"padding-left:10px;\">Answered Calls</div></td></tr>";
                html += "<tr height=\"12%\"><td><div style=\"padding-left:10px; font-weight: bold;\">Calls in Queue</div></td></tr>";
                html += "<tr height=\"12%\" style=\"background-color:#dddddd; font-weight: bold;\"><td><div style=\"padding-left:10px;\">Abandoned Calls</div></td></tr>";
                html += "<tr height=\"12%\"><td><div style=\"padding-left:10px; font-weight: bold;\">Busy Agents</div></td></tr>";
                html += "</table>";

                html += "</td>";

                foreach (var Group in WallboardStats.Groups)
                {

                    html += "<td width=\"" + tdWidthInt.ToString() + "%\">";
                    html += "<table class=\"table_spacing\" width=\"100%\" height=\"100%\"  >";

                    // Only the group name is HTML-encoded; the other cells hold counts or
                    // formatted times.
                    html += "<tr height=\"5%\"><td nowrap><div style=\"text-align: center;font-family: sans-serif; font-weight:bold;\">" + WebUtility.HtmlEncode(Group.Name) + "</div></td></tr>";

                    html += "<tr height=\"12%\" style=\"background-color:#efefef;\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center; \">" + FormatTime(Group.AverageTalk, false) + "</div></td></tr>";
                    
                    // The agents-available cell stays LowColour while at least one agent is free
                    // and turns HighColour when none are.
                    var AvailableColour = _Settings.LowColour;
                    if (Group.AgentsAvailable.Count == 0)
                        AvailableColour = _Settings.HighColour;
                    html += "<tr height=\"12%\" bgcolor=\"" + AvailableColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(Group.AgentsAvailable.Count) + "</div></td></tr>";
                    
                    
                    // The shade depends on how AverageWait compares with the HighWaitTime setting,
                    // as decided by the inherited GetGradedColour.
                    var QueueTimeColour = GetGradedColour(Group.AverageWait, _Settings.HighWaitTime);
                    html += "<tr height=\"12%\" bgcolor=\"" + QueueTimeColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + FormatTime(Group.AverageWait,false) + "</div></td></tr>";

                    decimal PercentAbandoned;
                    PercentAbandoned = default(decimal);
                    // The ratio stays zero unless both counts are positive, which avoids dividing
                    // by zero. Example: 3 abandoned of 20 total gives 0.15, which "P0" shows as 15
                    // percent.
                    if (Group.AbandonedCalls > 0 && Group.TotalCalls > 0)  PercentAbandoned = (decimal)Group.AbandonedCalls / (decimal)Group.TotalCalls;

                    // The ratio is scaled to a whole percentage and graded against 100, so 0.15
                    // becomes 15.
                    var AbandonedColour = GetGradedColour(System.Convert.ToInt32(PercentAbandoned * 100), 100);
                    html += "<tr height=\"12%\" bgcolor=\"" + AbandonedColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + PercentAbandoned.ToString("P0") + "</div></td></tr>";
                    
                    html += "<tr height=\"12%\" style=\"background-color:#efefef;\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(Group.AnsweredCalls) + "</div></td></tr>";
                    
                    var CallsQueuedColour = GetGradedColour(Group.CallsInQueue, _Settings.HighCallCount);
                    // An empty queue gets an empty bgcolor, so the cell keeps the table background
                    // whatever the graded colour was.
                    if(Group.CallsInQueue ==0) CallsQueuedColour = "";
                    html += "<tr height=\"12%\"  bgcolor=\"" + CallsQueuedColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(Group.CallsInQueue) + "</div></td></tr>";
                    
                    
                    // Abandoned calls are graded against the same HighCallCount threshold as
                    // queued calls.
                    var CallsAbndonedColour = GetGradedColour(Group.AbandonedCalls, _Settings.HighCallCount);
                    html += "<tr height=\"12%\"  bgcolor=\"" + CallsAbndonedColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(Group.AbandonedCalls) + "</div></td></tr>";
                    // Busy agents are counted from AgentsOnCall, and this cell gets no colour.
                    html += "<tr height=\"12%\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(Group.AgentsOnCall.Count) + "</div></td></tr>";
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
