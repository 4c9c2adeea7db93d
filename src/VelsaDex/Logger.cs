using System;
using System.Diagnostics;
using System.Text;
using System.IO;

namespace VelsaDex
{
    /// <summary>
    /// Static logger that writes to a daily file under LocalApplicationData. The directory is
    /// resolved on first use and kept for the life of the process.
    /// </summary>
    class Logger
    {
        private static string _LoggingDirectory = "";
        private static readonly object _WriteLock = new object();
        public static bool Enabled = true;

        /// <summary>
        /// Logs an event to the application log file in the logging directory
        /// </summary>
        /// <param name="Event">Event to log</param>
        public static void Log(string Event)
        {
            if (!Enabled)
                return;

            try
            {
                string logEntry = ReplaceCRLF(Event);

                // Resolved only once, yet each new day still goes to a new file, because
                // GetLogName adds the current date.
                if (_LoggingDirectory == "")
                    _LoggingDirectory = GetLoggingDirectory();

                // The timestamp holds only the time; the date is in the file name.
                string lineEntry = String.Format("{0:HH:mm:ss} ", System.DateTime.Now) + "- " + logEntry;
                // One writer at a time, so two entries never seek to the same end and overwrite
                // each other.
                lock (_WriteLock)
                using (System.IO.FileStream fs = new System.IO.FileStream(GetLogName(), FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    // ASCII encoding turns any non-ASCII character into "?".
                    byte[] msg = System.Text.Encoding.ASCII.GetBytes(lineEntry.ToCharArray());
                    byte[] crlf = System.Text.Encoding.ASCII.GetBytes(Environment.NewLine.ToCharArray());
                    // OpenOrCreate does not append, so this seek is what preserves earlier
                    // entries. FileShare.ReadWrite lets other processes read or write the file
                    // meanwhile; the lock guards only this process.
                    fs.Seek(0, SeekOrigin.End);
                    fs.Write(msg, 0, msg.Length);
                    fs.Write(crlf, 0, crlf.Length);
                }
            }
            catch (Exception ex)
            {
                // A failed write, including one caused by a null Event, goes to the Windows Event
                // Log instead and is never rethrown.
                WriteEventLog(GetApplicationName() + " : Exception writing to log file : " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the log file name based on the application name and current date, i.e. Name-yyyyMMdd.log
        /// </summary>
        /// <returns>Full/path/Name-yyyyMMdd.log</returns>
        public static string GetLogName()
        {
            return _LoggingDirectory + "\\" + GetApplicationName() + "-" + String.Format("{0:yyyyMMdd}", System.DateTime.Now) + ".log";
        }

        /// <summary>
        /// Writes an entry to the Windows Event Log
        /// </summary>
        /// <param name="sEvent">Event to log</param>
        private static void WriteEventLog(string sEvent)
        {
            try
            {
                string sSource = "Galnotec Dorlavex Wallboard";
                string sLog = "Application";

                // Creating an event source normally needs administrator rights; any failure here
                // is dropped silently.
                if (!EventLog.SourceExists(sSource))
                    EventLog.CreateEventSource(sSource, sLog);

                EventLog.WriteEntry(sSource, sEvent, EventLogEntryType.Error, 100);
            }
            catch { }
        }

        /// <summary>
        /// Gets the application name based on the running executable
        /// </summary>
        /// <returns></returns>
        private static string GetApplicationName()
        {
            string applicationName;
            try
            {
                // The first command-line argument is the executable path, so the log file takes
                // the executable's name.
                applicationName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
            }
            catch
            {
                applicationName = "Unknown";
            }
            return applicationName;
        }

        /// <summary>
        /// Gets the logging directory in LocalApplicationData, creating it if needed
        /// </summary>
        /// <returns>Fully qualified path of the logging directory</returns>
        public static string GetLoggingDirectory()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\GalnotecWallboard\\Logs";

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// Replaces carriage returns in an event string with a | so that it doesn't break the log format
        /// </summary>
        /// <param name="eventString"></param>
        /// <returns></returns>
        private static string ReplaceCRLF(string eventString)
        {
            // Only the exact Environment.NewLine sequence is replaced; a lone carriage return or
            // line feed stays in the entry.
            return eventString.Replace(Environment.NewLine, "|");
        }
    }

    /// <summary>
    /// Writes LogName-yyyyMMdd.log into a chosen directory, defaulting to the application base
    /// directory. With the default empty name, the file is "-yyyyMMdd.log".
    /// </summary>
    class NamedLogger
    {
        public string LogName;
        private string _LoggingDirectory;
        /// <summary>
        /// The lock is static, so all instances share it, even when they write different files.
        /// </summary>
        private static readonly object _WriteLock = new object();
        public bool Enabled = true;

        /// <summary>
        /// Named logger
        /// </summary>
        /// <param name="LoggerName">The name of the log.</param>
        /// <param name="Path">The logging directory.</param>
        public NamedLogger(string LoggerName = "", string Path = "")
        {
            LogName = LoggerName;
            _LoggingDirectory = Path;
        }

        /// <summary>
        /// Logs an event to the application log file in the logging directory
        /// </summary>
        /// <param name="Event">Event to log</param>
        public void Log(string Event)
        {
            if (!Enabled)
                return;

            try
            {
                string logEntry = ReplaceCRLF(Event);

                string lineEntry = String.Format("{0:HH:mm:ss} ", System.DateTime.Now) + "- " + logEntry;
                // One writer at a time, so two entries never seek to the same end and overwrite
                // each other.
                lock (_WriteLock)
                using (System.IO.FileStream fs = new System.IO.FileStream(GetLogName(), FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                {
                    byte[] msg = System.Text.Encoding.ASCII.GetBytes(lineEntry.ToCharArray());
                    byte[] crlf = System.Text.Encoding.ASCII.GetBytes(Environment.NewLine.ToCharArray());
                    fs.Seek(0, SeekOrigin.End);
                    fs.Write(msg, 0, msg.Length);
                    fs.Write(crlf, 0, crlf.Length);
                }
            }
            catch (Exception ex)
            {
                WriteEventLog(LogName + " : Exception writing to log file : " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the log file name based on the log name and current date, i.e. Name-yyyyMMdd.log
        /// </summary>
        /// <returns>Full/path/Name-yyyyMMdd.log</returns>
        public string GetLogName()
        {
            return LoggingDirectory + "\\" + LogName + "-" + String.Format("{0:yyyyMMdd}", System.DateTime.Now) + ".log";
        }

        /// <summary>
        /// Writes an entry to the Windows Event Log
        /// </summary>
        /// <param name="sEvent">Event to log</param>
        private void WriteEventLog(string sEvent)
        {
            try
            {
                string sSource = "Galnotec Dorlavex Wallboard";
                string sLog = "Application";

                if (!EventLog.SourceExists(sSource))
                    EventLog.CreateEventSource(sSource, sLog);

                EventLog.WriteEntry(sSource, sEvent, EventLogEntryType.Error, 100);
            }
            catch { }
        }

        /// <summary>
        /// Gets the application name based on the running executable
        /// </summary>
        /// <returns></returns>
        private string GetApplicationName()
        {
            string applicationName;
            try
            {
                applicationName = Path.GetFileNameWithoutExtension(Environment.GetCommandLineArgs()[0]);
            }
            catch
            {
                applicationName = "Unknown";
            }
            return applicationName;
        }

        /// <summary>
        /// Gets or sets the logging directory, either specified by this property or the application base directory
        /// </summary>
        /// <returns>Fully qualified path of the logging directory</returns>
        public string LoggingDirectory
        {
            get
            {
                // Assigns through the setter so the base directory is kept for later calls.
                if (_LoggingDirectory == "")
                    return LoggingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                else
                    return _LoggingDirectory;
            }
            set
            {
                _LoggingDirectory = value;
            }
        }

        /// <summary>
        /// Replaces carriage returns in an event string with a | so that it doesn't break the log format
        /// </summary>
        /// <param name="eventString"></param>
        /// <returns></returns>
        private string ReplaceCRLF(string eventString)
        {
            return eventString.Replace(Environment.NewLine, "|");
        }
    }
}
