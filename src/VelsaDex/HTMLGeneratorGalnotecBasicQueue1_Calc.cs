/*
 * Renders a transposed wallboard: a first column of translated row labels, then one column per
 * group holding eight values in the same row order. The page is written to wallboard.html in the
 * given directory after any earlier page is copied to wallboard.html.old. Generate builds the head
 * and styles and takes the body from WriteGroups; when CheckWallboardStatus rejects the stats,
 * NotConnected supplies the body instead. Colours for the available agents, wait, abandon rate,
 * queue and abandoned cells come from the inherited _Settings.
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
    class HTMLGeneratorGalnotecBasicQueue1_Calc : HTMLGenerator
    {

        /// <summary>
        /// Stores the settings in the inherited _Settings field, where WriteGroups reads the
        /// colours, HighWaitTime and HighCallCount.
        /// </summary>
        public HTMLGeneratorGalnotecBasicQueue1_Calc(WallboardHostSettings Settings)
        {
            _Settings = Settings;
        }


        //generate wallboard
        public override void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory)
        {
            // Any exception from building or writing the page is caught below and only its message
            // is logged, so the caller never sees a failure.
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


			//back up old file if it exists
			try
			{
				// Directory is joined by plain string concatenation, so it must already end with a
				// path separator.
				if (File.Exists(Directory + "wallboard.html"))
				{
					// The overwrite flag keeps only the previous run's page; a failed copy is
					// logged and the new page is still written.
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
                Logger.Log("HTMLGeneratorGalnotecBasicQueue1 Exception : " + ex.Message);
            }
        }
       
       
        /// <summary>
        /// The label rows and each group's value rows must list statistics in the same order and
        /// with the same heights, because a label lines up with its values only through that order.
        /// </summary>
        string WriteGroups(WallboardStats WallboardStats, bool ShowDescription)
        {

            if (CheckWallboardStatus(WallboardStats))
            {

            string sReturn = "";

            sReturn += "<Table class=\"table_no_borders\" width=\"100%\" height=\"100%\" cellspacing=\"0\" cellpadding=\"0\">";

            sReturn += "<tr>";

            // The label column counts as one more column, so 3 groups give 100 / 4 = 25% each in
            // integer arithmetic; with no groups the label column alone gets 100% and the division
            // never reaches zero.
            double GroupWidth = 100 / (WallboardStats.Groups.Count + 1);
            int pcentWidth = (int)Math.Round(GroupWidth);
            sReturn += "<td width=\"" + pcentWidth + "%\">";


            sReturn += "<table width=\"100%\" height=\"100%\" >";

            // This blank header cell lines up with the group-name row at the top of each group
            // column.
            sReturn += "<tr height=\"5%\"><td nowrap><div style=\"text-align: center;font-family: sans-serif; font-weight: bold;\">&nbsp;</div></td></tr>";         

                // Label order: Average Talk Time, Agents Available, Average Queue Time, Abandoned
                // Calls(%), Answered Calls, Calls in Queue, Abandoned Calls, Busy Agents, with a
                // grey band on every other row.
                sReturn += "<tr height=\"12%\" style=\"background-color:#dddddd;\"><td><div style=\"padding-left:10px; font-weight: bold;\">" + Translation.QT("Average Talk Time", false, "", "") + "</div></td></tr>";

                
                sReturn += "<tr height=\"12%\"><td><div style=\"padding-left:10px; font-weight: bold;\">" + Translation.QT("Agents Available", false, "", "") + "</div></td></tr>";

            sReturn += "<tr height=\"12%\" style=\"background-color:#dddddd; font-weight: bold;\"><td><div style=\"padding-left:10px;\">" + Translation.QT("Average Queue Time", false, "", "") + "</div></td></tr>";


            sReturn += "<tr height=\"12%\"><td><div style=\"padding-left:10px; font-weight: bold;\">" + Translation.QT("Abandoned Calls(%)", false, "", "") + "</div></td></tr>";

                sReturn += "<tr height=\"12%\" style=\"background-color:#dddddd; font-weight: bold;\"><td><div style=\"padding-left:10px;\">" + Translation.QT("Answered Calls", false, "", "") + "</div></td></tr>";
                sReturn += "<tr height=\"12%\"><td><div style=\"padding-left:10px; font-weight: bold;\">" + Translation.QT("Calls in Queue", false, "", "") + "</div></td></tr>";
                sReturn += "<tr height=\"12%\" style=\"background-color:#dddddd; font-weight: bold;\"><td><div style=\"padding-left:10px;\">" + Translation.QT("Abandoned Calls", false, "", "") + "</div></td></tr>";
                
                sReturn += "<tr height=\"12%\"><td><div style=\"padding-left:10px; font-weight: bold;\">" + Translation.QT("Busy Agents", false, "", "") + "</div></td></tr>";

            sReturn += "</table>";

            sReturn += "</td>";


            foreach (Group g in WallboardStats.Groups)
            {

                sReturn += "<td width=\"" + pcentWidth + "%\">";

                sReturn += "<table class=\"table_spacing\" width=\"100%\" height=\"100%\"  >";
                sReturn += "<tr height=\"5%\"><td nowrap><div style=\"text-align: center;font-family: sans-serif; font-weight:bold;\">" + WebUtility.HtmlEncode(g.Name) + "</div></td></tr>";


                
                    sReturn += "<tr height=\"12%\" style=\"background-color:#efefef;\">";

                    sReturn += "<td><div style=\"font-size: 24pt; font-weight:bold; text-align: center; \">" + FormatTime(g.AverageTalk_Calc, false) + "</div></td></tr>";
                
                    string sAvailableColour = _Settings.LowColour;
                    // A group with no available agents shows the count on HighColour; one or more
                    // keeps LowColour.
                    if (g.AgentsAvailable.Count == 0) sAvailableColour = _Settings.HighColour;

                    sReturn += "<tr height=\"12%\" bgcolor=\"" + sAvailableColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(g.AgentsAvailable.Count) + "</div></td></tr>";



                    // The Average Queue Time row shows AverageAnsweredWait, graded against
                    // HighWaitTime.
                    string sWaitColour = GetGradedColour(g.AverageAnsweredWait, _Settings.HighWaitTime);
                   
                    sReturn += "<tr height=\"12%\" bgcolor=\"" + sWaitColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + FormatTime(g.AverageAnsweredWait, false) + "</div></td></tr>";

                    decimal abandonPercentage;
                    abandonPercentage = 0;

                    // Both counts must be positive before dividing, so a group with no calls shows
                    // 0% instead of throwing DivideByZeroException; 3 abandoned of 8 gives 0.375.
                    if (g.AbandonedCalls>0 && g.TotalCalls > 0) abandonPercentage = (decimal)g.AbandonedCalls / (decimal)g.TotalCalls;

                    // Convert.ToInt32 rounds half to even, so 0.375 scales to 37.5 and grades as
                    // 38 against a ceiling of 100.
                    string sAbandonRateColour = GetGradedColour(Convert.ToInt32(abandonPercentage*100), 100);

                    // P0 multiplies by 100, rounds to a whole percent and uses the current
                    // culture's percent pattern, so 3 of 8 shows 38% or that culture's form of it.
                    sReturn += "<tr height=\"12%\" bgcolor=\"" + sAbandonRateColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + abandonPercentage.ToString("P0") + "</div></td></tr>";

                    sReturn += "<tr height=\"12%\" style=\"background-color:#efefef;\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(g.AnsweredCalls) + "</div></td></tr>";

                    string sQueueColour = GetGradedColour(g.CallsInQueue, _Settings.HighCallCount);
                    // An empty queue gets an empty bgcolor, replacing the graded colour.
                    if (g.CallsInQueue == 0) sQueueColour = "";

                    sReturn += "<tr height=\"12%\"  bgcolor=\"" + sQueueColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(g.CallsInQueue) + "</div></td></tr>";

                    // Abandoned calls are graded against HighCallCount, the same threshold as the
                    // queue.
                    string sAbandonedColour = GetGradedColour(g.AbandonedCalls, _Settings.HighCallCount);
                    sReturn += "<tr height=\"12%\"  bgcolor=\"" + sAbandonedColour + "\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(g.AbandonedCalls) + "</div></td></tr>";

                    // Busy agents are the size of the group's AgentsOnCall list, with no colour.
                    sReturn += "<tr height=\"12%\"><td><div style=\"font-size: 24pt; font-weight:bold; text-align: center;\">" + CheckValue(g.AgentsOnCall.Count) + "</div></td></tr>";

                sReturn += "</table>";
                    sReturn += "</td>";
                }

                

                sReturn += "</tr>";

                sReturn += "</Table>";
            

                return sReturn;
            }
            else
            {
                // The page body is then only the NotConnected markup, with no label column or
                // group columns.
                return NotConnected(WallboardStats);
            }
        }



    }
}
