/*
 * Builds a wallboard page that shows, for each group, a panel of eight stats beside a table of
 * that group's agents, and writes it to wallboard.html after copying any existing page to
 * wallboard.html.old. The constructor looks for company_logo.jpg in DataDirectory, which adds a
 * logo header and shortens the group rows. It also checks the command line for -translatedutch,
 * which makes every label come from a fixed Dutch dictionary instead of Translation.QT. QTLocal
 * resolves labels and can break them onto two lines. Agent call and sign-in durations are measured
 * from Unix timestamps against the server clock.
 */
namespace VelsaDex {

    /// <summary>
    /// Keeps the stylesheet in an instance field. Its &lt;group_row_height&gt; placeholder is
    /// replaced during the first Generate call.
    /// </summary>
    class HTMLGeneratorGalnotecLayout9_Selnebex : HTMLGenerator {
        //We define dimension statically
        private string CSS = @"		
            .LightGreen{
                background: #3FB300 !important;
            }
            
            .red{
                background: #DB0000 !important;
                color:#FFFFFF !important;
            }

            .redText{
                color: #DB0000 !important;
            }
            .Orange{
                background: #ffa500 !important;
            }

            body{
				padding:0;
				margin:0;
			}
			
			.main_content{
				width: 100vw;
				height: 100vh;				
			}
			
			.group_row{				
				width: 98vw;
				height:<group_row_height>;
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
				width: 45vw; 
                background:#F5F1EF;		
                margin-left:10px;
                margin-top:10px;
			}
			
			.group_name{
                color: #003764;
                height:30px;
                display: table;
                padding-left:20px;
                padding-top:20px;
                padding-bottom:10px;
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
                border-style: solid;
                border-width: 7px;
                border-color:#EAE6E3;
				background:#ffffff;
				width:16%; 
				height:14vh;
				float:left;
				text-align:center;
				vertical-align:middle;
                margin-left:1vw;
                margin-right:1vw;
                display:table;
                color: #003764;
			}

            .center_span{
                display:table-cell;
                vertical-align:middle;
            }

            .center_span_top{
                display:table-cell;
                vertical-align:top;
            }
			
			.table_container{				
				width:100%;
				height:100%;
				float:left;
				text-align:center;
				vertical-align:middle;
    
                display:table;
			}

            .table_col{
				display:inline-block;
				height:100%;
				width: 52vw; 				
			}

            .small_font{
                font-family: sans-serif; 
                font-weight: bold;
                font-size: 1.4vh;
            }

            .group_font{
                font-family: sans-serif; 
                font-weight: bold;
                font-size: 3vh;
            }

            .large_font{
                font-family: sans-serif; 
                font-weight: bold;
                font-size: 4vh;
            }

            .group_font{
                font-family: sans-serif; 
                font-weight: bold;
                font-size: 4vh;
            }

            .white{
                color:white;
            }
            
            .graph_pad{
                padding-bottom:10px;   
            }
			
			.stat_row{				
				height:40%;

			}
             
            .agent_table{
                margin-top:-2px;
                margin-left:10px;
                margin-right:20px;
                border-color:#ffffff;
                width=100%;                           
            }

            table tr:nth-child(2n+3) {
                background: #F5F1EF;
            }
            
            .table_header{
                font-family: sans-serif; 
                font-weight: bold; 
                font-size: 12px; 
                color: white; 
                text-transform: uppercase;
                background-color:#003764;
                vertical-align:middle;
                margin-top:5px;
            }

            .tablerow{
                font-family: sans-serif;      
                font-size: 13px; 
            }

            .blue_text{
                color:#003764;
                background-color:#D9E1E8;
             }
            
            .company_logo{
                height: 50px;
                margin-left:20px;
                margin-top:10px;
            }
            .company_logo_img{
                max-width: 100%;
                max-height: 100%;                
            }    

            .red{
                color:#DB0000;
            }

            .white{
                color:#ffffff;
            }

            .panelGreen{
                 background-color:#3FB300;
                border-color:#389B02;
            }

            .panelBlue{
                 background-color:#D9E1E8;
                border-color:#003764;
            }
   

            
    
           ";
        /// <summary>
        /// Set once in the constructor and read on every Generate call, both for the row height and
        /// for the logo markup. The img tag uses a relative src, so the browser resolves it against
        /// the folder holding wallboard.html.
        /// </summary>
        private bool HasCompanyLogo = false;

