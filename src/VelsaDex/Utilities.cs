/*
 * Static helpers for the desktop app: opening an address with the platform's handler, applying
 * provider-specific defaults to host settings, filling an interval picker, and reserving an HTTP
 * URL for a port through an elevated netsh call.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace VelsaDex
{
    class Utilities
    {

        /// <summary>
        /// Hands an address (a web page or a folder) to the desktop. Mono's shell execute never
        /// reaches xdg-open for an address, so on Unix it goes to xdg-open directly.
        /// </summary>
        public static void OpenAddress(string Address)
        {
            // Backslashes become forward slashes and the address is quoted, so a path with spaces
            // reaches xdg-open as one argument.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                Process.Start("xdg-open", "\"" + Address.Replace('\\', '/') + "\"");
            else
                Process.Start(Address);
        }

        #region "Settings Functions"

        public static void CheckProviderHostSettings(WallboardHostSettings _Host)
        {
            
            // Host names compare case-insensitively; three exact names turn on XSIUsernameFix and
            // any host containing one domain gets its own action and event paths. Nothing is
            // switched back off for other hosts.
            if (_Host.Host.ToLower() == "api.thevoicefactory.co.uk" || _Host.Host.ToLower() == "cp.nextiva.com" || _Host.Host.ToLower() == "cp.nhc.nextiva.com")
                _Host.XSIUsernameFix = true;
            if(_Host.Host.ToLower().Contains("voipit.nl"))
            {
                _Host.ActionPath = "nl.whereiam.xsi-actions";
                _Host.EventPath = "nl.whereiam.xsi-events";
            }
        }

        public static void PopulateTimes(int CurrentInterval, System.Windows.Forms.ComboBox aCombo)
        {
            aCombo.Items.Clear();
            aCombo.Items.Add(new ComboBoxItem("N/A", "0", false));
            aCombo.Items.Add(new ComboBoxItem("10 sec", "10000", false));
            aCombo.Items.Add(new ComboBoxItem("30 sec", "30000", false));
            aCombo.Items.Add(new ComboBoxItem("1 min", "60000", false));
            aCombo.Items.Add(new ComboBoxItem("2 min", "120000", false));
            aCombo.Items.Add(new ComboBoxItem("5 min", "300000", false));
            aCombo.Items.Add(new ComboBoxItem("10 min", "600000", false));

            // Values are milliseconds; the item whose value text equals CurrentInterval is
            // selected, so 60000 selects "1 min", while 45000 leaves nothing selected because the
            // items were just recreated.
            foreach (ComboBoxItem currentItem in aCombo.Items)
            {
                if (currentItem.Value.ToString() == CurrentInterval.ToString())
                {
                    aCombo.SelectedItem = currentItem;
                }
            }
            
        }

        public enum ReserveURLResult
        {
            Success,
            Failed,
            UserNotAuthenticate
        }

        public static ReserveURLResult ReserveURL(int Port )
        {
#pragma warning disable CA1416 // Windows only API

            ProcessStartInfo psi = new ProcessStartInfo();
            var logDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\GalnotecWallboard\Logs\";

            psi.FileName = "cmd.exe";
            // cmd.exe runs netsh to add an HTTP URL reservation for every host name on the port,
            // granting it to the Everyone SID (S-1-1-0), and appends netsh's output to
            // wallboarduac.log in the app's log folder.
            psi.Arguments = " /C " + Path.Combine(System.Environment.SystemDirectory, "netsh.exe") + " http add urlacl url=http://*:" + Port.ToString() + "/ sddl=D:(A;;GX;;;S-1-1-0) >> \"" + logDirectory + "wallboarduac.log\"";
            psi.UseShellExecute = true;
            psi.Verb = "runas";
            psi.CreateNoWindow = true;
            psi.WindowStyle = ProcessWindowStyle.Hidden;

            try
            {
                Process p = Process.Start(psi);
                p.WaitForExit();
                // Success means the elevated process started and exited; its exit code is not
                // read, so netsh's own result appears only in the log.
                return ReserveURLResult.Success;
            }
            catch (Win32Exception ex)
            {
                // 1223 is the Win32 code for an operation cancelled by the user, as when the
                // elevation prompt is declined.
                if (ex.NativeErrorCode == 1223)
                    return ReserveURLResult.UserNotAuthenticate;
                else
                    return ReserveURLResult.Failed;

            }
#pragma warning restore CA1416 // Windows only API
        }

        #endregion

    }
}
