/*
 * Loads and saves the wallboard configuration as one XML file, WallboardSettings.xml, in a chosen
 * directory. LoadSettings reads a Configuration section into the public fields and turns each Host
 * element into a WallboardHostSettings added to Hosts, marking the one flagged active as
 * ActiveHost. It also remembers the directory, which SaveSettings reuses to back up the current
 * file, rewrite it from the fields and restore the backup if writing fails. The API key, web
 * password, host passwords and host tokens pass through StringCipher with one shared key:
 * decrypted on load, encrypted on save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;


namespace VelsaDex
{
    public class SettingsReader
    {
        public int DatabaseDaysStorage = 7; // Default 1 week
        public bool DemoMode = false;
        public bool FullScreen = false;
        public string Language = "";
        public string ProductCode = "";
        public bool StatusBarOn = false;
        public bool AutoZoom = false;
        public bool ShowDescriptions = false;
        public bool DirectCallsOnly = false;
        public bool DebugLogging = false;
        public string APIKey = "";
        public int APIPort = 9000;
        public DateTime LastDemoDataCreation = DateTime.MinValue;
        /// <summary>
        /// Filled by LoadSettings in file order; LoadSettings only appends and never clears it, so
        /// loading twice on one instance lists each host twice.
        /// </summary>
        public List<WallboardHostSettings> Hosts = new List<WallboardHostSettings>();
        /// <summary>
        /// Must be one of the objects in Hosts, because SaveSettings marks the active host by
        /// comparing references, not contents; it stays null after a first load in which no host is
        /// flagged active.
        /// </summary>
        public WallboardHostSettings ActiveHost;
        /// <summary>
        /// Set by LoadSettings and used by SaveSettings for every file path, so SaveSettings
        /// expects LoadSettings to have been called first on the same instance.
        /// </summary>
        private string _Directory = "";

        public string WebUsername = "";
        public string WebPassword = "";

        /// <summary>
        /// Key passed to StringCipher.Encrypt and Decrypt for every secret in the file; the same
        /// key is used in both directions, so a file is read with the key it was written with.
        /// </summary>
        private const string C_KEY = "SETTINGS_CIPHER_KEY_PLACEHOLDER";

        /// <summary>
        /// Returns false when the file does not exist or when any exception occurs while reading;
        /// after a failure, fields and hosts read before it keep their new values. Returns true
        /// only once every Configuration element and every host has been read.
        /// </summary>
        public bool LoadSettings(string Directory)
        {
            XmlReaderSettings ReaderSettings = new XmlReaderSettings();
            _Directory = Directory;
            // Fragment conformance relaxes the reader's document-level checks, such as the
            // single-root rule.
            ReaderSettings.ConformanceLevel = ConformanceLevel.Fragment;

            // Built with a backslash separator, the same way SaveSettings builds its paths.
            var fileName = _Directory + @"\WallboardSettings.xml";

            if (File.Exists(@fileName))
            {
                try
                {
                    using (XmlReader reader = XmlReader.Create(@fileName, ReaderSettings))
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.Load(reader);

                        #region "Configuration"

                        // ShowDescriptions and FullScreen are read without a null check, so a file
                        // lacking either throws here and the load returns false; every later
                        // Configuration element is optional and leaves its field unchanged when
                        // absent. ToLower matters because SaveSettings writes bool.ToString(),
                        // which gives "True" or "False".
                        ShowDescriptions = doc.SelectSingleNode(@"/WallboardSettings/Configuration/ShowDescriptions").InnerText.ToLower() == "true" ? true : false;
                        FullScreen = doc.SelectSingleNode(@"/WallboardSettings/Configuration/FullScreen").InnerText.ToLower() == "true" ? true : false;

                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/Language") != null)
                            Language = doc.SelectSingleNode(@"/WallboardSettings/Configuration/Language").InnerText;

                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/StatusBar") != null)
                            StatusBarOn = doc.SelectSingleNode(@"/WallboardSettings/Configuration/StatusBar").InnerText.ToLower() == "true" ? true : false;
                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/AutoZoom") != null)
                            AutoZoom = doc.SelectSingleNode(@"/WallboardSettings/Configuration/AutoZoom").InnerText.ToLower() == "true" ? true : false;
                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/DemoMode") != null)
                            DemoMode = doc.SelectSingleNode(@"/WallboardSettings/Configuration/DemoMode").InnerText.ToLower() == "true" ? true : false;
                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/ProductId") != null)
                            ProductCode = doc.SelectSingleNode(@"/WallboardSettings/Configuration/ProductId").InnerText;
                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/APIKey") != null)
                        {
                            String apiText = doc.SelectSingleNode(@"/WallboardSettings/Configuration/APIKey").InnerText;
                            // The element holds ciphertext; Decrypt with C_KEY turns it back into
                            // the plain key.
                            APIKey = StringCipher.Decrypt(apiText, C_KEY);
                        }
                        // Non-numeric text makes Convert.ToInt32 throw, which ends the whole load
                        // and returns false.
                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/APIPort") != null)
                            APIPort = Convert.ToInt32(doc.SelectSingleNode(@"/WallboardSettings/Configuration/APIPort").InnerText);

                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/DatabaseDaysStorage") != null)
                            DatabaseDaysStorage = Convert.ToInt32(doc.SelectSingleNode(@"/WallboardSettings/Configuration/DatabaseDaysStorage").InnerText);
                        // Parsed with the current culture, matching SaveSettings, which writes it
                        // with DateTime.ToString(); a date written under one culture's format may
                        // not parse under another.
                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/LastDemoDataCreation") != null)
                            LastDemoDataCreation = Convert.ToDateTime(doc.SelectSingleNode(@"/WallboardSettings/Configuration/LastDemoDataCreation").InnerText);


                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/WebUsername") != null)
                            WebUsername = doc.SelectSingleNode(@"/WallboardSettings/Configuration/WebUsername").InnerText;

                        if (doc.SelectSingleNode(@"/WallboardSettings/Configuration/WebPassword") != null)
                        {
                            String webText = doc.SelectSingleNode(@"/WallboardSettings/Configuration/WebPassword").InnerText;
                            WebPassword = StringCipher.Decrypt(webText, C_KEY);
                        }

                        #endregion

                        #region "Hosts"

                        // Name, Active, Username, Host, WebPort and Layout are read with no null
                        // check, so a host missing any of them throws and the load returns false
                        // with the earlier hosts already added to Hosts.
                        XmlNodeList hosts = doc.SelectNodes(@"/WallboardSettings/Hosts/Host");
                        foreach (XmlNode host in hosts)
                        {
                            WallboardHostSettings settings = new WallboardHostSettings();

                            settings.Name = host["Name"].InnerText;
                            // Unlike the Configuration flags, Active and SimulationMode compare
                            // case-sensitively with "true"; SaveSettings writes these two as the
                            // literal lowercase text, so they round-trip.
                            bool activeHost = host["Active"].InnerText == "true" ? true : false;
                            if (host["SimulationMode"] != null)
                                settings.SimulationMode = host["SimulationMode"].InnerText == "true" ? true : false;
                            settings.Username = host["Username"].InnerText;
                            // Added here to support new method of storing passwords in an encrypted manner 

                            String _passWordTemp = "";
                            // EncPassword, decrypted with C_KEY, takes priority; only when it is
                            // absent is the plain Password element read, and it must then exist.
                            // SaveSettings always writes EncPassword, so a file with plain
                            // passwords is converted on the next save.
                            if (host["EncPassword"] != null)
                            {
                                String textToDecrypt = host["EncPassword"].InnerText;
                                _passWordTemp = StringCipher.Decrypt(textToDecrypt, C_KEY);
                            }
                            else
                                _passWordTemp = host["Password"].InnerText;

                            settings.Password = _passWordTemp;
                            settings.Host = host["Host"].InnerText;
                            // The event address starts as the host address; the file has no
                            // separate element for it.
                            settings.EventIp = settings.Host;
                            // When XSIPort is absent, Port keeps whatever value a new
                            // WallboardHostSettings starts with.
                            if (host["XSIPort"] != null)
                                settings.Port = Convert.ToInt32(host["XSIPort"].InnerText);
                            settings.WebserverPort = Convert.ToInt32(host["WebPort"].InnerText);
                            settings.Layout = host["Layout"].InnerText;
                            if (host["CustomHTTPLayout"] != null)
                                settings.CustomHTTPLayout = host["CustomHTTPLayout"].InnerText;
                            if (host["LowColour"] != null)
                                settings.LowColour = host["LowColour"].InnerText;
                            if (host["MedColour"] != null)
                                settings.MedColour = host["MedColour"].InnerText;
                            if (host["HighColour"] != null)
                                settings.HighColour = host["HighColour"].InnerText;
                            if (host["LowCallCount"] != null)
                                settings.LowCallCount = Convert.ToInt32(host["LowCallCount"].InnerText);
                            if (host["HighCallCount"] != null)
                                settings.HighCallCount = Convert.ToInt32(host["HighCallCount"].InnerText);
                            if (host["LowWaitTime"] != null)
                                settings.LowWaitTime = Convert.ToInt32(host["LowWaitTime"].InnerText);
                            if (host["HighWaitTime"] != null)
                                settings.HighWaitTime = Convert.ToInt32(host["HighWaitTime"].InnerText);
                            if (host["XSIUsernameFix"] != null)
                                settings.XSIUsernameFix = Convert.ToBoolean(host["XSIUsernameFix"].InnerText);
                            if (host["FilterCallCenters"] != null)
                                settings.FilterCallCenters = host["FilterCallCenters"].InnerText;
                            if (host["LastStatsResetTime"] != null)
                                settings.LastStatsResetTime = Convert.ToDateTime(host["LastStatsResetTime"].InnerText);
                            // An absent or empty ActionPath, and likewise EventPath below, falls
                            // back to a built-in default path, so neither is empty after loading.
                            if (host["ActionPath"] != null && host["ActionPath"].InnerText != "")
                                settings.ActionPath = host["ActionPath"].InnerText;
                            else
                                settings.ActionPath = "com.dorlavex.xsi-actions";

                            if (host["EventPath"] != null && host["EventPath"].InnerText != "")
                                settings.EventPath = host["EventPath"].InnerText;
                            else
                                settings.EventPath = "com.dorlavex.xsi-events";
                            if (host["DebugLogging"] != null)
                                settings.DebugLogging = Convert.ToBoolean(host["DebugLogging"].InnerText);

                            if (host["SubscriptionDebugLogging"] != null)
                                settings.SubscriptionDebugLogging = Convert.ToBoolean(host["SubscriptionDebugLogging"].InnerText);

                            if (host["DeleteOldLogs"] != null)
                                settings.DeleteOldLogs = Convert.ToBoolean(host["DeleteOldLogs"].InnerText);
                            if (host["LowSLA"] != null)
                                settings.LowSLA = Convert.ToInt32(host["LowSLA"].InnerText);
                            if (host["HighSLA"] != null)
                                settings.HighSLA = Convert.ToInt32(host["HighSLA"].InnerText);
                            if (host["LowSLAColour"] != null)
                                settings.LowSLAColour = host["LowSLAColour"].InnerText;
                            if (host["MedSLAColour"] != null)
                                settings.MedSLAColour = host["MedSLAColour"].InnerText;
                            if (host["HighSLAColour"] != null)
                                settings.HighSLAColour = host["HighSLAColour"].InnerText;
                            if (host["CallAnswerTime"] != null)
                                settings.CallAnswerTime = Convert.ToInt32(host["CallAnswerTime"].InnerText);
                            if (host["IgnoreSSLErrors"] != null)
                                settings.IgnoreSSLErrors = Convert.ToBoolean(host["IgnoreSSLErrors"].InnerText);
                            if (host["WallboardLayoutInterval"] != null)
                                settings.WallboardLayoutInterval = Convert.ToInt32(host["WallboardLayoutInterval"].InnerText);
                            if (host["Webex"] != null)
                                settings.Webex = Convert.ToBoolean(host["Webex"].InnerText);


                            // Tokens are decrypted only when the element has text; an empty or
                            // missing element leaves the field as a new WallboardHostSettings sets
                            // it.
                            if (host["accessToken"] != null)
                                if (host["accessToken"].InnerText != "")
                                    settings.accessToken = StringCipher.Decrypt(host["accessToken"].InnerText, C_KEY);
                            if (host["accessTokenExpires"] != null)
                                settings.accessTokenExpires = host["accessTokenExpires"].InnerText;

                            if (host["refreshToken"] != null)
                                if (host["refreshToken"].InnerText != "")
                                    settings.refreshToken = StringCipher.Decrypt(host["refreshToken"].InnerText, C_KEY);
                            if (host["refreshTokenExpires"] != null)
                                settings.refreshTokenExpires = host["refreshTokenExpires"].InnerText;


                            Hosts.Add(settings);
                            // If several hosts are flagged active, the last one in the file wins;
                            // if none is, ActiveHost keeps its previous value.
                            if (activeHost)
                                ActiveHost = settings;

                        }//foreach host

                        #endregion
                        reader.Close();
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.Log("LoadSettings : " + fileName + " Exception " + ex.Message);
                    return false;
                }
            }
            return false;
        }


        

        /// <summary>
        /// Writes every field back to the directory from the last LoadSettings. The order is: copy
        /// the current file to WallboardSettings.xml.backup, overwrite the file, and on any failure
        /// while writing copy the backup back over it. Returns true on success and false after a
        /// failed write, whether or not the restore worked.
        /// </summary>
        public bool SaveSettings()
        {

            var fileName = _Directory + @"\WallboardSettings.xml";
            try
            {
                // A failed backup, for example when no settings file exists yet, is only logged
                // and the save carries on.
                File.Copy(_Directory + @"\WallboardSettings.xml", _Directory + @"\WallboardSettings.xml.backup", true);
            }
            catch (Exception ex)
            {
                Logger.Log("SaveSettings - Backup Failed : " + fileName + " Exception " + ex.Message);

            }
            // With a debugger attached, an extra copy is kept whose name carries the current time,
            // so repeated saves do not overwrite each other unless made within the same second;
            // any error here is ignored.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                try
                {
                    File.Copy(_Directory + @"\WallboardSettings.xml", _Directory + @"\WallboardSettings.xml.backup." + DateTime.Now.ToString("yyyy-dd-M-HH-mm-ss"), true);

                }
                catch (Exception) { }
            }

            try
            {
                // XmlWriter.Create truncates the existing file, which is why the backup is taken
                // first.
                using (XmlWriter xWriter = XmlWriter.Create(fileName))
                {


                    xWriter.WriteStartDocument();
                    xWriter.WriteStartElement("WallboardSettings");

                    xWriter.WriteStartElement("Configuration");

                    // bool.ToString() writes "True" or "False"; LoadSettings lowercases these
                    // before comparing.
                    xWriter.WriteElementString("ShowDescriptions", ShowDescriptions.ToString());
                    xWriter.WriteElementString("FullScreen", FullScreen.ToString());
                    xWriter.WriteElementString("DemoMode", DemoMode.ToString());
                    xWriter.WriteElementString("StatusBar", StatusBarOn.ToString());
                    xWriter.WriteElementString("AutoZoom", AutoZoom.ToString());
                    xWriter.WriteElementString("Language", Language);
                    xWriter.WriteElementString("ProductId", ProductCode);

                    // Secrets are encrypted with C_KEY before writing, mirroring the Decrypt calls
                    // in LoadSettings.
                    String encAPIKey = StringCipher.Encrypt(APIKey, C_KEY);
                    xWriter.WriteElementString("APIKey", encAPIKey);
                    xWriter.WriteElementString("APIPort", APIPort.ToString());
                    xWriter.WriteElementString("DatabaseDaysStorage", DatabaseDaysStorage.ToString());
                    xWriter.WriteElementString("LastDemoDataCreation", LastDemoDataCreation.ToString());

                    xWriter.WriteElementString("ProductId", ProductCode);
                    
                    xWriter.WriteElementString("WebUsername", WebUsername);

                    String encWebPassword = StringCipher.Encrypt(WebPassword, C_KEY);
                    xWriter.WriteElementString("WebPassword", encWebPassword);



                    xWriter.WriteEndElement();

                    xWriter.WriteStartElement("Hosts");

                    foreach (var host in Hosts)
                    {
                        xWriter.WriteStartElement("Host");
                        xWriter.WriteElementString("Name", host.Name);
                        // SimulationMode is written only when true; LoadSettings treats a missing
                        // element as leaving the setting at its default.
                        if (host.SimulationMode)
                            xWriter.WriteElementString("SimulationMode", "true");
                        // Compares references, so a host is written active only if it is the very
                        // object held in ActiveHost.
                        if (host == this.ActiveHost)
                            xWriter.WriteElementString("Active", "true");
                        else
                            xWriter.WriteElementString("Active", "false");
                        // Host and Username are trimmed on save; a null value throws here and
                        // sends the save to the restore path.
                        xWriter.WriteElementString("Host", host.Host.Trim());
                        xWriter.WriteElementString("Username", host.Username.Trim());

                        String encPassWord = StringCipher.Encrypt(host.Password, C_KEY);
                        xWriter.WriteElementString("EncPassword", encPassWord);
                        
                        xWriter.WriteElementString("WebPort", host.WebserverPort.ToString());
                        xWriter.WriteElementString("XSIPort", host.Port.ToString());
                        xWriter.WriteElementString("Layout", host.Layout);
                        xWriter.WriteElementString("CustomHTTPLayout", host.CustomHTTPLayout);
                        xWriter.WriteElementString("LowColour", host.LowColour);
                        xWriter.WriteElementString("MedColour", host.MedColour);
                        xWriter.WriteElementString("HighColour", host.HighColour);
                        xWriter.WriteElementString("LowCallCount", host.LowCallCount.ToString());
                        xWriter.WriteElementString("HighCallCount", host.HighCallCount.ToString());
                        xWriter.WriteElementString("LowWaitTime", host.LowWaitTime.ToString());
                        xWriter.WriteElementString("HighWaitTime", host.HighWaitTime.ToString());
                        xWriter.WriteElementString("XSIUsernameFix", host.XSIUsernameFix.ToString());
                        xWriter.WriteElementString("FilterCallCenters", host.FilterCallCenters);
                        xWriter.WriteElementString("LastStatsResetTime", Convert.ToString(host.LastStatsResetTime));
                        // Empty paths are replaced with the defaults on the host object itself, so
                        // saving also changes the in-memory settings.
                        if (host.EventPath == "")
                            host.EventPath = "com.dorlavex.xsi-events";
                        if (host.ActionPath == "")
                            host.ActionPath = "com.dorlavex.xsi-actions";
                        xWriter.WriteElementString("ActionPath", host.ActionPath.Trim());
                        xWriter.WriteElementString("EventPath", host.EventPath.Trim());
                        xWriter.WriteElementString("DebugLogging", host.DebugLogging.ToString());
                        xWriter.WriteElementString("SubscriptionDebugLogging", host.SubscriptionDebugLogging.ToString());
                        xWriter.WriteElementString("DeleteOldLogs", host.DeleteOldLogs.ToString());
                        xWriter.WriteElementString("LowSLA", host.LowSLA.ToString());
                        xWriter.WriteElementString("HighSLA", host.HighSLA.ToString());
                        xWriter.WriteElementString("LowSLAColour", host.LowSLAColour);
                        xWriter.WriteElementString("MedSLAColour", host.MedSLAColour);
                        xWriter.WriteElementString("HighSLAColour", host.HighSLAColour);
                        xWriter.WriteElementString("CallAnswerTime", host.CallAnswerTime.ToString());
                        xWriter.WriteElementString("IgnoreSSLErrors", host.IgnoreSSLErrors.ToString());
                        xWriter.WriteElementString("WallboardLayoutInterval", host.WallboardLayoutInterval.ToString());
                        xWriter.WriteElementString("Webex", host.Webex.ToString());

                        String encToken = StringCipher.Encrypt(host.accessToken, C_KEY);
                        xWriter.WriteElementString("accessToken", encToken);
                        xWriter.WriteElementString("accessTokenExpires", host.accessTokenExpires);

                        String encRefreshToken = StringCipher.Encrypt(host.refreshToken, C_KEY);
                        xWriter.WriteElementString("refreshToken", encRefreshToken);
                        xWriter.WriteElementString("refreshTokenExpires", host.refreshTokenExpires);


                        xWriter.WriteEndElement();
                    }

                    xWriter.WriteEndElement();

                    xWriter.WriteEndElement();
                    xWriter.WriteEndDocument();
                    // The return value is set here, but the writer is flushed and closed when the
                    // using block disposes it; an error at that point still lands in the catch
                    // below.
                    return true;

                }
            }
            catch (Exception ex)
            {
                Logger.Log("SaveSettings - Save Failed : " + fileName + " Exception " + ex.Message);
                try
                {
                    // Restores the copy taken at the start; if that backup step failed, this
                    // copies an older backup or fails and is logged.
                    File.Copy(_Directory + @"\WallboardSettings.xml.backup", _Directory + @"\WallboardSettings.xml", true);
                }
                catch (Exception ex2)
                {
                    Logger.Log("SaveSettings - Revert Failed : " + fileName + " Exception " + ex2.Message);

                }
                return false;
            }
        }

    }


}
