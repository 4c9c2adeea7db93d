using System;
using System.IO;
using System.Net;
using System.Text;

namespace VelsaDex
{
    /// <summary>
    /// Builds the per-group page: one column per group, each a stacked table of agents available,
    /// answered, queued and abandoned.
    /// </summary>
    class HTMLGeneratorGalnotecBasicQueue3_BriteRex : HTMLGenerator
    {
        
        public HTMLGeneratorGalnotecBasicQueue3_BriteRex(WallboardHostSettings Settings)
        {
            _Settings = Settings;
        }

        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {

            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("<html>");
                sb.Append("<head>");

                sb.Append("<style>");
                    sb.Append(".table_no_borders {border:1px solid #ccc;  }");


                    sb.Append(".group_css {font-size: 25pt; font-weight:bold; text-align: center;}");

                    sb.Append(".stat_title_css {font-size: 20pt; text-align: center; color:white;}");

                    sb.Append(".stat_css {font-size: 74pt; font-weight:bold; text-align: center;}");

                    sb.Append("table#grouptable { border-collapse:collapse; border: 3px solid #D6D6D6;}");
                    sb.Append("table#grouptable tr td { border: 3px solid #D6D6D6;}");

                    sb.Append("table#grouptable td {border-collapse: separate; box-shadow: 0 3px 14px -1px black;  }");

                    sb.Append(".tr_stat_title { background-color: #294680;}");
                    sb.Append(".tr_group_title { background-color: #CCCCFF;}");

                    sb.Append("span, td, tr, div {font-family: sans-serif; font-size: 100%; }");

                sb.Append("</style>");

                sb.Append("</head>");

                sb.Append("<body style=\"font-family: sans-serif; font-size: 100%;\">");

                sb.Append(WriteGroups(WallboardStats, ShowDescription));

                sb.Append("</body>");


                sb.Append("</html>");


                                
                // The wallboard server reads this file, and then deletes it, so if it is not
                // there, it will error, so make a backup of this file before deleting.
                try
                {
                    if (File.Exists(Directory + "wallboard.html"))
                    {
                        File.Copy(Directory + "wallboard.html", Directory + "wallboard.html.old", true);
                    }
                }
                catch
                {
                    Logger.Log("HTMLGeneratorGalnotecBasicQueue3_BriteRex Problem removing old wallboard");
                }

            
                // Can't move this, because if the server is reading it, it will fail, try and copy it,
                // but I have no way of knowing how many times it tried to copy it, so it may just error out,
                // however I have NO way of knowing if it tried to read it, which point then it should wait
                // until it is written, but becasue I cannot figure this out, it is ok to lose the wallboard
                // stats for a second anyway, since they are ony being updated every 1 second, the server
                // will refresh them pretty much instantly. All this tiem is around 2 milliseconds anyway,
                // so even on a bad network, it should be ok really.
                using (StreamWriter outputFile = File.CreateText(Directory + "wallboard.html"))
                {
                    outputFile.WriteLine(sb);
                }

                sb = null;
            
            
            }
            catch (Exception e)
            {
                Logger.Log("HTMLGeneratorGalnotecBasicQueue3_BriteRex Exception : " + e.Message);
            }

        }

        private string WriteGroups(WallboardStats WallboardStats, bool ShowDescription)
        {
            if (CheckWallboardStatus(WallboardStats))
            {


                String html = "";

                html = html + "<table  width=\"100%\" height=\"100%\" >";

                html = html + "<tr>";


                // This is integer division by the group count plus one. For example, 3 groups give
                // 100/4 = 25 each, so the widths add up to 75% rather than 100%. The +1 keeps the
                // divisor at least 1 when there are no groups.
                Double ColumnWidthPercent = 100 / (WallboardStats.Groups.Count + 1);
                int ColumnWidth = (int)Math.Round(ColumnWidthPercent);


                foreach (Group g in WallboardStats.Groups)
                {

                    html = html + "<td width=\"" + ColumnWidth.ToString() + "%\">";

                    // The grouptable rules in the head are keyed to this id, so every group's
                    // inner table picks up the same borders and shadow.
                    html = html + "<table id=\"grouptable\"  width =\"100%\" height=\"100%\"  >";

                    /* Group Title */
                    html = html + "<tr class=\"tr_group_title\" height=\"5%\"><td nowrap><div class=\"group_css\">" + WebUtility.HtmlEncode(g.Name) + "</div></td></tr>";


                    string AvailableColour = "";
                    // Agents Available turns HighColour only at zero. Otherwise the colour stays
                    // empty, "color:;" is an invalid declaration that is ignored, and the text
                    // keeps its default colour.
                    if (g.AgentsAvailable.Count == 0)
                        AvailableColour = _Settings.HighColour;
                    html = html + "<tr class=\"tr_stat_title\" height=\"3%\"><td><div class=\"stat_title_css\">" + Translation.QT("Agents Available") + "</div></td></tr>";
                    html = html + "<tr height=\"12%\" ><td><div class=\"stat_css\" style=\"color:" + AvailableColour + ";\">" + CheckValue(g.AgentsAvailable.Count) + "</div></td></tr>";


                    html = html + "<tr class=\"tr_stat_title\" height=\"3%\"><td><div class=\"stat_title_css\">" + Translation.QT("Answered") + "</div></td></tr>";
                    html = html + "<tr height=\"12%\"><td><div class=\"stat_css\"> " + CheckValue(g.AnsweredCalls) + "</div></td></tr>";

                    string QueuedColour = "";

                    // Any nonzero queue is highlighted, so a single waiting call changes the
                    // colour.
                    if (g.CallsInQueue != 0)
                        QueuedColour = _Settings.HighColour;

                    html = html + "<tr class=\"tr_stat_title\" height=\"3%\"><td><div class=\"stat_title_css\">" + Translation.QT("Queued") + "</div></td></tr>";
                    html = html + "<tr height=\"12%\"><td><div class=\"stat_css\" style=\"color:" + QueuedColour + "\">" + CheckValue(g.CallsInQueue) + "</div></td></tr>";

                    // The group name is repeated in the Abandoned title, encoded the same way as
                    // in the group header.
                    html = html + "<tr class=\"tr_stat_title\" height=\"3%\"><td><div class=\"stat_title_css\">" + Translation.QT("Abandoned") + " " + WebUtility.HtmlEncode(g.Name) + "</div></td></tr>";
                    html = html + "<tr height=\"12%\"><td><div  class=\"stat_css\">" + CheckValue(g.AbandonedCalls) + "</div></td></tr>";

                    html = html + "</table>";

                    html = html + "</td>";
                }


                html = html + "</tr>";

                //Close the table
                html = html + "</Table>";



                return html;

            }
            else
            {
                return NotConnected(WallboardStats);
            }


        }
    }
}
