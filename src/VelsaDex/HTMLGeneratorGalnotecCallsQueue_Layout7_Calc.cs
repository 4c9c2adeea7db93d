/*
 * Builds a call-centre wallboard page as HTML and writes it to wallboard.html in the given
 * directory, first copying any existing page to wallboard.html.old. Generate sizes the circular
 * gauges from the group count, writes the page head and styles, and takes the body from
 * WriteGroups. For each group, WriteGroups emits two rows of stat cells from StatPanel, two
 * percentage gauges from WriteGraphs, an agent table, and a calls table that can carry saved CRM
 * contact images. Generate sets the _Directory field and the gauge size fields, and WriteGroups
 * and WriteGraphs read them, so those methods are meant to run from inside Generate.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Drawing;

namespace VelsaDex
{
    /// <summary>
    /// One instance keeps its gauge size between calls, so the same object should be reused across
    /// refreshes for the cache in iGuageCountConfigured to work.
    /// </summary>
    class HTMLGeneratorGalnotecCallsQueue_Layout7_Calc : HTMLGenerator
    {
        /// <summary>
        /// Group count the current GuageWidth and GuageHeight were computed for. It starts at 0, so
        /// a first call with zero groups skips the resize and keeps the 300 default.
        /// </summary>
        int iGuageCountConfigured = 0;
        /// <summary>
        /// Pixel size handed to CircleGuageSVG.RenderGuage for both gauges of every group.
        /// </summary>
        int GuageWidth = 300;
        int GuageHeight = 300;
        /// <summary>
        /// Set by Generate on each call; the CRM photo and icon files are saved under it so that
        /// the relative img src values in the page find them next to wallboard.html.
        /// </summary>
        string _Directory = "";

        /// <summary>
        /// Page, group panel and gauge cell backgrounds, used as CSS colours and bgcolor values
        /// throughout the markup.
        /// </summary>
        String C_MAIN_BACKGROUND = "#003399";
        String C_GROUP_BACKGROUND = "#0f4dbe";
        String C_GRAPH_BACKGROUND = "#1e1b6e";

        public HTMLGeneratorGalnotecCallsQueue_Layout7_Calc(WallboardHostSettings Settings)
        {
            _Settings = Settings;
        }

        /// <summary>
        /// Text for HTML element content and attributes; null becomes an empty string before
        /// encoding, so callers can pass unchecked fields.
        /// </summary>
        private static string Html(string value)
        {
            return WebUtility.HtmlEncode(value ?? "");
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted JavaScript string that itself sits in a
        /// double-quoted onclick attribute. Backslashes are doubled first so the backslashes added
        /// for quotes and line breaks are not doubled again. The HTML encoding is undone by the
        /// browser before the script runs, so for example O'Neil becomes O\'Neil and then
        /// O\&amp;#39;Neil in the markup.
        /// </summary>
        private static string JsAttr(string value)
        {
            string js = (value ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
            return WebUtility.HtmlEncode(js);
        }

        /// <summary>
        /// Errors anywhere in building or writing the page are logged and not rethrown, so a failed
        /// refresh leaves whatever wallboard.html is already on disk.
        /// </summary>
        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            _Directory = Directory;
            try
            {



                // Gauge size is only recomputed when the number of groups changes since the last
                // call.
                if (WallboardStats.Groups.Count != iGuageCountConfigured)
                {
                    GuageWidth = 300;
                    GuageHeight = 300;
                    // Multiplication comes before the integer division, so 3 groups give 300*3/9 =
                    // 100 px, 4 give 133 and 5 give 166. From 6 groups the next rule replaces
                    // this: 6 give 300*6/20 = 90 px and 10 give 150. One or two groups keep 300.
                    if (WallboardStats.Groups.Count > 2)
                    {
                        GuageWidth = 300 * WallboardStats.Groups.Count / 9;
                        GuageHeight = 300 * WallboardStats.Groups.Count / 9;
                    }
                    if (WallboardStats.Groups.Count > 5)
                    {
                        GuageWidth = 300 * WallboardStats.Groups.Count / 20;
                        GuageHeight = 300 * WallboardStats.Groups.Count / 20;
                    }
                    iGuageCountConfigured = WallboardStats.Groups.Count;
                }

                // The whole page is built in memory and written in one step at the end.
                StringBuilder sbHTML = new StringBuilder();
                sbHTML.Append("<html>");
                sbHTML.Append("<head>");
                sbHTML.Append("<meta http-equiv=\"X-UA-Compatible\" >");    // this is for IE9
                sbHTML.Append("<meta http-equiv=\"Cache-Control\" content=\"no-store\" />");


                sbHTML.Append("<style>");
                sbHTML.Append(".table_no_borders {border:0px hidden  #ffffff;   border-spacing:10px;}");
                sbHTML.Append(".table_stat_spacing {border:0px solid #ffffff;   border-spacing: 10px;  border-collapse: separate }");
                sbHTML.Append(".table_agent {border:1px solid #bdbdbd; }");
                sbHTML.Append(".button { width: 115px;height: 25px; padding: 10px;text-align: center; text-decoration:none; border-radius: 5px;color: white; font-weight: bold; margin:5px;}");
                sbHTML.Append(".red { background-color: red;}");
                sbHTML.Append(".green { background-color: #00FF00; }");
                sbHTML.Append("span {font-family: sans-serif; font-size: 100%; }");



                sbHTML.Append("</style>");
                sbHTML.Append("</head>");

                sbHTML.Append("<body style=\"font-family: sans-serif; font-size: 100%; margin:0; padding:0\">");
                // WriteGroups returns either the group tables or the not-connected output, and
                // both go straight into the body.
                sbHTML.Append(WriteGroups(WallboardStats, ShowDescription, Directory));
                sbHTML.Append("</body>");
                sbHTML.Append("</html>");

                // The copy overwrites any older .old file. A failed copy is only logged, and the
                // new page is still written.
                try
                {
                    // Directory is joined to the file name with plain concatenation, so it has to
                    // end with a path separator.
                    if (File.Exists(Directory + @"wallboard.html")) File.Copy(Directory + @"wallboard.html", Directory + @"wallboard.html.old", true);
                }
                catch
                {
                    Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Problem removing old wallboard");
                }

                // File.CreateText truncates or creates the file, and disposing the writer flushes
                // the page to disk.
                using (StreamWriter outputFile = File.CreateText(Directory + @"wallboard.html"))
                {
                    outputFile.WriteLine(sbHTML);
                }

                sbHTML = null;

            }
            catch (Exception ex)
            {
                Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Exception : " + ex.Message);
            }

        }

        /// <summary>
        /// Returns one table cell holding a large value over a smaller caption. Text sizes shrink
        /// as the group count grows so that several groups fit on one screen.
        /// </summary>
        string StatPanel(string StatValue, string StatName, string BackgroundColour, int NoCallCenters, string fontColor = "#000000")
        {
            string sResult = "";

            // The panel's background colour comes from the caller, which is how the high, low and
            // graded colours reach each stat.
            sResult += "<td width=\"25%\" width=\"100%\" align=\"center\" bgcolor=\"" + BackgroundColour + "\">";

            sResult += "<div class=\"cell_spacing\">";

            double fStatSize = 6;
            // 13 / NoCallCenters is integer division, done before the result is stored in the
            // double. So 3 groups give 4em, 4 give 3em, 5 and 6 give 2em, and 7 to 13 give 1em.
            // From 14 groups the result is 0, which is raised to 1em.
            if (NoCallCenters > 2) fStatSize = 13 / NoCallCenters;
            if (fStatSize == 0) fStatSize = 1;

            // Long values such as formatted times get half the size. With one group, a value like
            // 00:05:12 has 8 characters, so 6em becomes 3em.
            if (StatValue.Length > 4) fStatSize /= 2;

            // InvariantCulture keeps a decimal point in the CSS size, such as 1.5em, on systems
            // whose culture uses a comma.
            sResult += "<span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + fStatSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em; Color:" + fontColor + "\">" + StatValue + "</span>";

            // Caption size is 1.0em for up to two groups, 0.7em for three or four, and 0.5em from
            // five.
            double fStatNameSize = 1.0;
            if (NoCallCenters > 2) fStatNameSize = 0.7;
            if (NoCallCenters > 4) fStatNameSize = 0.5;

            sResult += "<br>";
            sResult += "<span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + fStatNameSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em; Color:" + fontColor + "\">" + StatName + "</span>";

            sResult += "</div>";

            sResult += "</td>";


            return sResult;
        }

        /// <summary>
        /// Returns a table with two gauge cells side by side: the group's percentage of calls
        /// answered within the configured time, and its percentage of agents available.
        /// </summary>
        String WriteGraphs(Group _Group, int iGroupNumber, string Directory, int iGroupCount)
        {
            String table = "";

            // With several groups the gauges get their own outer frame in the page background
            // colour, because they are placed in a separate cell beside the stats panel. The
            // matching closing tags are added at the end only under the same condition.
            if (iGroupCount > 1)
            {
                table += "<table class=\"table_stat_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_MAIN_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";
                table += "<tr>";
                table += "<td>";
                table += "<table class=\"table_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";
            }

            else
                table = "<table class=\"table_stat_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";


            table += "<tr>";


            table += "<td width=\"50%\" style=\"background-color:" + C_GRAPH_BACKGROUND + ";\" >";
            table += "<table width=\"100%\" height=\"100%\">";

            table += "<tr>";
            table += "<td style=\"text-align: center; vertical-align:bottom\" >";

            // The caption shows the configured answer-time threshold, which is presumably the
            // limit the percentage below was counted against.
            table += "<span style=\"font-size: 16pt; font-weight:bold; color: #ffffff;\">" + Translation.QT("Calls answered under :", false, "", "") + " " + _Settings.CallAnswerTime.ToString() + " " + Translation.QT("seconds", false, "", "") + "</span>";

            table += "</td>";
            table += "</tr>";

            table += "<tr>";
            table += "<td style=\"text-align: center;\">";



            // The gauge takes an integer percentage, so the group's value is converted to int
            // before rendering.
            table += CircleGuageSVG.RenderGuage(Convert.ToInt32(_Group.CallsAnsweredWithinXSecPercentage),
                                                                  GuageWidth,
                                                                  GuageHeight,
                                                                  Color.MidnightBlue,
                                                                  Color.CornflowerBlue,
                                                                  Color.MidnightBlue,
                                                                  CircleGuageSVG.SVGGuageType.PercentCircle);
            table += "</td>";
            table += "</tr>";


            table += "</table>";

            table += "</td>";

            // Both counts must be non-zero, so a group with no agents shows 0% instead of dividing
            // by zero. For example, 3 of 8 agents available gives 37.5, which Convert.ToInt32
            // rounds to the even value 38.
            decimal fAvailable = 0;
            if (_Group.AgentsAvailable.Count > 0 && _Group.Agents.Count > 0)
            {
                fAvailable = (decimal)_Group.AgentsAvailable.Count / (decimal)_Group.Agents.Count * 100;
            }

            table += "<td width=\"50%\" style=\"background-color:" + C_GRAPH_BACKGROUND + ";\" >";
            table += "<table width=\"100%\" height=\"100%\">";

            table += "<tr>";
            table += "<td style=\"text-align: center; vertical-align:bottom\" >";

            table += "<span style=\"font-size: 16pt; font-weight:bold; color: #ffffff;\">" + Translation.QT("Agents Available", false, "", "") + "</span>";

            table += "</td>";
            table += "</tr>";

            table += "<tr>";
            table += "<td style=\"text-align: center; \">";



            table += CircleGuageSVG.RenderGuage(Convert.ToInt32(fAvailable),
                                                    GuageWidth,
                                                    GuageHeight,
                                                    Color.MidnightBlue,
                                                    Color.CornflowerBlue,
                                                    Color.MidnightBlue,
                                                    CircleGuageSVG.SVGGuageType.PercentCircle);
            table += "</td>";
            table += "</tr>";

            table += "</table>";
            table += "</td>";

            // Closes the row that holds the two gauge cells.
            table += "</tr>";                  // Outer Table 

            if (iGroupCount > 1)
            {
                table += "</table>";
                table += "</td>";
                table += "</tr>";
            }
            table += "</table>";

            return table;
        }

        /// <summary>
        /// Builds the body of the page: one row per shown group, with the stats and gauges on the
        /// left and the agent and call lists on the right. When CheckWallboardStatus fails, the
        /// NotConnected output is returned instead.
        /// </summary>
        String WriteGroups(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {

            if (CheckWallboardStatus(WallboardStats))
            {
                String table = "";
                table += "<table class=\"table_no_borders\" style=\"background-color:" + C_MAIN_BACKGROUND + ";\" width=\"100%\" height=\"100%\" cellspacing=\"0\" cellpadding=\"0\">";

                double gHeight = 100 / Math.Max(WallboardStats.Groups.Count, 1);
                int gHeightInt = (int)Math.Round(gHeight);

                // Group index passed to WriteGraphs. Groups skipped by the filter do not advance
                // it.
                int i = 0;

                // Layout choices below use the total WallboardStats.Groups.Count, not the number
                // of groups left after filtering.
                foreach (Group _Group in WallboardStats.Groups)
                {
                    // FilterCallCenters is one string, and a group is shown when its name appears
                    // anywhere within it. An empty filter shows every group.
                    if (_Settings.FilterCallCenters != "")
                    {
                        // Only show the selected group
                        if (!_Settings.FilterCallCenters.Contains(_Group.Name)) continue;
                    }

                    table += "<tr width=\"100%\">";
                    table += "<td width=\"50%\">";
                    table += "<table class=\"table_no_borders\" style=\"background-color:" + C_MAIN_BACKGROUND + ";\" width=\"100%\" height=\"100%\" cellspacing=\"15\" cellpadding=\"0\">";   //  Outer Table 




                    table += "<tr>";
                    table += "<td>";
                    table += "<table class=\"table_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";



                    // With several groups, the group name gets a heading row across both columns
                    // of the stats panel. With exactly one group it goes into a leading cell of
                    // the first stats row.
                    if (WallboardStats.Groups.Count > 1)
                    {
                        table += "<tr>";

                        table += "<td colspan=\"2\"><span style=\"font-size: 24pt; font-weight:bold; color: #ffffff;\">" + Html(_Group.Name) + "</span></td>";

                        table += "</tr>";
                    }

                    table += "<tr id=\"test5\">";

                    if (WallboardStats.Groups.Count == 1)
                    {
                        table += "<td>";
                        table += "<span style=\"font-size: 24pt; font-weight:bold; color: #ffffff;\">" + Html(_Group.Name) + "</span>";
                        table += "</td>";
                    }


                    // First row: total calls, abandoned calls, average talk time and agents
                    // available. The abandoned panel switches to HighColour once any call has been
                    // abandoned.
                    table += StatPanel(CheckValue(_Group.TotalCalls), Translation.QT("Total Calls", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count, "#000000");

                    string sAbandonedColour = _Settings.LowColour;
                    if (_Group.AbandonedCalls > 0) sAbandonedColour = _Settings.HighColour;
                    table += StatPanel(CheckValue(_Group.AbandonedCalls), Translation.QT("Abandoned Calls", false, "", ""), sAbandonedColour, WallboardStats.Groups.Count, "#000000");
                    table += StatPanel(FormatTime(_Group.AverageTalk_Calc, false), Translation.QT("Average Talk", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count, "#000000");
                    table += StatPanel(CheckValue(_Group.AgentsAvailable.Count), Translation.QT("Agents Available", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count, "#000000");


                    table += "</tr>";


                    table += "<tr id=\"test2\">";

                    // With exactly one group, the second row gets an extra enclosing cell, opened
                    // here and closed after the four panels.
                    if (WallboardStats.Groups.Count == 1) table += "<td id=\"test\">";

                    // Queue length and average answered wait are coloured by GetGradedColour
                    // against the configured high thresholds. Longest wait always uses LowColour,
                    // and agents busy always uses HighColour with white text.
                    string sQueueColour = GetGradedColour(_Group.CallsInQueue, _Settings.HighCallCount);
                    table += StatPanel(CheckValue(_Group.CallsInQueue), Translation.QT("Queued Calls", false, "", ""), sQueueColour, WallboardStats.Groups.Count,"#000000");
                    string sAvgWaitColour = GetGradedColour(_Group.AverageAnsweredWait, _Settings.HighWaitTime);
                    table += StatPanel(FormatTime(_Group.AverageAnsweredWait, false), Translation.QT("Average Wait", false, "", ""), sAvgWaitColour, WallboardStats.Groups.Count, "#000000");
                    table += StatPanel(FormatTime(_Group.LongestWaitTime_Calc, false), Translation.QT("Longest Wait", false, "", ""), _Settings.LowColour, WallboardStats.Groups.Count, "#000000");
                    table += StatPanel(CheckValue(_Group.AgentsOnCall.Count), Translation.QT("Agents Busy", false, "", ""), _Settings.HighColour, WallboardStats.Groups.Count, "#ffffff");




                    if (WallboardStats.Groups.Count == 1) table += "</td>";
                    table += "</tr>";


                    table += "</table>";

                    table += "</td>";




                    // With one group, the gauges go into a new row under the stats panel, inside
                    // the same outer table. With several groups they go into their own cell to the
                    // right, further below.
                    if (WallboardStats.Groups.Count == 1)
                    {
                        table += "</tr>";
                        table += "<tr>";
                        table += "<td>";
                        table += WriteGraphs(_Group, i, Directory, WallboardStats.Groups.Count);
                    }

                    // Closes the outer table's current row: the stats row, or the gauge row when
                    // there is only one group.
                    table += "</tr>";                  // Outer Table 

                    table += "</table>";
                    table += "</td>";

                    if (WallboardStats.Groups.Count > 1)
                    {
                        table += "<td>";
                        table += WriteGraphs(_Group, i, Directory, WallboardStats.Groups.Count);
                        table += "</td>";
                    }



                    // The right-hand column lists the group's agents and then its calls.
                    table += "<td width=\"50%\" valign=\"top\" style=\"padding-top:15px;padding-right:15px;\">";
                    table += "<table class=\"table_spacing\" style=\"border:1px solid;" + C_GRAPH_BACKGROUND + ";\" bordercolor=\"" + C_GROUP_BACKGROUND + "\"  width=\"100%\" border=\"1\" cellspacing=\"00\"  bgcolor=\"ffffff\">";
                    // Two header rows: the first groups the six columns in pairs under Agent,
                    // Calls and Average, and the second names each column.
                    table += "<tr valign=\"top\" height=\"30px\" style=\"font-family: sans-serif; font-weight: bold; font-size: 12px; color: white; vertical-align:middle;\" bgcolor=\"" + C_DARK_BLUE + "\"><td colspan=\"2\" align=center>" + Translation.QT("Agent", false, "", "") + "</td><td colspan=\"2\" align=center>" + Translation.QT("Calls", false, "", "") + "</td><td colspan=\"2\" align=center>" + Translation.QT("Average", false, "", "") + "</td></tr>";
                    table += "<tr valign=\"top\" height=\"30px\" style=\"font-family: sans-serif; font-weight: bold; font-size: 12px; color: white; vertical-align:middle;\" bgcolor=\"" + C_DARK_BLUE + "\"><td align=center>" + Translation.QT("Name", false, "", "") + "</td><td align=center>" + Translation.QT("Status", false, "", "") + "</td><td align=center>" + Translation.QT("In", false, "", "") + "</td><td align=center>" + Translation.QT("Out", false, "", "") + "</td><td align=center>" + Translation.QT("Call Time", false, "", "") + "</td><td align=center>" + Translation.QT("Wrapup", false, "", "") + "</td></tr>";


                    foreach (Agent _Agent in _Group.Agents)
                    {
                        String colour = "";
                        // Only Available, OnCall and WrapUp agents get a row colour. For any other
                        // state the colour stays empty, which writes bgcolor="".
                        switch (_Agent.State)
                        {
                            case AgentState.Available:
                                colour = _Settings.LowColour;
                                break;
                            case AgentState.OnCall:
                                colour = _Settings.HighColour;
                                break;
                            case AgentState.WrapUp:
                                colour = C_WEB_BLUE;
                                break;
                        }
                        // The checks run in order and the last match wins. A group with more than
                        // 10 agents always gets 10px, and otherwise 3 to 4 groups give 14px and 5
                        // or more give 12px.
                        int iFontSize = 16;
                        if (WallboardStats.Groups.Count > 2) iFontSize = 14;
                        if (WallboardStats.Groups.Count > 4) iFontSize = 12;
                        if (_Group.Agents.Count > 10) iFontSize = 10;

                        // The agent name is HTML-encoded. The state text comes from
                        // GetStateString, and the counts and times are formatted values.
                        table += String.Format("<tr bgcolor=\"" + colour + "\" height=\"30px\" style=\"font-family: sans-serif; font-size: " + iFontSize.ToString() + "px;\"><td align=center>{0}</td><td  align=center>{1}</td><td align=center>{2}</td><td align=center>{3}</td><td align=center>{4}</td><td align=center>{5}</td></tr>", Html(_Agent.Name), GetStateString(_Agent.State), _Agent.AcdCalls, _Agent.OutgoingTotal, FormatTime(_Agent.AverageACDIncoming_Calc, false), FormatTime(_Agent.AverageWrapUp, false));
                    }






                    table += "</table>";

                    table += "<br>";




                    // Call list for the group, one row per call, showing its state, caller number
                    // and any matched CRM contact.
                    table += "<table class=\"table_spacing\" style=\"border:1px solid;" + C_GRAPH_BACKGROUND + ";\" bordercolor=\"" + C_GROUP_BACKGROUND + "\"  width=\"100%\" border=\"1\" cellspacing=\"00\"  bgcolor=\"ffffff\">";
                    table += "<tr valign=\"top\" height=\"30px\" style=\"font-family: sans-serif; font-weight: bold; font-size: 12px; color: white; vertical-align:middle;\" bgcolor=\"" + C_DARK_BLUE + "\"><td align=center>" + Translation.QT("Call State", false, "", "") + "</td><td align=center>" + Translation.QT("CLI", false, "", "") + "</td><td align=center>" + Translation.QT("Contact", false, "", "") + "</td></tr>";


                    foreach (Call _Call in _Group.Calls)
                    {
                        String colour = "";

                        // Ringing calls use HighColour and connected calls use LowColour. Unknown
                        // and any other state leave the row colour empty.
                        switch (_Call.CallState)
                        {
                            case CallState.Unknown:
                                colour = "";
                                break;
                            case CallState.Ringing:
                                colour = _Settings.HighColour;
                                break;
                            case CallState.Connected:
                                colour = _Settings.LowColour;
                                break;
                        }

                        // Uses the same rule as the agent rows and is also based on the group's
                        // agent count, not its call count.
                        int iFontSize = 16;
                        if (WallboardStats.Groups.Count > 2) iFontSize = 14;
                        if (WallboardStats.Groups.Count > 4) iFontSize = 12;
                        if (_Group.Agents.Count > 10) iFontSize = 10;

                        string sContactInfo = "";
                        if (_Call.Contact != null)
                        {
                            // sContactInfo is reset for each contact item, so the contact cell
                            // shows the table of the last item in ContactList. An empty list
                            // leaves the cell blank.
                            foreach (CRMContactItem item in _Call.Contact.ContactList)
                            {
                                // File names come from the item Id with the colons removed, so an
                                // Id of a:b gives Photoab.png for the photo and ab.png for the
                                // icon.
                                string imgURLImage = "Photo" + item.Id.Replace(":", "") + ".png";

                                try
                                {
                                    // The photo is written again on every refresh, replacing the
                                    // earlier file. A failed save is logged and the row still
                                    // refers to the file name.
                                    item.CRMPhoto.Save(_Directory + imgURLImage, System.Drawing.Imaging.ImageFormat.Png);
                                }
                                catch (System.Exception Excep)
                                {
                                    // When this URL is already open this can fail
                                    Logger.Log("HTMLGeneratorGalnotecCallsQueue_Layout7_Calc Error saving CRM image : " + imgURLImage + " " + Excep.Message);
                                }




                                string imgURLIcon = item.Id.Replace(":", "") + ".png";

                                try
                                {
                                    // The icon is only written when no file of that name exists
                                    // yet, so an icon already on disk is kept.
                                    if (!File.Exists(_Directory + imgURLIcon)) item.CRMIcon.Save(_Directory + imgURLIcon, System.Drawing.Imaging.ImageFormat.Png);
                                }
                                catch (System.Exception Excep)
                                {
                                    // When this URL is already open this can fail
                                    Logger.Log("HTMLGeneratorGalnotecCallsQueue_Layout7_Calc Error saving CRM image : " + imgURLIcon + " " + Excep.Message);
                                }

                                sContactInfo = "<table class=\"table_spacing\" width=\"100%\" style=\"border:1px solid; font-family: sans-serif; font-weight: bold; font-size: 12px; color: white; vertical-align:middle;" + C_GRAPH_BACKGROUND + ";\" bordercolor=\"" + C_GROUP_BACKGROUND + "\"   border=\"1\" cellspacing=\"00\"  bgcolor=\"ffffff\">";
                                // The device link calls the page host's CallMethod with the item
                                // Id. JsAttr keeps the Id inside its quoted script argument, and
                                // the visible texts are HTML-encoded.
                                sContactInfo += String.Format("<tr height=\"20px\" padding=10px ><td bgcolor=\"#5C85FF\">{0}</td><td align=center bgcolor=\"" + C_GRAPH_BACKGROUND + "\">{1}</td></tr>", Translation.QT("Address Book", false, "", ""), "<a href=\"#\" onclick=\"window.external.CallMethod('" + JsAttr(item.Id) + "')\"><img border=0 width=16 height=16 src=\"" + Html(imgURLIcon) + "\">&nbsp;" + Html(item.DeviceName) + "</a>");
                                sContactInfo += String.Format("<tr height=\"20px\" padding=10px ><td bgcolor=\"#5C85FF\">{0}</td><td align=center bgcolor=\"" + C_GRAPH_BACKGROUND + "\">{1}</td></tr>", Translation.QT("Name", false, "", ""), Html(item.ContactName));
                                // Company, email and address rows appear only when the field is
                                // not an empty string. Name, device and photo rows always appear.
                                if (item.CompanyName != "") sContactInfo += String.Format("<tr height=\"20px\" padding=10px ><td bgcolor=\"#5C85FF\">{0}</td><td  align=center bgcolor=\"" + C_GRAPH_BACKGROUND + "\">{1}</td></tr>", Translation.QT("Company", false, "", ""), Html(item.CompanyName));
                                if (item.Email != "") sContactInfo += String.Format("<tr height=\"20px\" padding=10px ><td bgcolor=\"#5C85FF\">{0}</td><td align=center bgcolor=\"" + C_GRAPH_BACKGROUND + "\">{1}</td></tr>", Translation.QT("Email", false, "", ""), Html(item.Email));
                                if (item.BusinessAddress != "") sContactInfo += String.Format("<tr height=\"20px\" padding=10px ><td bgcolor=\"#5C85FF\">{0}</td><td align=center bgcolor=\"" + C_GRAPH_BACKGROUND + "\">{1}</td></tr>", Translation.QT("Address", false, "", ""), Html(item.BusinessAddress));
                                sContactInfo += String.Format("<tr height=\"20px\" padding=10px ><td bgcolor=\"#5C85FF\">{0}</td><td align=center bgcolor=\"" + C_GRAPH_BACKGROUND + "\">{1}</td></tr>", Translation.QT("Photo", false, "", ""), "<img border=0 width=\"200px\" src=\"" + Html(imgURLImage) + "\">");
                                sContactInfo += "</table>";

                            }


                        }
                        else
                            sContactInfo = "&nbsp;";

                        // The caller number is HTML-encoded. The contact table is inserted as
                        // markup that was already built.
                        table += String.Format("<tr bgcolor=\"" + colour + "\" height=\"30px\" style=\"font-family: sans-serif; font-size: " + iFontSize.ToString() + "px;\"><td align=center>{0}</td><td  align=center>{1}</td><td align=center bgcolor=\"" + C_GRAPH_BACKGROUND + "\" >{2}</td></tr>", _Call.CallState.ToString(), Html(_Call.CLINumber), sContactInfo);
                    }

                    table += "</table>";


                    // Answer and Hangup links call the host's CallControlMethod with a fixed
                    // command. The div is absolutely positioned 20px from the bottom of the page.
                    table += "<div style='position: absolute; bottom: 20px;width:100%;'>";
                    table += "<a href=\"#\" class=\"button green\" onclick=\"window.external.CallControlMethod('ANSWER')\">Answer</a>";
                    table += "<a href=\"#\" class=\"button red\" onclick=\"window.external.CallControlMethod('HANGUP')\">Hangup</a>";
                    table += "</div>";


                    table += "</td>";
                    table += "</tr>";
                    // Counted only for groups that passed the filter, since the filter's continue
                    // skips this line.
                    i++;
                }
                table += "</Table>";


                return table;
            }
            else
            {
                // Returned when CheckWallboardStatus rejects the stats, so no groups are drawn.
                return NotConnected(WallboardStats);

            }
        }


    }
}