        /// <summary>
        /// Fixed at construction. It is a substring test on the whole process command line, so any
        /// argument containing the text turns it on.
        /// </summary>
        private bool UseCustomTranslation = false;

        /// <summary>
        /// Filled only when UseCustomTranslation is true. Keys are the English label strings that
        /// callers pass to QTLocal.
        /// </summary>
        System.Collections.Generic.Dictionary<string, string> aCustomDict = new System.Collections.Generic.Dictionary<string, string>();
        public HTMLGeneratorGalnotecLayout9_Selnebex(WallboardHostSettings Settings) {
            _Settings = Settings;
            // The logo is checked only here, so a file added later has no effect on an instance
            // that already exists.
            if (System.IO.File.Exists(_Settings.DataDirectory + "company_logo.jpg"))
                HasCompanyLogo = true;
            UseCustomTranslation = System.Environment.CommandLine.Contains("-translatedutch");

            // Must run after UseCustomTranslation is set, because PopulateCustomDictionary reads
            // it to decide whether to add entries.
            PopulateCustomDictionary();
            
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this may only run once per instance; the
        /// constructor is its only caller here.
        /// </summary>
        private void PopulateCustomDictionary()
        {
            if (UseCustomTranslation == true)
            {
                aCustomDict.Add("Longest Wait Time", "Langste wachttijd");
                aCustomDict.Add("Average Wait Time", "Gemiddelde wachttijd");
                aCustomDict.Add("Average Talk Time", "Gemiddelde gesprektijd");
                aCustomDict.Add("Call in Queue", "Gesprekken in de wachtrij");
                aCustomDict.Add("Missed Calls", "Gemiste gesprekken");
                aCustomDict.Add("Total Number of Calls", "Totaal aantal gesprekken");
                aCustomDict.Add("Name", "Naam");
                aCustomDict.Add("Status", "Status");
                aCustomDict.Add("Time Logged In", "Tijd ingelogd");
                aCustomDict.Add("In", "In");
                aCustomDict.Add("Out", "Uit");
                aCustomDict.Add("Calls", "Gesprekken");
                aCustomDict.Add("Duration", "Duur");
                aCustomDict.Add("Average", "Gemiddeld");
                aCustomDict.Add("Total", "Totaal");
                aCustomDict.Add("Available", "Beschikbaar");
                aCustomDict.Add("Wrap Up", "Nawerk");
                aCustomDict.Add("Unavailable", "Niet beschikbaar");
                aCustomDict.Add("Signed Out", "Afgemeld");
                aCustomDict.Add("Signed In", "Aangemeld");
                aCustomDict.Add("On Call", "Bezet");

                // These two keys match the labels on the agent count panels in WriteGroups.
                aCustomDict.Add("On Call Agents", "Agents bezet");
                aCustomDict.Add("Available Agents", "Agents beschikbaar");

                // Unit words for TimeSpanNiceFormat_QTLocal. Singular and plural are separate keys
                // because it chooses between them by count.
                aCustomDict.Add("month", "maand");
                aCustomDict.Add("months", "maanden");
                aCustomDict.Add("days", "dagen");
                aCustomDict.Add("day", "dag");
                aCustomDict.Add("year", "jaar");
                aCustomDict.Add("years", "jaar");

            }
        }
        
        /// <summary>
        /// Resolves a label. With custom translation it looks the text up in the dictionary and
        /// falls back to the English text for missing keys such as "Agent"; otherwise it uses
        /// Translation.QT. When DoSplitLines is true, "&lt;br&gt;" is inserted before the last
        /// space, so "Average Wait Time" becomes "Average Wait&lt;br&gt; Time".
        /// </summary>
        private string QTLocal(string text, bool DoSplitLines=true)
        {
            string sReturnText = "";

            if (UseCustomTranslation == true)
            {

                // On a miss TryGetValue sets the out value to null, so the original text is put
                // back.
                if (aCustomDict.TryGetValue(text, out sReturnText) == false)
                {
                    sReturnText = text;
                }


            }
            else
            {

                sReturnText = Translation.QT(text);
            }

           //Its a little to complicated to get translator to handle split/wrapped text for CSS. so this : splits into two lines, when required by space.
                if (DoSplitLines == true) {
            
                // Uses the last space, not the middle of the text, so only the final word moves to
                // the second line. Text without a space is returned unchanged.
                int iExactCenter = sReturnText.LastIndexOf(" ");


                if (iExactCenter != -1) {

                    sReturnText = sReturnText.Insert(iExactCenter, "<br>");

                }


            }

            return sReturnText;
        }
        /// <summary>
        /// Builds the page in memory, then writes it in the same way as the first layout. Errors
        /// are logged and not rethrown.
        /// </summary>
        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory) {

            try {

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                sb.Append("<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">");
                sb.Append("<html>");
                sb.Append("<head>");
                sb.Append("<style>");

                // Replace changes the CSS field itself, so the placeholder is gone after the first
                // call and later Replace calls find nothing. The height stays right because
                // HasCompanyLogo never changes after construction.
                if (HasCompanyLogo == false) {
                    CSS = CSS.Replace("<group_row_height>", "46vh");
                }
                else {
                    CSS = CSS.Replace("<group_row_height>", "42vh");

                }                                

                sb.Append(CSS);
                sb.Append("</style>");
                sb.Append("</head>");
                sb.Append("<body>");
                sb.Append("<div class=\"main_content\">");
                // The logo div comes before the group rows; the 42vh row height leaves space for
                // it.
                if (HasCompanyLogo == true) {

                    sb.Append("<div class=\"company_logo\"><img class=\"company_logo_img\" src=\"company_logo.jpg\"/></div>");
                }
                sb.Append(WriteGroups(WallboardStats, ShowDescription, Directory));

                sb.Append("</div>");

                sb.Append("</body>");
                sb.Append("</html>");

                try {

                    // Directory must end with a path separator. Copy overwrites any earlier .old
                    // file, and a failure only skips the backup.
                    if (System.IO.File.Exists(Directory + "wallboard.html")) {
                        System.IO.File.Copy(Directory + "wallboard.html", (Directory + "wallboard.html.old"), true);
                    }

                }
                catch {
                    Logger.Log("HTMLGeneratorGalnotecLayout5_RALBEVAN Problem removing old wallboard");
                }

                // CreateText creates or truncates the file, and the using block flushes and closes
                // it before the method returns.
                using (System.IO.StreamWriter outputFile = System.IO.File.CreateText(Directory + "wallboard.html")) {
                    outputFile.WriteLine(sb);
                }
                sb = null;

            }
            catch (System.Exception Exp) {

                Logger.Log("HTMLGeneratorGalnotecLayout5_RALBEVAN Exception : " + Exp.Message);
            }

        }

        /// <summary>
        /// Turns a duration into a coarse text. Above 365 days it shows years, rounded up. Above 30
        /// days it shows 30-day months, rounded up. From 1 to 30 days it shows exact days. Under a
        /// day it shows HH:MM. So 400 days gives "2 years", exactly 365 days gives "13 months", 45
        /// days gives "2 months", and 5h07m gives "05:07".
        /// </summary>
        protected string TimeSpanNiceFormat_QTLocal(System.TimeSpan span) {
            if (span.Days > 365) {
                int Years = span.Days / 365;
                if (span.Days % 365 != 0)
                    Years += 1;
                // Unit words go through QTLocal without splitting, so they never pick up a "<br>".
                return string.Format("{0} {1}",Years, Years==1? QTLocal("year", false) : QTLocal("years",false));
                
            } else if (span.Days > 30) {
                int Months = span.Days / 30;
                if (span.Days % 30 != 0)
                    Months += 1;
                return string.Format("{0} {1}", Months, Months == 1 ? QTLocal("month", false) : QTLocal("months", false));
                
            } else if (span.Days > 0)
                return string.Format("{0} {1}", span.Days, span.Days == 1 ? QTLocal("day", false) : QTLocal("days", false));
            else return string.Format("{0:D2}:{1:D2}", span.Hours, span.Minutes);
        }
        /// <summary>
        /// Puts the value in large font above the label in small font. fontCss is added to the
        /// class of both spans and panelCss to the panel div. Neither string is HTML-encoded.
        /// </summary>
        private string StatPanel(string StatValue, string StatName, string BackgroundColour, int NoCallCenters, string fontCss = "", string panelCss = "") {
            string sReturn = "";

            sReturn += "<div class=\"stat_panel "+ panelCss+"\">";
            sReturn += "<span class=\"center_span\">";

            
            sReturn += "<span class=\"large_font "+ fontCss + "\" >" + StatValue + "</span>";
            sReturn += "<br><span class=\"small_font " + fontCss + "\">" + StatName + "</span>";
            sReturn += "</span>";                

            sReturn += "</div>";

            return sReturn;

        }

        private string WriteGroups(WallboardStats WallboardStats, bool ShowDescription, string Directory) {

            // Gate between group markup and the NotConnected page.
            if (CheckWallboardStatus(WallboardStats) == true) {

                string sReturn = "";

                // Integer division happens before the double conversion, e.g. 3 groups gives 33,
                // not 33.33. An empty Groups list that passes the status check divides by 1
                // here and shows no groups.
                double dWidthPercent = 100 / System.Math.Max(WallboardStats.Groups.Count, 1);
                int iWidth = (int)System.Math.Round(dWidthPercent);

                int i = 0;

                //each call group
                foreach (Group g in WallboardStats.Groups) {

                    sReturn += "<div class=\"group_row\">";

                    sReturn += "<div class=\"stat_col\">";
                                    // The group name is HTML-encoded before insertion.
                                    sReturn += "<div class=\"group_name\"><span class=\"group_font\">"+ System.Net.WebUtility.HtmlEncode(g.Name) +"</span></div>";
                                    sReturn += "<div class=\"stat_row\">";

                                    // First row: total calls, missed calls, calls in queue, and
                                    // available agents. The available-agents panel gets white text
                                    // on panelGreen.
                                    sReturn += StatPanel(CheckValue(g.TotalCalls), QTLocal("Total Number of Calls", true), _Settings.LowColour, WallboardStats.Groups.Count);

                                    string sBackColourMissed = _Settings.LowColour;
                                    // Missed calls above zero switch this colour from LowColour to
                                    // HighColour.
                                    if (g.AbandonedCalls > 0) {
                                        sBackColourMissed = _Settings.HighColour;
                                    }
                                    sReturn += StatPanel(CheckValue(g.AbandonedCalls), QTLocal("Missed Calls", true), sBackColourMissed, WallboardStats.Groups.Count);

                                    sReturn += StatPanel(CheckValue(g.CallsInQueue), QTLocal("Call in Queue", true), sBackColourMissed, WallboardStats.Groups.Count);

                                    sReturn += StatPanel(CheckValue(g.AgentsAvailable.Count), QTLocal("Available Agents", true), sBackColourMissed, WallboardStats.Groups.Count,"white", "panelGreen");




                                    sReturn += "</div>";
                                    sReturn += "<div class=\"stat_row\">";

                                    string sQueueColour = GetGradedColour(g.CallsInQueue, _Settings.HighCallCount);
                                    // Second row: average wait, average talk, and longest wait,
                                    // all formatted by FormatTime, then on-call agents.
                                    sReturn += StatPanel(FormatTime(g.AverageWait,false), QTLocal("Average Wait Time", true), sQueueColour, WallboardStats.Groups.Count);

                                    string sBackColour = GetGradedColour(g.AverageAnsweredWait, _Settings.HighWaitTime);
                                    sReturn += StatPanel(FormatTime(g.AverageTalk_Calc, false), QTLocal("Average Talk Time", true), sBackColour, WallboardStats.Groups.Count);

                                    sReturn += StatPanel(FormatTime(g.LongestWaitTime_Calc, false), QTLocal("Longest Wait Time",true), sBackColour, WallboardStats.Groups.Count);

                                    // With no agents on call the panel gets font class "blue" on
                                    // panelBlue. Otherwise the number gets the "redText" class on
                                    // the default white panel.
                                    if (g.AgentsOnCall.Count == 0)
                                         sReturn += StatPanel(CheckValue(g.AgentsOnCall.Count), QTLocal("On Call Agents", true), sBackColour, WallboardStats.Groups.Count, "blue","panelBlue");
                                    else
                                        sReturn += StatPanel(CheckValue(g.AgentsOnCall.Count), QTLocal("On Call Agents", true), sBackColour, WallboardStats.Groups.Count, "redText","");

                                    sReturn += "</div>";
                                    sReturn += "</div>";




                                    sReturn += "<div class=\"table_col\">";
                                    sReturn += "<span class=\"table_container\"><span class=\"center_span_top\">";
                sReturn += "<table class=\"agent_table\" width=\"100%\"  width=\"100%\">";
                                        // Two header rows. The first row's spans, 3 + 2 + 3, cover
                                        // the 8 cells of the second header row and of each agent
                                        // row. "Time Logged In" is not split, so it stays on one
                                        // line.
                                        sReturn += "<tr valign=\"middle\" height=\"30px\" class=\"table_header\" ><td colspan=\"3\" align=center>" + QTLocal("Agent", true) + "</td><td colspan=\"2\" align=center>" + QTLocal("Calls", true) + "</td><td colspan=\"3\" align=center>" + QTLocal("Average", true) + "</td></tr>";
                                        sReturn += "<tr valign=\"middle\" height=\"30px\" class=\"table_header blue_text\" ><td align=center>" + QTLocal("Name",true) + "</td><td align=center>" + QTLocal("Status", true) + "</td><td align=center>" + QTLocal("Time Logged In", false) + "</td><td align=center>" + QTLocal("In", true) + "</td><td align=center>" + QTLocal("Out", true) + "</td><td align=center>" + QTLocal("Duration", true) + "</td><td align=center>" + QTLocal("Average", true) + "</td><td align=center>" + QTLocal("Total", true) + "</td></tr>";


                                        // One table row per agent. The row class comes from the
                                        // agent state: Available, OnCall and WrapUp each map to a
                                        // CSS class, and any other state leaves the class empty.
                                        foreach (Agent a in g.Agents) {

                                            string sClass = "";

                                            switch (a.State) {

                                                case AgentState.Available:

                                                    sClass = "LightGreen";
                                                    break;
                                                case AgentState.OnCall:
                                                    sClass = "red";
                                                    break;
                                                case AgentState.WrapUp:
                                                    sClass = "Orange";
                                                    break;


                                            }


                                            // Stays 0 when the agent has no current call, so the
                                            // duration column shows FormatTime(0, true).
                                            int iCurrentCallTime = 0;

                                            // A timestamp of 0 means there is no call in progress.
                                            // Otherwise elapsed time is the server time minus the
                                            // answer time.
                                            if (a.CurrentCallAnswerTimeStamp != 0) {
                                                System.DateTime DateTimeCallAnswer = UnixTimeStampToDateTime(a.CurrentCallAnswerTimeStamp);
                                                // Measured against DorlaVexIntf.ServerDateTime, not
                                                // the local clock. The int cast holds milliseconds
                                                // only up to about 24.8 days (2,147,483,647 ms).
                                                iCurrentCallTime = (int)(DorlaVexIntf.ServerDateTime - DateTimeCallAnswer).TotalMilliseconds;
                                            }

                                            string sLoggedInTotalTimeStr = "";

                                            // Left empty when there is no sign-in timestamp, so
                                            // the logged-in cell is blank.
                                            if (a.SignInTimestamp != 0) {
                                                System.DateTime DateTimeSignIn = UnixTimeStampToDateTime(a.SignInTimestamp);
                                                System.TimeSpan LoggedInDuration = DorlaVexIntf.ServerDateTime - DateTimeSignIn;
                                                sLoggedInTotalTimeStr = TimeSpanNiceFormat_QTLocal(LoggedInDuration);

                                            }

                                            // Placeholders are not in column order. The columns
                                            // are name {0}, state {1}, logged-in time {6}, ACD
                                            // calls {2}, outgoing external {3}, current call
                                            // duration {4}, average ACD incoming {5}, and total
                                            // ACD incoming time {7}. The state class is
                                            // concatenated into the format string before
                                            // formatting.
                                            sReturn += string.Format("<tr height=\"30px\" class=\"tablerow " + sClass + "\"><td align=center>{0}</td><td  align=center>{1}</td><td  align=center>{6}</td><td align=center>{2}</td><td align=center>{3}</td><td align=center>{4}</td><td align=center>{5}</td><td  align=center>{7}</td></tr>", System.Net.WebUtility.HtmlEncode(a.Name), HTMLGenerator.GetStateString(a.State), a.AcdCalls, a.OutgoingExternal, FormatTime(iCurrentCallTime, true), FormatTime(a.AverageACDIncoming_Calc, false), sLoggedInTotalTimeStr, FormatTime(a.TotalACDIncomingTime_Calc, false));
                    }

                                        // Closes the agent table, its container spans, the table
                                        // column, and the group_row div opened at the start of the
                                        // loop.
                                        sReturn += "</table>";
                                    sReturn += "</span></span>";
                                    sReturn += "</div>";
                sReturn += "</div>";

                    i++;
                }

                sReturn += "</Table>";

                return sReturn;
            }
            else {

                //Not connected to server.
                return NotConnected(WallboardStats);

            }
        }
    }
}
