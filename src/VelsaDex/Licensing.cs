/*
 * Checks whether this program may run and caches the outcome in the current user's registry. A
 * serial is first checked offline by a weighted check digit; InitialiseLicenceCheck then either
 * asks the licence web service through ServiceCheck or, with no serial, falls back to the registry
 * trial logic in LicenseCheck. ServiceCheck stores each server reply under sRegKey "Data", encoded
 * with EncodeText, and keeps its EncodeHash under SimKey, so the reply can be replayed while
 * offline. Each outcome is recorded in lResults per licence type, and LastLicenseCheckOk and
 * LastLicenceCheckMessage only report something once InitialiseLicenceCheck has run for that type.
 * A separate list of API users is kept as XML in the branding cache.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using System.Collections.Specialized;

namespace VelsaDex
{

    class Licensing
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER for OpenSubKey in GetSerial; sRegKey names the same key as
        /// a full path because Registry.GetValue and SetValue need the hive prefix.
        /// </summary>
        public static string ApplicationReg = @"Software\Wallboard";
        internal static string sRegKey = @"HKEY_CURRENT_USER\Software\Wallboard";
        /// <summary>
        /// SimKey's default value holds the EncodeHash of the cached "Data" value, and ServiceCheck
        /// trusts the cache only when the two match.
        /// </summary>
        internal static string SimKey = @"HKEY_CURRENT_USER\Software\DigitalPersona\Applications\Sim.3";
        /// <summary>
        /// LicenseCheck reads this key's default value as the source string for the unlock code.
        /// </summary>
        internal static string GnvKey = @"HKEY_CURRENT_USER\Software\Classes\GnvHelper";
        /// <summary>
        /// The default value holds a GUID created once and appended to every cached server reply
        /// before encoding.
        /// </summary>
        internal static string OLEKey = @"HKEY_CURRENT_USER\Software\Classes\OLEViewer TypeLib Reader.3";
        /// <summary>
        /// The default value holds either a trial marker starting with "g" or an unlock code;
        /// LicenseCheck tells them apart by that first letter.
        /// </summary>
        internal static string SetupSensorKey = @"HKEY_CURRENT_USER\Software\Classes\SetupSensor.3";

        /// <summary>
        /// These codes are compared with the LicenseRequired argument; releasing a WallboardLicense
        /// also wipes the cached registry values.
        /// </summary>
        public const string WallboardLicense = "WLL";
        public const string APILicence = "API";

        /// <summary>
        /// LoadAPISessions replaces this list as a whole rather than merging into it.
        /// </summary>
        public static List<APIUser> RegisteredAPIUsers = new List<APIUser>();

        public static bool ValidateLicense(string sSerial)
        {
            // The serial must be exactly 8 characters once trimmed; any other length, including an
            // empty or blank string, returns false.
            if (Strings.Len(Strings.Trim(sSerial)) == 8)
            {
                int CheckDigit = 0;
                // Each of the first seven characters maps to its 1-based place in a 35-character
                // alphabet (1 to 9, then A to Z, no zero), ignoring case, and a character not in
                // it counts 0; odd places weigh 1 and even places weigh 3. For "1111111E" the sum
                // is 1+3+1+3+1+3+1 = 13.
                CheckDigit =
                    Strings.InStr("123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", Strings.Mid(sSerial, 1, 1), Constants.vbTextCompare) +
                    Strings.InStr("123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", Strings.Mid(sSerial, 2, 1), Constants.vbTextCompare) * 3 +
                    Strings.InStr("123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", Strings.Mid(sSerial, 3, 1), Constants.vbTextCompare) +
                    Strings.InStr("123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", Strings.Mid(sSerial, 4, 1), Constants.vbTextCompare) * 3 +
                    Strings.InStr("123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", Strings.Mid(sSerial, 5, 1), Constants.vbTextCompare) +
                    Strings.InStr("123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", Strings.Mid(sSerial, 6, 1), Constants.vbTextCompare) * 3 +
                    Strings.InStr("123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", Strings.Mid(sSerial, 7, 1), Constants.vbTextCompare);

                // The result always falls in 1..35, so it names a real alphabet character; for the
                // sum 13 it gives 14, which is "E".
                CheckDigit = (CheckDigit % 35) + 1;

                // The eighth character must sit at that alphabet place; a character outside the
                // alphabet, such as "0", gives 0 and so always fails.
                if (CheckDigit == Strings.InStr("123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ", Strings.Mid(sSerial, 8, 1), Constants.vbTextCompare))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (Strings.Len(Strings.Trim(sSerial)) > 0)
            {
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Loads previously registered users
        /// </summary>
        public static void LoadAPISessions()
        {
            // A missing file leaves the current list untouched, and any read or parse error is
            // swallowed, so the list only changes when deserialisation succeeds.
            try
            {
                string path = Branding.BrandingCache + @"\sessions";
                if (System.IO.File.Exists(path))
                {
                    System.IO.TextReader reader = new System.IO.StreamReader(path);
                    // The serializer is built from the list's runtime type, List<APIUser>, which
                    // matches what SaveAPISessions writes.
                    System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(RegisteredAPIUsers.GetType());

                    RegisteredAPIUsers = (List<APIUser>)x.Deserialize(reader);
                    reader.Close();
                }
            }
            catch (Exception ex) { }
        }

        public static void SaveAPISessions()
        {
            try
            {
                // The file is overwritten with the whole current list, and errors are swallowed,
                // so a failed save goes unreported.
                string path = Branding.BrandingCache + @"\sessions";
                System.IO.TextWriter writer = new System.IO.StreamWriter(path);
                System.Xml.Serialization.XmlSerializer x = new System.Xml.Serialization.XmlSerializer(RegisteredAPIUsers.GetType());
                x.Serialize(writer, RegisteredAPIUsers);
                writer.Close();
            }
            catch (Exception ex) { }
        }

        // Retrieve license from registry
        public static string GetSerial()
        {
            // Returns "" both when the key is absent and when it has no "Serial" value.
            Microsoft.Win32.RegistryKey reg = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(ApplicationReg, true);
            if (reg != null)
            {
                return reg.GetValue("Serial", "").ToString();
            }
            else return "";
        }

        /// <summary>
        /// Posts the same fields as ServiceCheck plus Release=1, but with version 3.0. Any reply
        /// that parses as XML counts as success; its content is never inspected. Network errors
        /// come back in sError with false. For the wallboard licence the cached serial, data and
        /// hash are cleared whether or not the server was reached.
        /// </summary>
        public static bool ReleaseLicense(string Serial, string User, string LicenseRequired, string PartnerId, out string sError)
        {
            bool ReleaseResult = false;
            sError = "";

            string Server = "";
            string LocationCountry = "";
            string LocationArea = "";
            string VersionMajor = "3";
            string VersionMinor = "0";
            string Revision = "";

            // Ensure TLS 1.2 is used
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            System.Net.WebClient objWebClient = new System.Net.WebClient();
            NameValueCollection objNameValueCollection = new NameValueCollection();

            // UserId is sent only when a user is given; License is sent when either value is
            // non-empty, and the non-short-circuit | still gives the plain OR result.
            if (Strings.Len(User) > 0)
                objNameValueCollection.Add("UserId", User);

            if (Strings.Len(User) > 0 | Strings.Len(LicenseRequired) > 0)
                objNameValueCollection.Add("License", LicenseRequired);

            // Server, location and revision are always sent, as empty fields.
            objNameValueCollection.Add("PartnerId", PartnerId);
            objNameValueCollection.Add("Server", Server);
            objNameValueCollection.Add("LocationCountry", LocationCountry);
            objNameValueCollection.Add("LocationArea", LocationArea);
            objNameValueCollection.Add("Serial", Serial);
            objNameValueCollection.Add("Version", VersionMajor + "." + VersionMinor);
            objNameValueCollection.Add("Revision", Revision);
            objNameValueCollection.Add("Release", "1");

            Byte[] bPageData = null;

            try
            {
                string qs = ConstructQueryString(objNameValueCollection);
                // UploadValues sends the collection as an HTTP POST form body and returns the
                // reply bytes.
                bPageData = objWebClient.UploadValues("https://licensing.example/servicecheck.ws", objNameValueCollection);

                if (!(bPageData == null))
                {
                    // Malformed XML makes StringToPacket throw, which lands in the general catch
                    // as "Unknown Error" with ReleaseResult left false.
                    string sPageData = System.Text.Encoding.ASCII.GetString(bPageData);
                    UCClient.dbPacket oResponse = StringToPacket(sPageData);
                    ReleaseResult = true;
                }
            }
            catch (System.Net.Sockets.SocketException exp)
            {
                int iErrorCode = exp.ErrorCode;

                // Three socket error codes get fixed user-facing wording; any other code passes
                // through the exception's own message, and socket errors are not logged.
                switch (iErrorCode)
                {
                    case 10060:
                        sError = "Can't connect to the server. Please check your internet connection. If your connection is fine, please contact your maintainer.";
                        break;

                    case 11004:
                        sError = "No internet access. Please check your internet connection.";
                        break;

                    case 11001:
                        sError = "No internet access. Please check your internet connection.";
                        break;

                    default:
                        sError = exp.Message;
                        break;
                }
            }
            catch (System.Net.WebException exp)
            {
                sError = "Problem communicating with server";
                Logger.Log("Licensing - Problem communicating with server : " + exp.Message);
            }
            catch (Exception exp)
            {
                sError = "Unknown Error";
                Logger.Log("Licensing - Problem communicating with server : " + exp.Message);
            }

            // This runs after the server call whatever its outcome, so the offline cache is gone
            // even if the release never reached the server.
            if (LicenseRequired == WallboardLicense)
            {
                Microsoft.Win32.Registry.SetValue(sRegKey, "Serial", "");
                Microsoft.Win32.Registry.SetValue(SimKey, "", "");
                Microsoft.Win32.Registry.SetValue(sRegKey, "Data", "");
            }

            return ReleaseResult;
        }

        /// <summary>
        /// Built from the environment, e.g. user "ops" on machine "DESK01" gives "ops@DESK01".
        /// </summary>
        public static string UPN
        {
            get
            {
                return System.Environment.UserName + "@" + System.Environment.MachineName;
            }
        }

        /// <summary>
        /// Holds one entry per licence type. The entry is created on the first
        /// InitialiseLicenceCheck call for that type and updated in place after that.
        /// </summary>
        static List<LicenceCheckResult> lResults = new List<LicenceCheckResult>();

        public static bool LastLicenseCheckOk(string LicenceRequired)
        {
            // Returns false when no check has yet run for this licence type.
            LicenceCheckResult r = lResults.Find(x => x.LicenseType == LicenceRequired);
            if (r != null)
            {
                return r.LicenceOk;
            }
            return false;
        }

        public static string LastLicenceCheckMessage(string LicenceRequired)
        {
            // Returns "" when no check has yet run for this licence type.
            LicenceCheckResult r = lResults.Find(x => x.LicenseType == LicenceRequired);
            if (r != null)
            {
                return r.LicenseResult;
            }
            return "";
        }

        /// <summary>
        /// Every path writes the same message to sErr and to the stored result. A serial leads to
        /// the server or cached check, and an empty serial leads to the trial logic.
        /// </summary>
        public static bool InitialiseLicenceCheck(string Serial, string User, string LicenseRequired, string PartnerId, out string sErr)
        {
            LicenceCheckResult r = lResults.Find(x => x.LicenseType == LicenseRequired);

            if (r == null)
            {
                r = new LicenceCheckResult();
                r.LicenseType = LicenseRequired;
                lResults.Add(r);
            }

            // Cleared first, so every early return below leaves the type marked as not licensed.
            r.LicenceOk = false;

            if (Strings.Len(Serial) > 0)
            {
                UCClient.dbResult res = ServiceCheck(Serial, User, LicenseRequired, PartnerId);

                if (res.Success == true)
                {
                    // An empty ExpiryDate skips the expiry test. A date parsing to
                    // DateTime.MinValue is also treated as no expiry, and only a current time
                    // strictly after the expiry fails.
                    string sDate = res["ExpiryDate"].ToString();

                    if (Strings.Len(sDate) > 0)
                    {
                        DateTime Expiry = DateTime.Parse("1/1/0001 12:00:00 AM");
                        Expiry = Convert.ToDateTime(sDate);

                        if (Expiry != DateTime.Parse("1/1/0001 12:00:00 AM"))
                        {
                            if (System.DateTime.Now > Expiry)
                            {
                                sErr = "The license has expired. Please obtain a license for continued use.";
                                r.LicenseResult = sErr;
                                return false;
                            }
                        }
                    }

                    // LicenseAllocated must equal the requested code exactly, except that the API
                    // code expects the text "Client side API". A WLL request passes with "WLL" and
                    // fails with "Client side API".
                    if (Strings.Len(res["LicenseAllocated"]) > 0)
                    {
                        string type = LicenseRequired;

                        if (LicenseRequired == APILicence)
                            type = "Client side API";

                        if (res["LicenseAllocated"].ToString() != type)
                        {
                            sErr = "No Wallboard licenses allocated. Please obtain a license for continued use.";
                            r.LicenseResult = sErr;
                            return false;
                        }
                        else
                        {
                            sErr = "";
                            r.LicenceOk = true;
                            r.LicenseResult = sErr;
                            return true;

                        }
                    }
                    else
                    {
                        sErr = "No licenses allocated. Please obtain a license for continued use.";
                        r.LicenseResult = sErr;
                        return false;
                    }
                }
                else
                {
                    // A failed result, whether from the server or an unusable offline cache,
                    // carries its own error text.
                    sErr = res.ErrorText;
                    r.LicenseResult = sErr;
                    return false;
                }
            }
            else
            {
                string licRes = "";
                // LicenseCheck returns -1 when no trial marker could be stored, 1 when valid and 0
                // otherwise. For 1, licRes is either the trial end text or "".
                switch (LicenseCheck(out licRes))
                {
                    case -1:
                        sErr = "Could not issue trial. Trying running as an administrator.";
                        r.LicenseResult = sErr;
                        return false;

                    case 1:
                        sErr = licRes;
                        r.LicenceOk = true;
                        r.LicenseResult = sErr;
                        return true;

                    default:
                        sErr = "The trial has expired. Please obtain a license for continued use.";
                        r.LicenseResult = sErr;
                        return false;
                }
            }
        }

        private class ResponseResult
        {
            /// <summary>
            /// These string values match the status and error codes that ServiceCheck passes to
            /// UCClient.dbResult.
            /// </summary>
            public const string Success = "SUCCESS";
            public const string Failure = "FAILURE";
            public const string Pending = "PENDING";
        }

        private class ErrorCode
        {
            public const string NoError = "NOERROR";
            public const string Aborted = "ABORTED";
            public const string CommandNotSupported = "COMMANDNOTSUPPORTED";
            public const string DataError = "DATAERROR";
            public const string Duplicate = "DUPLICATE";
            public const string InvalidUser = "INVALIDUSER";
            public const string MissingParameter = "MISSINGPARAMETER";
            public const string NoData = "NODATA";
            public const string NoEntity = "NOENTITY";
            public const string NoPermission = "NOPERMISSION";
            public const string NoSession = "NOSESSION";
            public const string NotAvailable = "NOTAVAILABLE";
            public const string NotHosted = "NOTHOSTED";
            public const string NotLoggedIn = "NOTLOGGEDIN";
            public const string NotReady = "NOTREADY";
            public const string WrongState = "WRONGSTATE";
            public const string WrongType = "WRONGTYPE";
            public const string NoDestination = "NODESTINATION";
            public const string NoRows = "NOROWS";
            public const string Timeout = "TIMEOUT";
            public const string UnknownCommand = "UNKNOWNCOMMAND";
            public const string Underlying = "UNDERLYING";
            public const string Unknown = "UNKNOWN";
        }

        /// <summary>
        /// Returns a lowercase 36-character GUID, or with bRaw the 32 hex digits with every hyphen
        /// removed.
        /// </summary>
        internal static string GetGuid(bool bRaw = false)
        {
            string str = null;
            if (bRaw)
            {
                str = Strings.Replace(System.Guid.NewGuid().ToString().ToLower(), "-", "", 1, -1, Constants.vbBinaryCompare);
            }
            else
            {
                str = System.Guid.NewGuid().ToString().ToLower();
            }

            return str;
        }

        private static void PostEventError(string Data)
        {
            // Writes only to standard output, not to the log file.
            System.Console.WriteLine(Data);
        }

        /// <summary>
        /// Joins pairs as name=value with "&amp;", e.g. Serial ABC and Release 1 give
        /// "Serial=ABC&amp;Release=1". Values are inserted as they are, and a name with several
        /// values appears once with them comma-joined.
        /// </summary>
        public static string ConstructQueryString(NameValueCollection parameters)
        {
            List<string> items = new List<string>();

            foreach (string name in parameters)
                items.Add(name + "=" + parameters[name]);

            return String.Join("&", items.ToArray());
        }

        /// <summary>
        /// Posts the licence query, and on a reply caches it in the registry and turns any server
        /// error element into a failure. With no reply it falls back to the last cached reply if
        /// its hash still matches.
        /// </summary>
        private static UCClient.dbResult ServiceCheck(string Serial, string User, string LicenseRequired, string PartnerId)
        {
            string err = "";
            string Server = "";
            string LocationCountry = "";
            string LocationArea = "";
            string VersionMajor = "3";
            string VersionMinor = "1";
            string Revision = "";

            // Ensure TLS 1.2 is used
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            System.Net.WebClient objWebClient = new System.Net.WebClient();
            NameValueCollection objNameValueCollection = new NameValueCollection();

            if (Strings.Len(User) > 0)
                objNameValueCollection.Add("UserId", User);
            if (Strings.Len(User) > 0 | Strings.Len(LicenseRequired) > 0)
                objNameValueCollection.Add("License", LicenseRequired);

            objNameValueCollection.Add("PartnerId", PartnerId);
            objNameValueCollection.Add("Server", Server);
            objNameValueCollection.Add("LocationCountry", LocationCountry);
            objNameValueCollection.Add("LocationArea", LocationArea);
            objNameValueCollection.Add("Serial", Serial);
            objNameValueCollection.Add("Version", VersionMajor + "." + VersionMinor);
            objNameValueCollection.Add("Revision", Revision);

            Byte[] bPageData = null;

            try
            {
                string qs = ConstructQueryString(objNameValueCollection);
                bPageData = objWebClient.UploadValues("https://licensing.example/servicecheck.ws", objNameValueCollection);
            }
            catch (System.Net.Sockets.SocketException exp)
            {
                int iErrorCode = exp.ErrorCode;

                switch (iErrorCode)
                {
                    case 10060:
                        err = "Can't connect to the server. Please check your internet connection. If your connection is fine, please contact your maintainer.";
                        break;

                    case 11004:
                        err = "No internet access. Please check your internet connection.";
                        break;

                    case 11001:
                        err = "No internet access. Please check your internet connection.";
                        break;

                    default:
                        err = exp.Message;
                        break;
                }
            }
            catch (System.Net.WebException exp)
            {
                err = "Problem communicating with server";
                Logger.Log("Licensing - Problem communicating with server : " + exp.Message);
            }
            catch (Exception exp)
            {
                err = "Unknown Error";
                Logger.Log("Licensing - Problem communicating with server : " + exp.Message);
            }

            string r1 = "";
            // Registry.GetValue returns null when the key is absent, so r1 stays "" until the
            // first successful reply creates the GUID.
            if (Microsoft.Win32.Registry.GetValue(OLEKey, "", "") != null)
                r1 = Microsoft.Win32.Registry.GetValue(OLEKey, "", "").ToString();

            string sResult = null;
            UCClient.dbPacket oResponse = null;

            // bPageData stays null only when the upload threw, so err already holds the reason.
            if (bPageData == null) // could not connect to our server, use last successful query
            {
                sResult = Convert.ToString(Microsoft.Win32.Registry.GetValue(sRegKey, "Data", ""));

                // The cache is used only if stored Data is non-empty and its hash equals the
                // SimKey value; otherwise the result is FAILURE with code TIMEOUT and the network
                // error text.
                if (Strings.Len(sResult) > 0 && Convert.ToString(Microsoft.Win32.Registry.GetValue(SimKey, "", "")) == EncodeHash(sResult))
                {
                    sResult = DecodeText(sResult);
                    // Drops the ":#:" marker and the GUID appended at save time, leaving only the
                    // reply XML.
                    sResult = Strings.Left(sResult, Strings.InStr(sResult, ":#:", Constants.vbBinaryCompare) - 1);

                    oResponse = StringToPacket(sResult);
                    return new UCClient.dbResult("SUCCESS", oResponse);
                }
                else
                {
                    return new UCClient.dbResult("FAILURE", "TIMEOUT", err);
                }
            }
            else // our server returned a value
            {
                string sPageData = System.Text.Encoding.ASCII.GetString(bPageData);
                oResponse = StringToPacket(sPageData);

                // The GUID is made once and reused, so an unchanged reply encodes to the same Data
                // and is not rewritten.
                if (Strings.Len(r1) == 0)
                {
                    r1 = GetGuid();
                    Microsoft.Win32.Registry.SetValue(OLEKey, "", r1);
                }

                sResult = EncodeText(oResponse.OuterXml + ":#:" + r1);

                // Data and its hash are written together, keeping the pair consistent for the
                // offline check.
                if (Microsoft.Win32.Registry.GetValue(sRegKey, "Data", "") == null || sResult != Microsoft.Win32.Registry.GetValue(sRegKey, "Data", "").ToString())
                {
                    Microsoft.Win32.Registry.SetValue(sRegKey, "Data", sResult);
                    Microsoft.Win32.Registry.SetValue(SimKey, "", EncodeHash(sResult));
                }

                // A non-empty Errors\Error element turns into a FAILURE with code NOPERMISSION and
                // that text as description. The reply has already been cached by this point.
                if (Strings.Len(oResponse["Errors\\Error"]) > 0)
                {
                    oResponse["ErrorCode"] = "NOPERMISSION";
                    oResponse["Description"] = oResponse["Errors\\Error"];

                    return new UCClient.dbResult("FAILURE", oResponse);
                }
                else
                    return new UCClient.dbResult("SUCCESS", oResponse);
            }
        }

        public static int LicenseCheck(out string Result)
        {
            // An existing key without a default value yields a fresh GUID. An absent key also gets
            // a new GUID on every call, so the derived code then differs each time.
            string r1 = "";
            if (Microsoft.Win32.Registry.GetValue(GnvKey, "", "") != null)
                r1 = Microsoft.Win32.Registry.GetValue(GnvKey, "", GetGuid()).ToString();
            else
                r1 = GetGuid();

            // Picks 12 characters at fixed places (2, 4, 6, 8, 10, 12, 15, 16, 18, 20, 22, 25) of
            // the GUID text, skipping its hyphens.
            r1 = Strings.Mid(r1, 2, 1) + Strings.Mid(r1, 4, 1) + Strings.Mid(r1, 6, 1) + Strings.Mid(r1, 8, 1) + Strings.Mid(r1, 10, 1) + Strings.Mid(r1, 12, 1) + Strings.Mid(r1, 15, 1) + Strings.Mid(r1, 16, 1) + Strings.Mid(r1, 18, 1) + Strings.Mid(r1, 20, 1) + Strings.Mid(r1, 22, 1) + Strings.Mid(r1, 25, 1);

            string r = "";

            if (Microsoft.Win32.Registry.GetValue(SetupSensorKey, "", "") != null)
                r = Microsoft.Win32.Registry.GetValue(SetupSensorKey, "", "").ToString();

            // On first run it stores "g", then the last 5 hex digits of the days since 1970-01-01,
            // then the MD5 hex of a new GUID from its 7th character, all lowercased. For 20000
            // days the hex is 4E20, padded and cut to "04e20", giving "g04e20…".
            if (Strings.Len(r) == 0)
            {
                Microsoft.Win32.Registry.SetValue(SetupSensorKey, "", Strings.LCase("g" + Strings.Right("00000000" + Conversion.Hex(DateAndTime.DateDiff(DateInterval.Day, DateTime.Parse("1/1/1970 12:00:00 AM"), DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1)), 5) + Strings.Mid(EncodeHash(GetGuid()), 7)));
                // It reads the value back; an empty result means the write did not take, and the
                // method returns -1.
                r = Microsoft.Win32.Registry.GetValue(SetupSensorKey, "", "").ToString();
            }

            if (Strings.Len(r) == 0)
            {
                Result = "Could not issue trial. Trying running as an administrator.";
                return -1;
            }
            else if (Strings.Left(r, 1) == "g")
            {
                // Val with "&h" reads the 5 hex digits as the start day, so "g04e20" gives 20000
                // days after 1970-01-01.
                int iOffset = Convert.ToInt32(Conversion.Val("&h" + Strings.Mid(r, 2, 5)));
                DateTime dStart = DateAndTime.DateAdd(DateInterval.Day, iOffset, DateTime.Parse("1/1/1970 12:00:00 AM"));
                iOffset = Convert.ToInt32(DateAndTime.DateDiff(DateInterval.Day, dStart, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1));
                Result = "Trial running until: " + DateAndTime.DateAdd(DateInterval.Day, 30, dStart).ToShortDateString();

                // Valid from the start day through 30 days after it, inclusive. A start date in
                // the future gives a negative offset and also fails.
                if (iOffset >= 0 & iOffset <= 30)
                    return 1;
                else
                    return 0;
            }
            else
            {
                // Any other stored value is an unlock code. It must equal the lowercase MD5 hex of
                // the 12 derived characters, and no message is returned.
                Result = "";
                if (Strings.LCase(EncodeHash(r1)) == r)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Hashes with MD5 and returns 32 uppercase hex digits, or "" for empty input.
        /// </summary>
        public static string EncodeHash(string sText)
        {
            if (Strings.Len(sText) == 0)
                return "";
            else
            {
                System.Text.Encoder enc = System.Text.Encoding.Unicode.GetEncoder();
                System.Security.Cryptography.MD5CryptoServiceProvider md = new System.Security.Cryptography.MD5CryptoServiceProvider();
                // The buffer is one byte longer than the UTF-16 text, so the hash covers a
                // trailing zero byte. "A" hashes the bytes 41 00 00.
                byte[] byteData = new byte[sText.Length * 2 + 1];
                enc.GetBytes(sText.ToCharArray(), 0, sText.Length, byteData, 0, true);
                byte[] hash = md.ComputeHash(byteData);
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                int i = 0;
                for (i = 0; i <= hash.Length - 1; i++)
                {
                    sb.Append(hash[i].ToString("X2"));
                }

                return sb.ToString();
            }
        }

        public static UCClient.dbPacket StringToPacket(string sXml)
        {
            // Wraps the root element, which is null when StringToElement finds no markup.
            return new UCClient.dbPacket(StringToElement(sXml));
        }

        public static System.Xml.XmlElement StringToElement(string sXml)
        {
            System.Xml.XmlDocument oResponseXml = new System.Xml.XmlDocument();
            // With no resolver, external resources referenced by the XML are not fetched.
            oResponseXml.XmlResolver = null;

            // Characters before the first "<" are dropped, so "OK<r/>" becomes "<r/>". The
            // appended "<" makes empty input pass the test and lets InStr always find a place;
            // text with no "<" becomes "" and returns null.
            if (Strings.Left(sXml + "<", 1) != "<")
                sXml = Strings.Mid(sXml, Strings.InStr(sXml + "<", "<", Constants.vbBinaryCompare));

            if (Strings.Len(sXml) == 0)
                return null;
            else
            {
                oResponseXml.LoadXml(sXml);
                oResponseXml.PreserveWhitespace = false;

                return oResponseXml.DocumentElement;
            }
        }

        /// <summary>
        /// Each character found in sEncrypt is replaced by the one 14 places later, the doubled
        /// table wrapping the end; other characters pass through unchanged.
        /// </summary>
        public static string EncodeText(string sText)
        {
            string EncodeText = "";
            int i = 0;

            while (Strings.Len(sText) > 0)
            {
                i = Strings.InStr(sEncrypt, Strings.Left(sText, 1), Constants.vbBinaryCompare);

                if (i > 0)
                {
                    // For a character at place i, the result is at place i+14 of the doubled
                    // table, e.g. place 3 gives place 17.
                    EncodeText = EncodeText + Strings.Mid(sEncrypt + sEncrypt, i + 14, 1);
                }
                else
                {
                    EncodeText = EncodeText + Strings.Left(sText, 1);
                }

                sText = Strings.Mid(sText, 2);
            }

            return EncodeText;
        }

        public static string DecodeText(string sText)
        {
            string DecodeText = "";
            int i = 0;

            while (Strings.Len(sText) > 0)
            {
                i = Strings.InStr(sEncrypt, Strings.Left(sText, 1), Constants.vbBinaryCompare);

                if (i > 0)
                {
                    // Shifts forward by the table length minus 14, undoing EncodeText for
                    // characters that appear once in the table. Place 17 gives 17+L-14 = L+3,
                    // which in the doubled table is place 3 again.
                    DecodeText = DecodeText + Strings.Mid(sEncrypt + sEncrypt, i + Strings.Len(sEncrypt) - 14, 1);
                }
                else
                {
                    DecodeText = DecodeText + Strings.Left(sText, 1);
                }

                sText = Strings.Mid(sText, 2);
            }

            return DecodeText;
        }

        /// <summary>
        /// The substitution table shared by EncodeText and DecodeText; both search it from its
        /// first occurrence of each character.
        /// </summary>
        private const string sEncrypt = "ino]}LyzABab<.>/IKV@pMN[{'J89gh£$%cCDEF0!\"defGH^&*()rstOPQ7WXY#~\\|,?Z12jklm3-_RSTUq456=+uvwx";
    }
}
