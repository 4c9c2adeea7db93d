/*
 * Loads and saves a list of custom HTML wallboard layouts in an XML file named CustomLayouts.xml
 * inside a caller-supplied directory, and declares a settings holder for a wallboard host.
 * LoadSettings must run before SaveLayouts, because it records the directory that SaveLayouts
 * writes back to. Both methods use the same element shape, so a saved file loads again.
 * WallboardHostSettings is a set of public fields with defaults, plus one derived property that
 * picks the URL scheme from the port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace VelsaDex
{
    public class CustomLayoutsReader
    {

        /// <summary>
        /// Loaded layouts accumulate here. LoadSettings appends without clearing, so loading twice
        /// gives each layout twice. SaveLayouts writes whatever the list holds at that moment.
        /// </summary>
        public List<WallboardLayoutCustomHTML> Layouts = new List<WallboardLayoutCustomHTML>();
        /// <summary>
        /// Set by LoadSettings and reused by SaveLayouts. While it is still empty, SaveLayouts
        /// builds the path as a backslash followed by the file name.
        /// </summary>
        private string _Directory = "";

        public CustomLayoutsReader()
        {
            
        }

        /// <summary>
        /// Returns true only when the file exists and every WallboardLayout node parses. A missing
        /// file returns false, and so does any exception raised while reading.
        /// </summary>
        public bool LoadSettings(string Directory)
        {
            XmlReaderSettings set = new XmlReaderSettings();
            _Directory = Directory;

            set.ConformanceLevel = ConformanceLevel.Fragment;

            string LayoutFile = _Directory + "\\CustomLayouts.xml";

            // bail out if the layouts file is not there
            if (File.Exists(LayoutFile)) 
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // The reader is closed even when the file does not load.
                    using (XmlReader objReader = XmlReader.Create(LayoutFile, set))
                    {
                        doc.Load(objReader);
                    }

                    // alright, lets process this stuff
                    XmlNodeList WallboardLayoutNodes =
                        doc.SelectNodes("/WallboardLayouts/WallboardLayout");

                    foreach (XmlNode WallboardLayoutNode in WallboardLayoutNodes)
                    {
                        WallboardLayoutCustomHTML WallboardLayout = new WallboardLayoutCustomHTML();

                        // Name, Id and HTMLFile are required. If any of these child elements is
                        // absent, the indexer gives null and the InnerText access throws. The
                        // catch then returns false, but layouts from earlier nodes stay in the
                        // list.
                        WallboardLayout.DisplayName = WallboardLayoutNode["Name"].InnerText;
                        WallboardLayout.Id = WallboardLayoutNode["Id"].InnerText;
                        WallboardLayout.HTMLFile = WallboardLayoutNode["HTMLFile"].InnerText;
                        // StaticLayout is optional and keeps the class default when absent.
                        // Convert.ToBoolean accepts True or False in any letter case. Any other
                        // text throws and ends the load with false.
                        if (WallboardLayoutNode["StaticLayout"] != null)
                            WallboardLayout.StaticLayout = Convert.ToBoolean(WallboardLayoutNode["StaticLayout"].InnerText);

                        Layouts.Add(WallboardLayout);
                    }

                    return true;
                }
                catch (Exception)
                {
                    return false;
                }

            }
            else

            return false;
        }

        /// <summary>
        /// Overwrites the file with every entry in Layouts and returns true. I/O and XML errors are
        /// not caught here, so they reach the caller.
        /// </summary>
        public bool SaveLayouts()
        {
            string LayoutFile = _Directory + "\\CustomLayouts.xml";

            using (XmlWriter writer = XmlWriter.Create(LayoutFile))
            {
                writer.WriteStartDocument();
                writer.WriteStartElement("WallboardLayouts");

                foreach (WallboardLayoutCustomHTML layout in Layouts)
                {
                    writer.WriteStartElement("WallboardLayout");
                    writer.WriteElementString("Name", layout.DisplayName);
                    writer.WriteElementString("Id", layout.Id);
                    writer.WriteElementString("HTMLFile", layout.HTMLFile);
                    // bool.ToString writes True or False, which Convert.ToBoolean in LoadSettings
                    // reads back.
                    writer.WriteElementString("StaticLayout", layout.StaticLayout.ToString());
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();

                return true;
            }


        }

    }

    public class WallboardHostSettings
    {

        public string HTTP
        {
            get {
                if (Port == 80)
                    return "http://";
                else
                    return "https://";
            }
        }

        public string Name = "";

        public string Host = "";
        public int Port = 443;

        public int LowWaitTime = 0;
        public int HighWaitTime = 30000;

        public int LowCallCount = 0;
        public int HighCallCount = 10;

        public string HighColour = "#FF0000";
        public string MedColour = "#FF9933";
        public string LowColour = "#00FF00";

        public int LowSLA = 90;
        public int HighSLA = 95;

        public string HighSLAColour = "#215732";
        public string MedSLAColour = "#ed8b00";
        public string LowSLAColour = "#da291c";

        public int CallAnswerTime = 15;

        public string Username = "";
        public string Password = "";

        public string DataDirectory = "";

        public string Layout = "";
        public string CustomHTTPLayout = "";

        public string FilterCallCenters = "";
        public bool SubscriptionDebugLogging = false;
        public bool SimulationMode = false;
        public bool Webex = false;

        public string accessToken = "";
        public string accessTokenExpires = "";
        public string refreshToken = "";
        public string refreshTokenExpires = "";

        public bool CredentialsChanged = false;

        public int WebserverPort = 8080;

        public bool XSIUsernameFix = false;

        public string ActionPath = "com.dorlavex.xsi-actions";
        public string EventPath = "com.dorlavex.xsi-events";
        public string EventIp = "";

        public bool DebugLogging = true;

        public bool IgnoreSSLErrors = false;
        public bool ForceReconnectOnAgentSubscriptionErrors = false;
        public bool DeleteOldLogs = true;

        /// <summary>
        /// Set to midnight at the start of the day the object is created.
        /// </summary>
        public DateTime LastStatsResetTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

        public int WallboardLayoutInterval = 0;
    }
}
