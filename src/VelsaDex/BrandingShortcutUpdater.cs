/*
 * Rebuilds the Start menu shortcut for the branded app name in the all-users Programs folder,
 * which needs administrator rights. It refuses names that do not map to a folder directly under
 * Programs, removes the old brand's folder when the name changed, writes a new shortcut to
 * GoWallboard.exe beside this executable with the cached icon, and then notifies the shell so
 * icons refresh.
 */
using System;
using System.Runtime.InteropServices;
using IWshRuntimeLibrary;

namespace VelsaDex 
{
    class BrandingShortcutUpdater
    {
        [DllImport("User32.dll", SetLastError = true)]
        public static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        [DllImport("User32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public extern static long SendMessageTimeout(int hWnd, int Msg, int wParam, int lParam, int fuFlags, int uTimeout, out int lpdwResult);

        [DllImport("Shell32.dll", SetLastError = true)]
        private static extern int SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        private const int SPI_SETICONS = 0x0058;
        private const int SPIF_UPDATEINIFILE = 0x01;
        private const int SPIF_SENDWININICHANGE = 0x02;
        private const int HWND_BROADCAST = 0xffff;
        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const int WM_SETTINGCHANGE = 0x001A;
        private const int SMTO_ABORTIFHUNG = 0x0002;
        private const int SPI_SETNONCLIENTMETRICS = 0x0002;
        private const int SHCNF_FLUSH = 0x1000;

        /// <summary>
        /// Compares full paths after trimming trailing backslashes, ignoring case. Programs\Brand
        /// is a direct child of Programs, but a name such as a\b or ..\x resolves elsewhere, and an
        /// empty name gives Programs itself, whose parent is the Start menu; these return false, as
        /// does any path error.
        /// </summary>
        private static bool IsDirectChildOf(string folder, string parent)
        {
            try
            {
                string fullFolder = System.IO.Path.GetFullPath(folder).TrimEnd('\\');
                string fullParent = System.IO.Path.GetFullPath(parent).TrimEnd('\\');
                return string.Equals(System.IO.Path.GetDirectoryName(fullFolder), fullParent, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        public static void UpdateShortcuts(string OldAppName, string NewAppName, string IconFile)
        {
            string AppFolder = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);
            string StartMenuFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu);
            string NewShortcutFolder = System.IO.Path.Combine(StartMenuFolder, "Programs", NewAppName);
            string PreviousShortcutFolder = System.IO.Path.Combine(StartMenuFolder, "Programs", OldAppName);
            string ProgramsFolder = System.IO.Path.Combine(StartMenuFolder, "Programs");

            // Keeps the later create and delete calls from reaching outside Programs.
            if (!IsDirectChildOf(NewShortcutFolder, ProgramsFolder))
                return;

            // Each delete has its own try so one failure does not skip the rest; Directory.Delete
            // is not recursive, so the folder stays if anything else is left in it.
            if(OldAppName != NewAppName && IsDirectChildOf(PreviousShortcutFolder, ProgramsFolder))
            {
                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(PreviousShortcutFolder, "Go Wallboard.lnk"));
                }
                catch { }
                try
                {
                    System.IO.File.Delete(System.IO.Path.Combine(PreviousShortcutFolder, OldAppName + ".lnk"));
                }
                catch { }
                try
                {
                    System.IO.Directory.Delete(PreviousShortcutFolder);
                }
                catch { }
            }
            
            // create folder if needed
            if (!System.IO.Directory.Exists(NewShortcutFolder))
                System.IO.Directory.CreateDirectory(NewShortcutFolder);

            // delete previous shortcut
            try
            {
                // Removes the generically named shortcut from the new folder; the replacement is
                // named after the brand.
                System.IO.File.Delete(System.IO.Path.Combine(NewShortcutFolder, "Go Wallboard.lnk"));
            }
            catch { }
            string ShortCutFile = System.IO.Path.Combine(NewShortcutFolder, NewAppName + ".lnk");

            WshShell shell = new WshShell();
            IWshShortcut shortcut = shell.CreateShortcut(ShortCutFile) as IWshShortcut;
            shortcut.TargetPath = AppFolder + "\\GoWallboard.exe";
            shortcut.WorkingDirectory = AppFolder;
            // The icon file must already be in the cache folder; the caller passes only its file
            // name.
            shortcut.IconLocation = Branding.BrandingCache + "\\" + IconFile;
            shortcut.Save();

            try
            {
                int res;
                // Broadcasts the settings change with a 5000 ms timeout, skipping hung windows, so
                // one unresponsive window cannot block this.
                SendMessageTimeout(HWND_BROADCAST, WM_SETTINGCHANGE, 0, 0, SMTO_ABORTIFHUNG, 5000, out res);
            }
            catch { }

            try
            {
                SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_FLUSH, IntPtr.Zero, IntPtr.Zero);
            }
            catch { }
        }
    }
}
