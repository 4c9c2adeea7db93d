/*
 * Builds a full-screen HTML wallboard page from WallboardStats and writes it to wallboard.html in
 * the given directory, first copying any existing page to wallboard.html.old. Generate sizes the
 * SVG gauges from the group count, wraps a fixed stylesheet around the body markup from
 * WriteGroups, and writes the file; any exception is logged and not rethrown. WriteGroups emits
 * one row per group: a name box, a two-by-two grid of stat panels built by StatPanel, and two
 * circle gauges for service level and calls in queue. If CheckWallboardStatus fails, the body
 * holds NotConnected's output instead. Gauge size is cached in fields and recomputed only when the
 * group count changes.
 */
using VelsaDex;
using System;
using System.Collections.Generic;
using System.Text;

namespace VelsaDex
{
    class HTMLGeneratorGalnotecLayout5_RALBEVAN : HTMLGenerator
    {

        /// <summary>
        /// Group count that the current GuageWidth and GuageHeight were computed for. It starts at
        /// 0, so the first call with a non-empty Groups list recalculates the sizes.
        /// </summary>
        private int iGuageCountConfigured = 0;
        /// <summary>
        /// Pixel size passed to CircleGuageSVG.RenderGuage for both gauges in every row. 300 is the
        /// size used for one or two groups.
        /// </summary>
        private int GuageWidth = 300;
        private int GuageHeight = 300;

        /// <summary>
        /// Stylesheet placed verbatim in the page head. Its sizes are viewport units, so two group
        /// rows of 47vh each fill the screen height whatever the resolution.
        /// </summary>
        private string CSS = @"			
            body{
				padding:0;
				margin:0;
			}
			
			.main_content{
				width: 100vw;
				height: 100vh;
				background: #97d700;
			}
			
			.group_row{				
				width: 98vw;
				height:47vh;
                padding: 1vh;                
			}
			
			.name_col{
				display:inline-block;
				height:100%;
				width: 18vw; 				
			}
			
			.stat_col{
				display:inline-block;
				height:100%;
				width: 40vw; 				
			}
			
			.charts_col{
				display:inline-block;
				height:100%;
				width: 40vw; 				
			}
			
			.name_container{
				border-radius:25px;
				background:#63666a;
				width:17vw;
				height:100%;
				float:left;
				text-align:center;
				vertical-align:middle;
                margin:1vh 1vw 1vh 1vw;
                display:table;
			}
			
			.stat_panel{
				border-radius:25px;
				background:#c7c7c7;
				width:45%; 
				height:96%;
				float:left;
				text-align:center;
				vertical-align:middle;
                margin:1vh 1vw 1vh 1vw;
                display:table;
			}

            .center_span{
                display:table-cell;
                vertical-align:middle;
            }
			
			.chart_container{
				border-radius:25px;
				background:#63666a;
				width:45%;
				height:100%;
				float:left;
				text-align:center;
				vertical-align:middle;
                margin:1vh 1vw 1vh 1vw;
                display:table;
			}

            .small_font{
                font-family: sans-serif; 
                font-weight: bold;
                font-size: 3vh;
            }

            .group_font{
                font-family: sans-serif; 
                font-weight: bold;
                font-size: 4vh;
            }

            .large_font{
                font-family: sans-serif; 
                font-weight: bold;
                font-size: 8vh;
            }

            .white{
                color:white;
            }
            
            .graph_pad{
                padding-bottom:10px;   
            }
			
			.stat_row{				
				height:50%;

			}";
        /// <summary>
        /// Stores the settings in the inherited _Settings field, which WriteGroups reads for
        /// colours and thresholds.
        /// </summary>
        public HTMLGeneratorGalnotecLayout5_RALBEVAN(WallboardHostSettings Settings)
        {
            _Settings = Settings;
        }

