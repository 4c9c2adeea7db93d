using System;
using System.IO;
using System.Net;
using System.Text;

namespace VelsaDex
{

    /// <summary>
    /// Builds the per-call page: one row for every call in every group, in group order, showing
    /// caller number, agent or call state, the first matched contact, and duration.
    /// </summary>
    class HTMLGeneratorGalnotecBasicQueueCRM : HTMLGenerator
    {
        public HTMLGeneratorGalnotecBasicQueueCRM(WallboardHostSettings Settings)
        {
            _Settings = Settings;
        }

        /// <summary>
        /// Writes the page to Directory + "wallboard.html". Directory is joined as plain text, so
        /// it must end with a path separator. Any exception is logged and swallowed, and a failure
        /// while building the HTML means no file is written at all.
        /// </summary>
        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("<html>");
                sb.Append("<head>");

                sb.Append("<style>");
                sb.Append(".table_no_borders {border:0px solid #ffffff;  border-collapse: collapse;}");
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
                    // A failed copy is only logged, so the new page is still written. The .old
                    // file is overwritten on each cycle and holds only the previous page.
                    if (File.Exists(Directory + "wallboard.html"))
                    {
                        File.Copy(Directory + "wallboard.html", Directory + "wallboard.html.old", true);
                    }
                }
                catch
                {
                    Logger.Log("HTMLGeneratorGalnotecBasicQueue2 Problem removing old wallboard");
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
                    // This writes the builder's text plus a trailing newline. File.CreateText
                    // truncates any existing page rather than appending to it.
                    outputFile.WriteLine(sb);
                }

                sb = null;
            }
            catch (Exception e)
            {
                Logger.Log("HTMLGeneratorGalnotecBasicQueue1 Exception : " + e.Message);
            }
            

        }

        /// <summary>
        /// When CheckWallboardStatus fails, the whole body is the NotConnected page instead of the
        /// table.
        /// </summary>
        private string WriteGroups(WallboardStats WallboardStats, bool ShowDescription)
        {
            if (CheckWallboardStatus(WallboardStats))
            {

                String html = "";

                html = html + "<table class=\"table_no_borders\" width=\"100%\" cellspacing=\"0\" cellpadding=\"10\">";


                // Need to work out many calls there are in total
                int CountTotalCalls = 0;
                Double PercentageHeight = 0;
                int RowHeight = 0;

                foreach (Group g in WallboardStats.Groups)
                {
                    CountTotalCalls += g.Calls.Count;
                }

                // This is integer division done before the conversion to double. For example, 3
                // calls give 100/4 = 25 and 2 calls give 33 rather than 33.33. The +1 keeps the
                // divisor at least 1 when there are no calls.
                PercentageHeight = 100 / (CountTotalCalls + 1);

                RowHeight = (int)Math.Round(PercentageHeight);

                if (CountTotalCalls == 0)
                    RowHeight = 50;

                // The header row uses a fixed 100px height, while call rows use a percentage
                // height.
                html = html + "<tr height=\"" + ((int)100).ToString() + "px\" style=\"background-color:#4682B4;\">";
                html = html + "<td width=\"5%\" nowrap><div style=\"padding-left:10px; text-align: center;font-family: sans-serif; font-weight: bold;\">" + Translation.QT("Call Center") + "</div></td>";
                html = html + "<td width=\"12%\"><div style=\"text-align: center;padding-left:10px; font-weight: bold;\">" + Translation.QT("CLI") + "</div></td>";
                html = html + "<td width=\"12%\"><div style=\"text-align: center;padding-left:10px; font-weight: bold;\">" + Translation.QT("Agent Name") + "</div></td>";
                html = html + "<td width=\"12%\"><div style=\"text-align: center;padding-left:10px; font-weight: bold;\">" + Translation.QT("Contact Name") + "</div></td>";
                html = html + "<td width=\"12%\" style=\"font-weight: bold;\"><div style=\"text-align: center;padding-left:10px;\">" + Translation.QT("Contact Company") + "</div></td>";
                html = html + "<td width=\"12%\"><div style=\"text-align: center; padding-left:10px; font-weight: bold;\">" + Translation.QT("Duration") + "</div></td>";
                html = html + "</tr>";
                


                foreach (Group g in WallboardStats.Groups)
                {
                    foreach (Call c in g.Calls)
                    {
                        String sCallDuration = "&nbsp;";
                        // Duration is measured against the server clock, not the local one, so it
                        // follows the same time base as dtAdded.
                        TimeSpan dCallDuration = DorlaVexIntf.ServerDateTime - c.dtAdded;

                        // Hours is only the hours part and leaves out days. For example, 75
                        // seconds shows as "01:15", 1h 2m 3s shows as "01:02:03", and 25 hours
                        // shows as "01:00:00".
                        if (dCallDuration.Hours == 0)
                            sCallDuration = string.Format("{0:mm\\:ss}", dCallDuration);
                        else
                            sCallDuration = string.Format("{0:hh\\:mm\\:ss}", dCallDuration);


                        String CallColour = "";

                        // Unknown, and any state not listed here, keeps the empty colour, so the
                        // cell renders with bgcolor="" and gets the default background.
                        switch (c.CallState)
                        {

                            case CallState.Unknown:
                                CallColour = "";
                                break;
                            case CallState.Ringing:
                                CallColour = _Settings.HighColour;
                                break;
                            case CallState.Connected:
                                CallColour = _Settings.LowColour;
                                break;

                        }



                        html = html + "<tr height=\"" + ((int)RowHeight).ToString() + "%\">";
                        // Group, caller and contact values are HTML-encoded before they are
                        // inserted, so markup characters in them show as text.
                        html = html + "<td width=\"5%\" nowrap><div style=\"text-align: center;font-family: sans-serif; font-weight:bold;\">" + WebUtility.HtmlEncode(g.Name) + "</div></td>";
                        html = html + "<td width=\"12%\" style=\"background-color:#efefef;\"><div style=\"font-size: 24pt; font-weight:bold; text-align: center; \">" + WebUtility.HtmlEncode(c.CLINumber) + "</div></td>";

                        //If the cal is not yet answered, then show the state 
                        if (String.IsNullOrEmpty(c.AgentName))
                            html = html + "<td width=\"12%\" bgcolor=\"" + CallColour + "\"><div style=\"font-size: 24pt; font-weight:bold; text-align: center; \">" + c.CallState.ToString() + "</div></td>";
                        else
                            html = html + "<td width=\"12%\" bgcolor=\"" + CallColour + "\"><div style=\"font-size: 24pt; font-weight:bold; text-align: center; \">" + WebUtility.HtmlEncode(c.AgentName) + "</div></td>";


                        // Only the first contact match is shown. With no contact or an empty list,
                        // blank cells are still written so every row keeps the six columns of the
                        // header.
                        if (c.Contact != null && c.Contact.ContactList.Count > 0)
                        {
                            html = html + "<td width=\"12%\" style=\"background-color:#efefef;\"><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + WebUtility.HtmlEncode(c.Contact.ContactList[0].ContactName) + "</div></td>";
                            html = html + "<td width=\"12%\"><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + WebUtility.HtmlEncode(c.Contact.ContactList[0].CompanyName) + "</div></td>";
                        }
                        else
                        {
                            html = html + "<td width=\"12%\" style=\"background-color:#efefef;\"><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + "&nbsp;" + "</div></td>";
                            html = html + "<td width=\"12%\"><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + "&nbsp;" + "</div></td>";
                        }


                        html = html + "<td width=\"12%\" style=\"background-color:#efefef;\"><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + sCallDuration + "</div></td>";
                        html = html + "</tr>";
                    }
                }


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
