/*
 * Starts the desktop wallboard. It hooks assembly resolution, handles a command-line
 * shortcut-update mode, installs crash handlers, prepares a per-user data folder, loads settings,
 * obtains branding and then runs the main form. Branding is resolved from the product code in the
 * settings. When that code is empty or yields no URL, a wizard asks for one, and cancelling the
 * wizard ends the program. Any exception during branding falls back to the cached copy so the main
 * form still opens.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using UCClient;
using HtmlAgilityPack;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Security.Cryptography;
using System.Web.UI;
using System.Linq.Expressions;

namespace VelsaDex
{  
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Resolve handlers are attached first, before any code runs that may need UCClient or
            // the connect assembly.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += CurrentDomain_ReflectionOnlyAssemblyResolve;

            string[] cmdLineArgs = Environment.GetCommandLineArgs();
                        
            // GetCommandLineArgs puts the executable path at index 0, so more than four entries
            // means at least four arguments. With updateshortcut, the next three arguments are
            // handed over and the program exits without showing any window.
            if (cmdLineArgs.Length > 4) {
                if (cmdLineArgs[1] == "updateshortcut") {
                    BrandingShortcutUpdater.UpdateShortcuts(cmdLineArgs[2], cmdLineArgs[3], cmdLineArgs[4]);
                    return;
                }
            }

            // With a debugger attached, the handlers are left off, so exceptions break into the
            // debugger instead of closing the application.
            if (Debugger.IsAttached == false)
            {
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(Application_ThreadException);
            }

            // set up the data directory
            // get the local app data folder
            string DataDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GalnotecWallboard";
            // if the directory doesn't exist we need to create it
            if (!Directory.Exists(DataDirectory)) Directory.CreateDirectory(DataDirectory);

            SettingsReader reader = new SettingsReader();
            reader.LoadSettings(DataDirectory);

            string url = "";
            try {

                if (reader.ProductCode != "")
                    url = Branding.GetBrandingURL(reader.ProductCode);
                
                // This branch also covers a product code that is set but maps to no URL. The
                // wizard is shown, and after it closes the URL is looked up again from
                // reader.ProductCode.
                if (url == "" || reader.ProductCode == "") {
                    var productIdWizard = new frmProductIdWizard(reader);
                    if (productIdWizard.ShowDialog() == DialogResult.Cancel) {
                        return;
                    }

                    url = Branding.GetBrandingURL(reader.ProductCode);
                }

                if (url == "") {
                    MessageBox.Show("No valid product code.");
                    return;
                }

                // if the cloud branding can't be loaded fall back to the cached copy
                if (!Branding.LoadCloudBranding(url))
                    Branding.LoadCachedCloudBranding();
            }
            catch (Exception) {
                // if we get an exception here we let the application load, and hope the issue is with the configuration and not the cloud branding
                Branding.LoadCachedCloudBranding();
            }

            // The splash form is skipped when the branding splash image is exactly one pixel high.
            if (Branding.SplashImage.Size.Height != 1) { 
                var frmSpashScreen = new frmSplash();
                frmSpashScreen.ShowDialog();
            }
            
            Application.Run(new frmMain());
            
        }

        /// <summary>
        /// Both crash handlers log the full exception text, tell the user to check the logs, and
        /// end the process with exit code 0.
        /// </summary>
        static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            Logger.Log("Application_ThreadException " + e.Exception.ToString());
            MessageBox.Show("Wallboard encountered an problem, please check the logs");
            Environment.Exit(0);
        }
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Logger.Log("CurrentDomain_UnhandledException " + e.ExceptionObject.ToString());
            MessageBox.Show("Wallboard encountered an problem, please check the logs");
            Environment.Exit(0);
        }
        /// <summary>
        /// Supplies assemblies the runtime could not find. Any name starting with UCClient, in any
        /// letter case, loads the DLL beside the executable. Any name starting with connect loads a
        /// fixed installed executable. Other names return null, so normal failure applies.
        /// </summary>
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith("UCClient", StringComparison.InvariantCultureIgnoreCase))
            {
                return Assembly.LoadFile(Path.Combine(Application.StartupPath, "UCClient.dll"));
            }
            else if (args.Name.StartsWith("connect", StringComparison.InvariantCultureIgnoreCase))
            {
                return Assembly.LoadFile(@"C:\Program Files(x86)\CRM Integration\connect.exe");
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Uses the same name matching for reflection-only loads, except that unmatched names are
        /// passed to ReflectionOnlyLoad instead of returning null.
        /// </summary>
        static Assembly CurrentDomain_ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.StartsWith("UCClient", StringComparison.InvariantCultureIgnoreCase))
            {
                return Assembly.ReflectionOnlyLoadFrom(Path.Combine(Application.StartupPath, "UCClient.dll"));
            }
            else if (args.Name.StartsWith("connect", StringComparison.InvariantCultureIgnoreCase))
            {
                return Assembly.LoadFile(@"C:\Program Files(x86)\CRM Integration\connect.exe");
            }
            else
            {
                return Assembly.ReflectionOnlyLoad(args.Name);
            }
        }
    }

    
}