        /// <summary>
        /// Later steps depend on earlier ones: gauge sizing must run before WriteGroups, because
        /// WriteGroups reads the cached sizes. The whole page is built in memory before the file is
        /// touched.
        /// </summary>
        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, String Directory)
        {

            try
            {

                // Recalculates only when the group count differs from the cached one, so repeated
                // calls with the same count reuse the stored sizes.
                if (WallboardStats.Groups.Count != iGuageCountConfigured)
                {

                    GuageWidth = 300;
                    GuageHeight = 300;
                    if (WallboardStats.Groups.Count > 2)
                    {
                        // Integer arithmetic with the multiply done first: 3 groups gives 300*3/9
                        // = 100 and 5 groups gives 1500/9 = 166.
                        GuageWidth = 300 * WallboardStats.Groups.Count / 9;
                        GuageHeight = 300 * WallboardStats.Groups.Count / 9;

                    }
                    //Roughy Ok for 5 groups
                    if (WallboardStats.Groups.Count > 5)
                    {
                        // Replaces the previous result for more than five groups: 6 groups gives
                        // 1800/20 = 90, and 9 groups gives 2700/20 = 135.
                        GuageWidth = 300 * WallboardStats.Groups.Count / 20;
                        GuageHeight = 300 * WallboardStats.Groups.Count / 20;
                    }

                    iGuageCountConfigured = WallboardStats.Groups.Count;
                }

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // The X-UA-Compatible meta tag asks Internet Explorer-based hosts to use their
                // newest document mode.
                sb.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">");
                sb.Append("<html>");
                sb.Append("<head>");
                sb.Append("<style>");

                sb.Append(CSS);

                sb.Append("</style>");
                sb.Append("</head>");
                sb.Append("<body>");
                sb.Append("<div class=\"main_content\">");

                // Whatever WriteGroups returns, group rows or the not-connected content, sits
                // inside the main_content div.
                sb.Append(WriteGroups(WallboardStats, ShowDescription, Directory));

                sb.Append("</div>");

                sb.Append("</body>");
                sb.Append("</html>");

                try
                {

                    // Directory is concatenated directly, so it must end with a path separator.
                    // Copy overwrites any earlier .old file. A failure here is only logged, and
                    // the new page is still written.
                    if (System.IO.File.Exists(Directory + "wallboard.html"))
                    {
                        System.IO.File.Copy(Directory + "wallboard.html", (Directory + "wallboard.html.old"), true);
                    }

                }
                catch
                {
                    Logger.Log("HTMLGeneratorGalnotecLayout5_RALBEVAN Problem removing old wallboard");
                }

                // CreateText creates or truncates the file, and the using block flushes and closes
                // it. WriteLine(sb) writes the builder's text followed by a newline.
                using (System.IO.StreamWriter outputFile = System.IO.File.CreateText(Directory + "wallboard.html"))
                {
                    outputFile.WriteLine(sb);
                }
                sb = null;

            }
            catch (Exception Exp)
            {

                // Errors from building the markup or writing the file are logged with their
                // message only and not rethrown, so the caller never sees a failure.
                Logger.Log("HTMLGeneratorGalnotecLayout5_RALBEVAN Exception : " + Exp.Message);
            }

        }

        /// <summary>
        /// Returns one panel: the label in small font, then a line break, then the value in large
        /// font. Both strings go into the markup without HTML encoding, so callers must pass text
        /// that is already fit for HTML.
        /// </summary>
        private string StatPanel(string StatValue, string StatName, string BackgroundColour, int NoCallCenters, string fontColor="#000000")
        {
            string sReturn = "";

            sReturn += "<div class=\"stat_panel\">";
            sReturn += "<span class=\"center_span\">";

            sReturn += "<span class=\"small_font\">" + StatName + "</span>";
            sReturn += "<br><span class=\"large_font\" >" + StatValue + "</span>";
            sReturn += "</span>";
            sReturn += "</div>";

            return sReturn;
           
        }
        
        /// <summary>
        /// Concatenates the markup for every group into one string. Generate places that string
        /// inside the page body.
        /// </summary>
        private string WriteGroups(WallboardStats WallboardStats, bool ShowDescription, String Directory)
        {

            // Gate between real group markup and the NotConnected page.
            if (CheckWallboardStatus(WallboardStats) == true)
            {

                string sReturn = "";

                // Integer division as in the other layout; an empty Groups list that passes the
                // status check divides by 1 and shows no groups.
                double dWidthPercent = 100 / Math.Max(WallboardStats.Groups.Count, 1);
                int iWidth = (int)Math.Round(dWidthPercent);

                int i = 0;

                //each call group
                foreach (Group g in WallboardStats.Groups)
                {

                    sReturn += "<div class=\"group_row\">";

                    sReturn += "<div class=\"name_col\">";
                    // Only the group name is HTML-encoded; translated labels and formatted values
                    // are inserted as they are.
                    sReturn += "<span class=\"name_container\" ><span class=\"center_span group_font white\">" + System.Net.WebUtility.HtmlEncode(g.Name) +"</span></span>";
                    sReturn += "</div>";

                    sReturn += "<div class=\"stat_col\">";
                    sReturn += "<div class=\"stat_row\">";

                    // First stat row: answered and abandoned counts. Labels pass through
                    // Translation.QT and are then upper-cased.
                    sReturn += StatPanel(CheckValue(g.AnsweredCalls), Translation.QT("Answered").ToUpper(), _Settings.LowColour, WallboardStats.Groups.Count);

                    string sBackColourMissed = _Settings.LowColour;
                    // Abandoned calls above zero switch the colour argument from LowColour to
                    // HighColour.
                    if (g.AbandonedCalls > 0)
                    {
                        sBackColourMissed = _Settings.HighColour;
                    }
                    sReturn += StatPanel(CheckValue(g.AbandonedCalls), Translation.QT("Abandoned").ToUpper(), sBackColourMissed, WallboardStats.Groups.Count);

                    sReturn += "</div>";
                    sReturn += "<div class=\"stat_row\">";

                    // The colour is graded from queue length against HighCallCount, while the
                    // panel itself shows the average wait.
                    string sQueueColour = GetGradedColour(g.CallsInQueue, _Settings.HighCallCount);
                    sReturn += StatPanel(FormatTime(g.AverageWait, false), Translation.QT("Average Queue Time").ToUpper(), sQueueColour, WallboardStats.Groups.Count);

                    // This colour is graded from AverageAnsweredWait against HighWaitTime and
                    // passed to the Agents Available panel.
                    string sBackColour = GetGradedColour(g.AverageAnsweredWait, _Settings.HighWaitTime);
                    sReturn += StatPanel(CheckValue(g.AgentsAvailable.Count), Translation.QT("Agents Available").ToUpper(), sBackColour, WallboardStats.Groups.Count);


                    sReturn += "</div>";


                    sReturn += "</div>";

                    sReturn += "<div class=\"charts_col\">";

                    sReturn += "<span class=\"chart_container\"><span class=\"center_span\">";
                    sReturn += "<div class=\"small_font white graph_pad\">"+ Translation.QT("Service Level").ToUpper() + "</div>";

                    // Service level is the share of calls not abandoned, as a percentage: 40 total
                    // with 6 abandoned gives 34/40*100 = 85. It stays 0 when there are no calls,
                    // which avoids dividing by zero.
                    decimal dSLA = 0;

                    if (g.TotalCalls > 0)
                        dSLA = ((decimal)g.TotalCalls - (decimal)g.AbandonedCalls) / (decimal)g.TotalCalls * 100;

                    System.Drawing.Color sGuageColour = System.Drawing.Color.CornflowerBlue;

                    // Three band checks run in order, and a later match overwrites an earlier one:
                    // at or below LowSLA, strictly between LowSLA and HighSLA, or at or above
                    // HighSLA.
                    if (dSLA <= _Settings.LowSLA)
                        //Low colour
                        sGuageColour = System.Drawing.ColorTranslator.FromHtml(_Settings.LowSLAColour);
                    if (dSLA > _Settings.LowSLA && dSLA < _Settings.HighSLA)
                        sGuageColour = System.Drawing.ColorTranslator.FromHtml(_Settings.MedSLAColour);
                    if (dSLA >= _Settings.HighSLA)
                        sGuageColour = System.Drawing.ColorTranslator.FromHtml(_Settings.HighSLAColour);

                    // Convert.ToInt32 on a decimal rounds halves to even, so 85.5 becomes 86 and
                    // 84.5 becomes 84. The outer colour arguments use the same literal as the
                    // chart container background in the CSS.
                    sReturn += CircleGuageSVG.RenderGuage(System.Convert.ToInt32(dSLA), GuageWidth, GuageHeight, System.Drawing.ColorTranslator.FromHtml("#63666a"), sGuageColour, System.Drawing.ColorTranslator.FromHtml("#63666a"), CircleGuageSVG.SVGGuageType.Circle);

                    sReturn += "</span></span>";

                    sReturn += "<span class=\"chart_container\"><span class=\"center_span\">";

                    int iCallsInQueue = g.CallsInQueue;
                    sReturn += "<div class=\"small_font white graph_pad\">" + Translation.QT("Calls in Queue").ToUpper() + "</div>";

                    sGuageColour = System.Drawing.Color.CornflowerBlue;

                    // Fixed queue bands: 5 or more, 3 to 4, and 2 or fewer. Each band gets its own
                    // colour literal, and negative counts fall into the last band.
                    if (iCallsInQueue >= 5 )
                        sGuageColour = System.Drawing.ColorTranslator.FromHtml("#da291c");
                    if (iCallsInQueue >= 3 && iCallsInQueue < 5)
                        sGuageColour = System.Drawing.ColorTranslator.FromHtml("#ed8b00");
                    if (iCallsInQueue <= 2)
                        sGuageColour = System.Drawing.ColorTranslator.FromHtml("#63666a");

                    // The raw queue count is the gauge value, drawn by the same circle renderer as
                    // the percentage gauge.
                    sReturn += CircleGuageSVG.RenderGuage(System.Convert.ToInt32(iCallsInQueue), GuageWidth, GuageHeight, System.Drawing.ColorTranslator.FromHtml("#63666a"), sGuageColour, System.Drawing.ColorTranslator.FromHtml("#63666a"), CircleGuageSVG.SVGGuageType.Circle);

                    sReturn += "</span></span>";

                    sReturn += "</div>";

                    sReturn += "</div>";


                    i++;
                }

                sReturn += "</Table>";

                return sReturn;

            }
            else
            {

                //Not connected to server.
                return NotConnected(WallboardStats);

            }

        }
    }
}
