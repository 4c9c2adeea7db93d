/*
 * Renders a wallboard of call-centre groups as one HTML page and writes it to wallboard.html in
 * the given directory. Generate sizes the gauges from the group count, wraps the output of
 * WriteGroups in a fixed head and style block, keeps the previous page as wallboard.html.old, then
 * overwrites the page. WriteGroups emits one row per group: the group name, a two-by-four grid of
 * stat cells built by StatPanel, and two percentage gauges. The gauge size fields persist between
 * calls and are recomputed only when the group count changes.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace VelsaDex
{
    /// <summary>
    /// Draws on _Settings, CheckWallboardStatus, NotConnected, CheckValue, FormatTime and
    /// GetGradedColour, which are inherited from HTMLGenerator because this class does not declare
    /// them.
    /// </summary>
    class HTMLGeneratorGalnotecBasicQueue2_Calc : HTMLGenerator
    {
        /// <summary>
        /// Group count the gauge size was last computed for. It starts at 0, so the first call with
        /// any groups computes the size; with no groups the 300 defaults stay.
        /// </summary>
        private int iGuageCountConfigured = 0;
        /// <summary>
        /// Every gauge this instance renders gets this width and the height below, set by Generate
        /// before WriteGroups runs.
        /// </summary>
        private int GuageWidth = 300;
        private int GuageHeight = 300;
        public HTMLGeneratorGalnotecBasicQueue2_Calc(WallboardHostSettings Settings)
        {
            _Settings = Settings;
        }

        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            try
            {
                #region Work out Guage Size Configured
                // Worked sizes: 1 or 2 groups give 300; 3 give 900/9 = 100; 4 give 133; 5 give
                // 166; 6 give 1800/20 = 90; 10 give 150. Both dimensions always hold the same
                // value.
                if (WallboardStats.Groups.Count !=iGuageCountConfigured)
                {
                     GuageWidth = 300;
                     GuageHeight  = 300;

                    if (WallboardStats.Groups.Count > 2)
                    {
                        GuageWidth = (300* WallboardStats.Groups.Count)/9;
                        GuageHeight = (300 * WallboardStats.Groups.Count) / 9;
                    }

                    // This second test runs after the first and overrides it from 6 groups up, so
                    // the size falls from 166 at 5 groups to 90 at 6.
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
                _HTML.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">");
                _HTML.Append("<style>");
                _HTML.Append(".table_no_borders {border:0px hidden  #ffffff;   border-spacing:10px;}");
                _HTML.Append(".table_stat_spacing {border:0px solid #ffffff;   border-spacing: 10px;  border-collapse: separate }");
                _HTML.Append(".table_agent {border:1px solid #bdbdbd; }");
                _HTML.Append("span {font-family: sans-serif; font-size: 100%; }");
                _HTML.Append("</style>");
                _HTML.Append("</head>");
                _HTML.Append("<body style=\"font-family: sans-serif; font-size: 100%; margin:0; padding:0\">");
                // Either the group tables or the not-connected content from NotConnected,
                // depending on CheckWallboardStatus.
                _HTML.Append(WriteGroups(WallboardStats, ShowDescription, Directory));
                _HTML.Append("</body>");
                _HTML.Append("</html>");

                // The current page is copied to the .old name, replacing any earlier copy, before
                // it is overwritten. If the copy fails, the failure is only logged and the new
                // page is still written.
                try
                {
                    // Directory is joined by plain concatenation, so it must already end with a
                    // path separator.
                    if (File.Exists(Directory + "wallboard.html"))
                    {
                        File.Copy(Directory + "wallboard.html", Directory + "wallboard.html.old", true);
                    }
                }
                catch
                {
                    Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Problem removing old wallboard");
                }

                // CreateText creates the file or truncates an existing one. The using block
                // disposes the writer, which flushes the page to disk.
                using (StreamWriter outputFile = File.CreateText(Directory + "wallboard.html"))
                {
                    // WriteLine(object) writes the builder's text followed by a line terminator.
                    outputFile.WriteLine(_HTML);
                }


                _HTML = null;
            }

            catch (Exception ex)
            {
                // Any exception from building or writing is reduced to a log line carrying only
                // its message, so Generate never throws to its caller.
                Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Returns one table cell with a large bold value over a smaller label. NoCallCenters is
        /// the total group count and shrinks both fonts so more groups still fit; fontColor
        /// defaults to black.
        /// </summary>
        private string StatPanel(string StatValue, string StatName, string BackgroundColour, int NoCallCenters, string fontColor = "#000000")
        {
            string _Stat = "";

            _Stat = _Stat + "<td width=\"25%\" width=\"100%\" align=\"center\" bgcolor=\""+BackgroundColour+"\">";
            _Stat = _Stat + "<div class=\"cell_spacing\">";

            double iStatFontSize = 6;
            // Integer division: 3 groups → 4em, 5 → 2em, 7 or more → 1em (0 from 14 groups is
            // raised to 1em). A value longer than four characters gets half that size.
            if (NoCallCenters > 2) iStatFontSize = 13 / NoCallCenters;
            if (iStatFontSize == 0) iStatFontSize = 1;
            if (StatValue.Length > 4) iStatFontSize = iStatFontSize / 2;
            
            // InvariantCulture keeps a point as the decimal separator, so a halved size such as
            // 13/4 = 3 then 1.5 is written as "1.5em" on any locale.
            _Stat = _Stat + "<span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + iStatFontSize.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em; Color:"+ fontColor + "\">" + StatValue + "</span>";

            double iStatNameFont = 1;

            // Label size: up to 2 groups 1em, 3 or 4 groups 0.7em, 5 or more 0.5em.
            if (NoCallCenters > 2) iStatNameFont = 0.7;
            if (NoCallCenters > 4) iStatNameFont = 0.5;

            _Stat = _Stat + "<br><span style=\"text-align: center;font-family: sans-serif; font-weight: bold;font-size: " + iStatNameFont.ToString(System.Globalization.CultureInfo.InvariantCulture) + "em; Color:" + fontColor + "\">" + StatName + "</span>";

            _Stat = _Stat + "</div>";
            _Stat = _Stat + "</td>";

            return _Stat;
        }
       
        /// <summary>
        /// Builds the body table: one outer row per group, in list order. If CheckWallboardStatus
        /// fails, the not-connected content is returned instead.
        /// </summary>
        private string WriteGroups(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {

            string C_MAIN_BACKGROUND = "#003399";
            string C_GROUP_BACKGROUND = "#0f4dbe";
            string C_GRAPH_BACKGROUND = "#1e1b6e";


            if (CheckWallboardStatus(WallboardStats))
            {
                string rt = "";

                rt = rt + "<table class=\"table_no_borders\" style=\"background-color:" + C_MAIN_BACKGROUND + ";\" width=\"100%\" height=\"100%\" cellspacing=\"15\" cellpadding=\"0\">";

                // Math.Max keeps the divisor at least 1, so an empty group list gives 100 instead
                // of dividing by zero. The division is on integers, so 3 groups give 33.
                double dBlockSize = 100 / Math.Max(WallboardStats.Groups.Count, 1);
                int iBlockSize = (int)Math.Round(dBlockSize);

                // Each group's inner table has three cells: its name at 15% width, the stat grid,
                // and the pair of gauges.
                foreach (Group _Group in WallboardStats.Groups)
                {
                    rt = rt + "<tr>";
                    rt = rt + "<td width=\"100%\">";

                    rt = rt + "<table class=\"table_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"0\" cellpadding=\"0\">";
                    rt = rt + "<tr>";
                    rt = rt + "<td width=\"15%\" style=\"text-align: center;\">";
                    // The group name is HTML-encoded. The translated labels and stat values are
                    // inserted as they come.
                    rt = rt + "<span style=\"font-size: 24pt; font-weight:bold; color: #ffffff;\">" + WebUtility.HtmlEncode(_Group.Name) + "</span>";
                    rt = rt + "</td>";
                    rt = rt + "<td>";

                    rt = rt + "<table class=\"table_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";

                    
                    //Statics Headers
                    rt = rt + "<tr>";
                    rt = rt + StatPanel(CheckValue(_Group.TotalCalls), Translation.QT("Total Calls",false), _Settings.LowColour, WallboardStats.Groups.Count);

                    // The abandoned-calls cell switches to HighColour as soon as one call is
                    // abandoned.
                    string sAbandonBG = _Settings.LowColour;
                    if (_Group.AbandonedCalls > 0) sAbandonBG = _Settings.HighColour;
                    rt = rt + StatPanel(CheckValue(_Group.AbandonedCalls), Translation.QT("Abandoned Calls",false), sAbandonBG, WallboardStats.Groups.Count);

                    rt = rt + StatPanel(FormatTime(_Group.AverageTalk_Calc,false), Translation.QT("Average Talk",false), _Settings.LowColour, WallboardStats.Groups.Count);

                    rt = rt + StatPanel(CheckValue(_Group.AgentsAvailable.Count), Translation.QT("Agents Available",false), _Settings.LowColour, WallboardStats.Groups.Count);
                    rt = rt + "</tr>";

                    rt = rt + "<tr>";
                    // The queue and average-wait cells are coloured by GetGradedColour against the
                    // HighCallCount and HighWaitTime settings.
                    string sQueueBG = GetGradedColour(_Group.CallsInQueue, _Settings.HighCallCount);
                    rt = rt + StatPanel(CheckValue(_Group.CallsInQueue), Translation.QT("Queued Calls",false), sQueueBG, WallboardStats.Groups.Count);

                    string sAverageTimeWaitBG = GetGradedColour(_Group.AverageAnsweredWait, _Settings.HighWaitTime);
                    rt = rt + StatPanel(FormatTime(_Group.AverageAnsweredWait,false), Translation.QT("Average Wait",false), sAverageTimeWaitBG, WallboardStats.Groups.Count);

                    rt = rt + StatPanel(FormatTime(_Group.LongestWait,false), Translation.QT("Longest Wait",false), _Settings.LowColour, WallboardStats.Groups.Count);

                    // Busy agents are always shown on HighColour with white text. The other panels
                    // use the default black.
                    rt = rt + StatPanel(CheckValue(_Group.AgentsOnCall.Count), Translation.QT( "Agents Busy",false), _Settings.HighColour, WallboardStats.Groups.Count, "#ffffff");
                    rt = rt + "</tr>";

                    rt = rt + "</table>";
                    rt = rt + "</td>";
                    rt = rt + "<td>";

                    //Header - total call Guage and agents available guage
                    rt = rt + "<table class=\"table_spacing\" width=\"100%\" height=\"100%\" style=\"background-color:" + C_GROUP_BACKGROUND + ";\" cellspacing=\"15\" cellpadding=\"0\">";
                    rt = rt + "<tr>";

                    rt = rt + "<td width=\"50%\" style=\"background-color:" + C_GRAPH_BACKGROUND + ";\" >";
                    rt = rt + "<table width=\"100%\" height=\"100%\">";
                    rt = rt + "<tr>";
                    rt = rt + "<td style=\"text-align: center; vertical-align:bottom\" >";

                    // Abandon rate as a percentage of total calls. It stays 0 unless both counts
                    // are positive, which avoids a decimal division by zero; for example, 3
                    // abandoned of 40 gives 7.5.
                    decimal iAbandonGuage = 0;

                    if (_Group.AbandonedCalls > 0 && _Group.TotalCalls > 0)
                    {
                        iAbandonGuage = (decimal)(_Group.AbandonedCalls) / (decimal)(_Group.TotalCalls) * 100;
                    }

                    rt = rt + "<span style=\" font-size: 16pt; font-weight:bold; color: #ffffff;\">" +Translation.QT("Abandoned Calls",false) + "</span>";
                    rt = rt + "</td>";
                    rt = rt + "</tr>";
                    rt = rt + "<tr>";
                    rt = rt + "<td style=\"text-align: center;\">";
                    // Convert.ToInt32 on a decimal rounds halves to even, so 7.5 becomes 8 and
                    // 12.5 becomes 12.
                    rt = rt + CircleGuageSVG.RenderGuage(Convert.ToInt32(iAbandonGuage), GuageWidth, GuageHeight, System.Drawing.Color.MidnightBlue, System.Drawing.Color.CornflowerBlue, System.Drawing.Color.MidnightBlue, CircleGuageSVG.SVGGuageType.PercentCircle);
                    rt = rt + "</td>";
                    rt = rt + "</tr>";
                    rt = rt + "</table>";
                    rt = rt + "</td>";


                    // Share of the group's agents that are available, for example 3 of 4 gives 75.
                    // Zero counts leave it at 0.
                    decimal iAgentsAvailable = 0;

                    if (_Group.AgentsAvailable.Count > 0 && _Group.Agents.Count > 0)
                    {
                        iAgentsAvailable = (decimal)(_Group.AgentsAvailable.Count) / (decimal)(_Group.Agents.Count) * 100;
                    }

                    rt = rt + "<td width=\"50%\" style=\"background-color:" + C_GRAPH_BACKGROUND + ";\" >";
                    rt = rt + "<table width=\"100%\" height=\"100%\">";
                    rt = rt + "<tr>";
                    rt = rt + "<td style=\"text-align: center; vertical-align:bottom\" >";
                    rt = rt + "<span style=\"font-size: 16pt; font-weight:bold; color: #ffffff;\">" + Translation.QT("Agents Available", false) + "</span>";
                    rt = rt + "</td>";
                    rt = rt + "</tr>";
                    rt = rt + "<tr>";
                    rt = rt + "<td style=\"text-align: center; \">";
                    rt = rt + CircleGuageSVG.RenderGuage(Convert.ToInt32(iAgentsAvailable), GuageWidth, GuageHeight, System.Drawing.Color.MidnightBlue, System.Drawing.Color.CornflowerBlue, System.Drawing.Color.MidnightBlue, CircleGuageSVG.SVGGuageType.PercentCircle);
                    rt = rt + "</td>";
                    rt = rt + "</tr>";
                    rt = rt + "</table>";
                    rt = rt + "</td>";

                    rt = rt + "</tr>";
                    rt = rt + "</table>";
                    rt = rt + "</td>";

                    rt = rt + "</tr>";
                    rt = rt + "</table>";
                    rt = rt + "</td>";
                    rt = rt + "</tr>";
                }

                // Closes the outer table opened before the group loop.
                rt = rt + "</Table>";

                return rt;

            }
            else
            {
                return NotConnected(WallboardStats);
            }
        }
    }
}
