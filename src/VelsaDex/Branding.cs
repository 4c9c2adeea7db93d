/*
 * Holds the app's branding as static state and loads it. GetBrandingURL asks a discovery service
 * for a brand URL; LoadCloudBranding downloads JSON from that URL, caches it encrypted with
 * StringCipher and parses it, and LoadCachedCloudBranding parses the cached copy instead.
 * ParseCloudBranding fills the static fields, and LoadedBranding is set only after a load parses
 * without error. UpdateShortcuts reloads branding from a new URL, saves an icon to the cache
 * folder, then restarts the executable elevated with the old name, new name and icon file name.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO;
using System.Drawing;
using Newtonsoft.Json.Linq;
using System.Net;

namespace VelsaDex
{
    class Branding
    {
        public static string AppName = "Go Wallboard for BroadWorks";
        public static string C_GO_WALLBOARD_PRODUCT = "Go Wallboard";

        public static string CRMLibraryURL = "";
        public static string RestrictedHost = "";
        public static string XSIEvents = "";
        public static string XSIActions = "";

        public static bool LoadedBranding = false;
        public static string EncodingBasicAuth = "";

        public static string BrandingCache {
            get
            {
                // Each read builds the path under the user's local application data folder and
                // creates the folder if it is missing, so callers can write into it without
                // checking.
                string CacheLocation = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\GalnotecWallboard\\Cache";

                if (!Directory.Exists(CacheLocation))
                {
                    Directory.CreateDirectory(CacheLocation);
                }

                return CacheLocation;
            }
        }

        /// <summary>
        /// Creates an instance of the named type, matching its name without regard to case; returns
        /// null when the file does not exist or when no such type is found. LoadFile needs an
        /// absolute path.
        /// </summary>
        static public object CreateNetObjectFrom(string sAssembly, string Class)
        {
            Assembly assembly = null;

            if (!File.Exists(sAssembly))
                return null;

            assembly = Assembly.LoadFile(sAssembly);

            return assembly.CreateInstance(Class, true);
        }

        public static string GetBrandingURL(string Code)
        {
            // The discovery address comes from the VELSADEX_DISCOVERY_URL environment variable
            // when set, otherwise the built-in default; the same lookup and product pair goes in
            // both the query string and the form body.
            String url = (Environment.GetEnvironmentVariable("VELSADEX_DISCOVERY_URL") ?? "https://discovery.service.example/api/v1/discover") + "?" + String.Format("lookup={0}&product={1}", Code, C_GO_WALLBOARD_PRODUCT);
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            var request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
            request.Method = "POST";
            request.Accept = "*/*";
            request.UserAgent = "Wallboard";

            String data = String.Format("lookup={0}&product={1}", Code, C_GO_WALLBOARD_PRODUCT);
            byte[] byteData = System.Text.Encoding.ASCII.GetBytes(data);

            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = byteData.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(byteData, 0, byteData.Length);
            }

            var response = (HttpWebResponse)request.GetResponse();
            var responseString = new StreamReader(response.GetResponseStream()).ReadToEnd();
            response.Close();

            JObject jObj = JObject.Parse(responseString);
            // The reply must be JSON holding data.brand_url; if data is missing, the lookup on
            // null throws, and that exception reaches the caller just as network errors from
            // GetResponse do.
            return Convert.ToString(jObj["data"]["brand_url"]);

        }

        public static void UpdateShortcuts(string urlNewBrand)
        {
            // Captured before loading because LoadCloudBranding overwrites AppName, and the
            // elevated copy needs both names to remove the old shortcut folder.
            string OldAppName = AppName;

            // The result is not checked; if the download or the cache write fails, AppName is
            // untouched and the same name is passed twice.
            LoadCloudBranding(urlNewBrand);

            // enforcing new start menu folder clean up
            System.Diagnostics.ProcessStartInfo Info = new System.Diagnostics.ProcessStartInfo();
            Info.FileName = System.Windows.Forms.Application.ExecutablePath;

            // A fresh GUID name avoids clashing with an icon an existing shortcut still uses, and
            // needs no quoting. Without a branded icon the program's own icon is written.
            String SafeFileName = Guid.NewGuid().ToString() + ".ico";
            using (var fileStream = new FileStream(BrandingCache + "\\" + SafeFileName, FileMode.Create))
            {
                (appIcon ?? Icon.ExtractAssociatedIcon(Info.FileName)).Save(fileStream);
            }
            // Both names go through QuoteArgument so a name with spaces still arrives as one
            // argument.
            Info.Arguments = string.Format("updateshortcut {0} {1} {2}", QuoteArgument(OldAppName), QuoteArgument(AppName), SafeFileName);
            Info.UseShellExecute = true;
            // The runas verb, which works only with UseShellExecute, starts the copy with
            // administrator rights behind a UAC prompt.
            Info.Verb = "runas";
            Info.CreateNoWindow = true;
            Info.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;

            // Declining the elevation prompt raises Win32Exception, which is swallowed, so the
            // branding has changed but the shortcuts stay as they were.
            try
            {
                using (System.Diagnostics.Process proc = System.Diagnostics.Process.Start(Info))
                {
                    proc.WaitForExit();
                }
            }
            catch (System.ComponentModel.Win32Exception) { } // do nothing
        }

        /// <summary>
        /// Quotes one argument by the Windows command-line rules, where backslashes escape only
        /// before a quote: n backslashes before a quote become 2n+1, and n at the end become 2n
        /// ahead of the closing quote. For a\"b the result is "a\\\"b"; C:\dir\ gives "C:\dir\\";
        /// null or empty gives "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var sb = new System.Text.StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? "")
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                    sb.Append('\\', backslashes * 2 + 1);
                else
                    sb.Append('\\', backslashes);
                backslashes = 0;
                sb.Append(c);
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// Every value comes from an entry's value property, so a missing entry gives an empty
        /// string, the default image or a null icon. Fields are assigned one by one, so an
        /// exception partway leaves the earlier ones changed.
        /// </summary>
        private static void ParseCloudBranding(String Data)
        {
            JObject jObj = JObject.Parse(Data);

            Branding.AppName = GetJsonStringValue(jObj, "APPLICATIONDISPLAYNAME");
            Branding.PartnerId = GetJsonStringValue(jObj, "PARTNERID");
            Branding.CRMLibraryURL = GetJsonStringValue(jObj, "CRMVERSIONURL");

            Branding.AboutLogo = GetJsonImageValue(jObj, "AboutLogo", new Bitmap(25, 25));
            Branding.SplashImage = GetJsonImageValue(jObj, "Splash", new Bitmap(1, 1));
            // An absent entry gives an empty array; "A,,B" gives A and B because empty items are
            // dropped.
            Branding.AllowedLayouts = GetJsonStringValue(jObj, "WALLBOARDLAYOUTS").Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            Branding.appIcon = GetJsonIconValue(jObj, "Icon");

            Branding.XSIEvents = GetJsonStringValue(jObj, "XSIEVENTS");
            Branding.XSIActions = GetJsonStringValue(jObj, "XSIACTIONS");
            Branding.RestrictedHost = GetJsonStringValue(jObj, "XSI");
            Branding.RestrictedHost = Branding.RestrictedHost.Replace("XSI Server=", "");
            Branding.RestrictedHost = Branding.RestrictedHost.Replace("https://", "");
            Branding.EncodingBasicAuth = GetJsonStringValue(jObj, "EncodingBasicAuth");
        }

        public static bool LoadCachedCloudBranding()
        {
            try
            {
                // Any failure, such as a missing file, a decryption error or bad JSON, is caught
                // and reported as false, leaving LoadedBranding as it was.
                String Crypted = File.ReadAllText(BrandingCache + "\\brand");
                var Decrypted = StringCipher.Decrypt(Crypted, "ENCODING_KEY_PLACEHOLDER");
                ParseCloudBranding(Decrypted);
            }
            catch (Exception)
            {
                return false;
            }
            Branding.LoadedBranding = true;
            return true;
        }

        public static bool LoadCloudBranding(string URL)
        {
            try
            {
                WebClient wc = new WebClient();
                String Data = wc.DownloadString(URL);
                // The download is cached before it is parsed, so text that then fails to parse is
                // still written and fails the same way in LoadCachedCloudBranding.
                File.WriteAllText(BrandingCache + "\\brand", StringCipher.Encrypt(Data, "ENCODING_KEY_PLACEHOLDER"));

                ParseCloudBranding(Data);
            }
            catch (Exception)
            {
                return false;
            }
            Branding.LoadedBranding = true;
            return true;
        }

        #region Load branding 
        /// <summary>
        /// Filled by ParseCloudBranding; appIcon is null without an Icon entry, and UpdateShortcuts
        /// then uses the executable's own icon.
        /// </summary>
        public static Image AboutLogo;
        public static string PartnerId;
        public static Image SplashImage;
        public static string[] AllowedLayouts;
        public static System.Drawing.Icon appIcon = null;

        private static Image GetJsonImageValue(JObject jObj, string Name, Image defaultImg)
        {
            if(jObj[Name] != null)
            {
                if(jObj[Name]["value"] != null)
                {
                    Byte[] bitmapData = Convert.FromBase64String((string)jObj[Name]["value"]);
                    using (System.IO.MemoryStream streamBitmap = new System.IO.MemoryStream(bitmapData))
                    {
                        // GDI+ may read the stream again when the image is drawn or saved, so a copy
                        // that does not need it is returned.
                        using (Image img = Image.FromStream(streamBitmap))
                        {
                            return new Bitmap(img);
                        }
                    }
                }
            }
            return defaultImg;
        }

        private static Bitmap GetJsonBitmapValue(JObject jObj, string Name, Image defaultImg)
        {
            if (jObj[Name] != null)
            {
                if (jObj[Name]["value"] != null)
                {
                    Byte[] bitmapData = Convert.FromBase64String((string)jObj[Name]["value"]);
                    using (System.IO.MemoryStream streamBitmap = new System.IO.MemoryStream(bitmapData))
                    {
                        var img = Image.FromStream(streamBitmap);
                        return new Bitmap(img);
                    }
                }
            }
            return null;
        }

        private static Icon GetJsonIconValue(JObject jObj, string Name)
        {
            if (jObj[Name] != null)
            {
                if (jObj[Name]["value"] != null)
                {
                    Byte[] bitmapData = Convert.FromBase64String((string)jObj[Name]["value"]);
                    using (MemoryStream streamBmp = new MemoryStream(bitmapData))
                    {
                        return new System.Drawing.Icon(streamBmp);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Expects each entry as an object with a value property, so {"PARTNERID":{"value":"42"}}
        /// gives "42"; if an entry is a plain string, Json.NET throws on the inner lookup and the
        /// load returns false.
        /// </summary>
        private static string GetJsonStringValue(JObject jObj, string Name){
            if (jObj[Name] != null)
            {
                if (jObj[Name]["value"] != null)
                {
                    return (string)jObj[Name]["value"];
                }
            }
            return "";
        }
        #endregion
    }
}
