using System;
using System.Drawing;
using System.Net;

namespace VelsaDex
{
    /// <summary>
    /// Base of every wallboard generator: writes wallboard.html into a directory from a stats
    /// snapshot, with the value formatting and colours the layouts share.
    /// </summary>
    public abstract class HTMLGenerator
    {
        /// <summary>
        /// Shown where a statistic has no value (-1).
        /// </summary>
        public const string C_NO_VALUE = "&nbsp;-&nbsp;";
        public const string C_DARK_BLUE = "#003366";
        public const string C_WEB_BLUE = "#3399FF";
        public const string C_WEB_GREY_2 = "#A0A0A0";

        protected WallboardHostSettings _Settings;

        /// <summary>
        /// Writes Directory + "wallboard.html". WallboardStats may be null.
        /// </summary>
        public abstract void Generate(WallboardStats WallboardStats, bool ShowDescription, string Directory);

        /// <summary>
        /// True when there is a snapshot and its source is connected (empty ConnectionState).
        /// </summary>
        protected bool CheckWallboardStatus(WallboardStats WallboardStats)
        {
            return WallboardStats != null && WallboardStats.ConnectionState == "";
        }

        protected string NotConnected(WallboardStats WallboardStats)
        {
            string state = WallboardStats == null ? "" : WallboardStats.ConnectionState;
            return "<div style=\"font-family: sans-serif; text-align: center; padding-top: 20%;\"><h1>" + Translation.QT("Not connected") + "</h1><p>" + WebUtility.HtmlEncode(state) + "</p></div>";
        }

        /// <summary>
        /// Message is inserted as it is; callers encode it.
        /// </summary>
        protected string WallboardTemplateError(string Message)
        {
            return "<html><body style=\"font-family: sans-serif;\"><h1>" + Translation.QT("Wallboard template error") + "</h1><p>" + Message + "</p></body></html>";
        }

        protected static string CheckValue(int value)
        {
            if (value != -1)
                return value.ToString();
            else
                return C_NO_VALUE;
        }

        /// <summary>
        /// Milliseconds as mm:ss, or hh:mm:ss from one hour; -1 gives C_NO_VALUE.
        /// </summary>
        protected static string FormatTime(int value, bool BlankIfZero = false)
        {
            if (BlankIfZero && value == 0)
                return "";
            if (value == -1)
                return C_NO_VALUE;
            TimeSpan timeSpan = TimeSpan.FromMilliseconds(value);
            if (timeSpan.Hours == 0)
                return String.Format("{0:mm\\:ss}", timeSpan);
            else
                return String.Format("{0:hh\\:mm\\:ss}", timeSpan);
        }

        protected string FormatLongTime(DateTime value)
        {
            if (value == DateTime.MinValue)
                return "";
            return value.ToLongTimeString();
        }

        /// <summary>
        /// Grades from LowColour (0) through MedColour (max/2) to HighColour (max and above).
        /// </summary>
        protected string GetGradedColour(int value, int max)
        {
            double fraction = 0;
            if (max > 0)
                fraction = Math.Min(1.0, Math.Max(0, value) / (double)max);
            else if (value > 0)
                fraction = 1;

            Color low = ColorTranslator.FromHtml(_Settings.LowColour);
            Color med = ColorTranslator.FromHtml(_Settings.MedColour);
            Color high = ColorTranslator.FromHtml(_Settings.HighColour);
            Color from = low, to = med;
            double t = fraction * 2;
            if (fraction > 0.5)
            {
                from = med;
                to = high;
                t = fraction * 2 - 1;
            }
            return string.Format("#{0:X2}{1:X2}{2:X2}",
                (int)Math.Round(from.R + (to.R - from.R) * t),
                (int)Math.Round(from.G + (to.G - from.G) * t),
                (int)Math.Round(from.B + (to.B - from.B) * t));
        }

        public static string GetStateString(AgentState State)
        {
            switch (State)
            {
                case AgentState.OnCall: return Translation.QT("On Call");
                case AgentState.Available: return Translation.QT("Available");
                case AgentState.SignIn: return Translation.QT("Signed In");
                case AgentState.Unavailable: return Translation.QT("Unavailable");
                case AgentState.SignOut: return Translation.QT("Signed Out");
                case AgentState.WrapUp: return Translation.QT("Wrap Up");
                default: return Translation.QT("Unknown");
            }
        }

        public static string GetCallStateString(CallState State)
        {
            switch (State)
            {
                case CallState.Ringing: return Translation.QT("Ringing");
                case CallState.Connected: return Translation.QT("Connected");
                default: return Translation.QT("Unknown");
            }
        }

        /// <summary>
        /// The platform's timestamps are milliseconds since 1970-01-01 UTC.
        /// </summary>
        public static DateTime UnixTimeStampToDateTime(long unixTimeStamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(unixTimeStamp).ToLocalTime();
        }

        /// <summary>
        /// One agent row: name, ACD, IE, IG, OE, OG.
        /// </summary>
        protected string GetAgentHtml(Agent agent)
        {
            return string.Format("<tr><td>{0}</td><td align=\"center\">{1}</td><td align=\"center\">{2}</td><td align=\"center\">{3}</td><td align=\"center\">{4}</td><td align=\"center\">{5}</td></tr>",
                WebUtility.HtmlEncode(agent.Name), CheckValue(agent.AcdCalls), CheckValue(agent.IncomingExternal), CheckValue(agent.IncomingGroup), CheckValue(agent.OutgoingExternal), CheckValue(agent.OutgoingGroup));
        }
    }
}
