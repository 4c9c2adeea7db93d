/*
 * Serves files from a startup directory over HTTP. HttpServer sets up the HttpListener on one port
 * for every host name. It uses Basic authentication for remote requests and anonymous access for
 * local ones, then runs Worker.clientListener on its own thread. That loop keeps one accept
 * pending at a time and waits on either the accept or a stop event. ListenerCallback completes the
 * accept and queues processRequest on the thread pool, which checks credentials and a per-address
 * session table for remote clients, then picks the file and writes it with no-cache headers.
 * Credentials and StaticLayout are copied into the Worker at Start and forwarded to it whenever
 * they change later.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Collections.Generic;

namespace VelsaDex
{
    public class Worker
    {
        /// <summary>
        /// Decides what the root URL returns: false gives a generated page that polls
        /// wallboard.html, true serves wallboard.html itself.
        /// </summary>
        public bool StaticLayout { get => _StaticLayout; set => _StaticLayout = value; }
        private bool _StaticLayout = false;
        public const bool C_USEIFRAME = false;

        /// <summary>
        /// When null, remote requests skip the user name and password comparison entirely.
        /// </summary>
        public NetworkCredential Credentials { get => _Credentials; set => _Credentials = value; }

        private HttpListener _listener;
        private string _StartupPath;
        /// <summary>
        /// Manual-reset, so once RequestStop sets it the wait in clientListener returns at once on
        /// every later pass.
        /// </summary>
        private ManualResetEvent _stop;
        private NetworkCredential _Credentials;

        /// <summary>
        /// Volatile because RequestStop writes it from another thread while the listener thread
        /// reads it.
        /// </summary>
        private volatile bool _shouldStop;

        /// <summary>
        /// One entry per remote address that has requested something in roughly the last 5 seconds;
        /// local requests never enter it.
        /// </summary>
        private List<WebUser> lUsers = new List<WebUser>();

        public Worker(HttpListener listener, string StartupPath)
        {
            _listener = listener;
            _StartupPath = StartupPath;
            _stop = new ManualResetEvent(false);
        }

        public void clientListener()
        {
            while (!_shouldStop)
            {
                try
                {
                    // Each pass starts exactly one accept, so at most one is outstanding while the
                    // loop waits.
                    IAsyncResult result = _listener.BeginGetContext(ListenerCallback, _listener);
                    // WaitAny returns 0 when _stop is set, ending the loop; 1 means the accept
                    // completed and the loop starts the next one.
                    if (0 == WaitHandle.WaitAny(new WaitHandle[] { _stop, result.AsyncWaitHandle }))
                        return;
                }
                catch (Exception ex)
                {
                    // An exception from BeginGetContext is only logged and the loop tries again
                    // straight away.
                    Logger.Log("Listening Exception : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs when an accept completes; it does no request work itself so a slow file read never
        /// delays accepting.
        /// </summary>
        public void ListenerCallback(IAsyncResult result)
        {
            HttpListener listener = (HttpListener)result.AsyncState;
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                // Stopping the listener ends the pending accept this way; there is no request.
                return;
            }
            // Handing the context to the thread pool lets several requests be served at the same
            // time.
            ThreadPool.QueueUserWorkItem(processRequest, context);
        }

        /* handle incoming request */
        public void processRequest(object listenerContext)
        {
            // Declared outside the try so the catch block can name the requested file in its log
            // entry.
            string FileName = "";
            // Cap on distinct remote addresses held in lUsers; fixed at five here regardless of
            // any setting on HttpServer.
            int iMaxUsers = 5;

            try
            {
                var context = (HttpListenerContext)listenerContext;


                // Local requests skip both the credential check and the session limit.
                if (context.Request.IsLocal == false)
                {
                    if (_Credentials != null)
                    {
                        // The selector in HttpServer.Start gives remote requests the Basic scheme,
                        // so their identity is a Basic identity carrying the password.
                        HttpListenerBasicIdentity identity = (HttpListenerBasicIdentity)context.User.Identity;
                        // Ordinal string comparison, so user name and password are both
                        // case-sensitive.
                        if (identity.Name !=  _Credentials.UserName || identity.Password !=  _Credentials.Password )
                        {
                            context.Response.StatusCode = 401;
                            context.Response.ContentType = "text/HTML";
                            string strAuthenticateMessage = "<html><head><title>Wallboard - Incorrect Username/Password</title><body>Incorrect Username/Password</body></html>";
                            context.Response.ContentLength64 = strAuthenticateMessage.Length;
                            using (System.IO.Stream output = context.Response.OutputStream)
                            {
                                output.Write(System.Text.Encoding.UTF8.GetBytes(strAuthenticateMessage), 0, strAuthenticateMessage.Length);
                            }
                            return;
                        }
                    }


                    // Walks backwards so RemoveAt does not shift entries not yet visited. An
                    // address last seen at t=0s is dropped by any request after t=5s; the
                    // generated page polls every second, so an open page keeps its slot.
                    for (int i = lUsers.Count - 1; i>=0; i-- )
                    {
                        WebUser wu = lUsers[i];
                        if (wu.LastRequest.AddSeconds(5) < DateTime.Now) lUsers.RemoveAt(i);
                    }

                    // Keyed on address alone, so several browsers behind one address share one
                    // slot.
                    string Ip = context.Request.RemoteEndPoint.Address.ToString();

                    WebUser found = lUsers.Find(x => x.IpAddy == Ip);
                    if (found == null)
                    {
                        // With five other addresses active, a sixth new address gets this message
                        // page instead of any file.
                        if (lUsers.Count >= iMaxUsers)
                        {
                            context.Response.StatusCode = 200;
                            context.Response.ContentType = "text/HTML";
                            string strBlockMessage = "<html>" +
                                                        "<head><title>Wallboard - Too many concurrent sessions</title>" +
                                                        "</head>" +
                                                        "<body>" +
                                                        "You have used up all (" + iMaxUsers.ToString() + ") of your concurrent web sessions of your license." +
                                                        "</body>" +
                                                      "</html>";
                            context.Response.ContentLength64 = strBlockMessage.Length;
                            using (System.IO.Stream output = context.Response.OutputStream)
                            {
                                output.Write(System.Text.Encoding.UTF8.GetBytes(strBlockMessage), 0, strBlockMessage.Length);
                            }
                            return;
                        }
                        else
                        {
                            found = new WebUser();
                            found.LastRequest = DateTime.Now;
                            found.IpAddy = Ip;
                            lUsers.Add(found);
                        }
                    }
                    else
                    {
                        // Refreshing the time keeps this address from being pruned on the next
                        // requests.
                        found.LastRequest = DateTime.Now;
                    }

                }

                // Only the last path segment is kept, so "/img/a.png?x=1" becomes "a.png?x=1" and
                // every file is looked up directly in _StartupPath; the query is then cut at '?',
                // leaving "a.png".
                FileName = Path.GetFileName(context.Request.RawUrl);
                string strFile = "";
                if (FileName.Contains("?"))
                {
                    int queryStart = FileName.IndexOf('?');
                    strFile = FileName.Substring(0, queryStart);
                }
                else
                    strFile = FileName;

                var strFullFile = Path.Combine(_StartupPath, strFile);

                byte[] buffer;
                // An empty name comes from the root URL or any URL ending in "/".
                if (strFile == "")
                {
                    if (!_StaticLayout)
                    {
                        // The page fetches wallboard.html once a second and, on status 200,
                        // replaces the div's content with the response, so it updates without
                        // reloading.
                        StringBuilder strBody = new StringBuilder();
                        strBody.Append("<html>");
                        strBody.Append("<head>");
                        strBody.Append("<script>");
                        strBody.Append("window.setInterval(\"reloadDiv();\", 1000);");
                        strBody.Append("function reloadDiv() {");
                        strBody.Append("var xhr = new XMLHttpRequest();");
                        strBody.Append("xhr.onreadystatechange = function(e) {");
                        strBody.Append("    if (xhr.readyState == 4 && xhr.status == 200)");
                        strBody.Append("    {");
                        strBody.Append("        document.getElementById(\"wallboard_div\").innerHTML = xhr.responseText;");
                        strBody.Append("    }");
                        strBody.Append("};");
                        strBody.Append("xhr.open(\"GET\", \"wallboard.html\", true); ");
                        strBody.Append("xhr.setRequestHeader('Content-type', 'text/html'); ");
                        strBody.Append("xhr.send(); ");
                        strBody.Append("}");
                        strBody.Append("</script>");
                        strBody.Append("</head>");
                        strBody.Append("<body style=\"margin:0; padding:0; height=100%\";>");
                        strBody.Append("<div id=\"wallboard_div\" marginwidth=0 marginheight=0 width=\"100%\" height=\"100%\"></div>");
                        strBody.Append("</body>");
                        strBody.Append("</html>");

                        context.Response.StatusCode = 200;
                        buffer = System.Text.Encoding.UTF8.GetBytes(strBody.ToString());
                    }
                    else
                    {
                        context.Response.StatusCode = 200;
                        // A zero-length wallboard.html falls back to the ".old" copy.
                        buffer = ReadAllBytesNonLocking(Path.Combine(_StartupPath, "wallboard.html"));
                        if (buffer.Length == 0)
                        {
                            buffer = ReadAllBytesNonLocking(_StartupPath + "wallboard.html.old");
                        }
                    }
                }
                else
                {

                    // The file the generated page polls; it has the same zero-length fallback to
                    // the ".old" copy.
                    if (strFile == "wallboard.html")
                    {
                        context.Response.StatusCode = 200;
                        buffer = ReadAllBytesNonLocking(strFullFile);
                        if (buffer.Length == 0)
                        {
                            buffer = ReadAllBytesNonLocking(_StartupPath + "wallboard.html.old");
                        }
                    }
                    else if (strFile == "ajax-loader.gif" || strFile == "MultiContact16.png" || strFile == "ajax-loader_greybg.gif")
                    {
                        context.Response.StatusCode = 200;
                        // These three names are read from the application's base directory, not
                        // from _StartupPath.
                        buffer = ReadAllBytesNonLocking(AppDomain.CurrentDomain.BaseDirectory + strFile);
                    }
                    else if (strFile.EndsWith(".png") || strFile.EndsWith(".jpg") || strFile.EndsWith(".svg"))
                    {
                        context.Response.StatusCode = 200;
                        // Images skip the existence check; a missing one makes File.Open throw,
                        // and the catch block answers 404 for FileNotFoundException.
                        buffer = ReadAllBytesNonLocking(strFullFile);
                    }
                    else if (!File.Exists(strFullFile))
                    {
                        // Any other missing file gets a 404 with an empty body.
                        buffer = new byte[0];
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        context.Response.StatusCode = 200;
                        buffer = ReadAllBytesNonLocking(strFullFile);
                    }
                }

                context.Response.ContentLength64 = buffer.Length;

                // Chosen from the lower-cased extension; extensions not listed, including ".svg"
                // and none at all, leave ContentType unset.
                switch (Path.GetExtension(strFile.ToLower()))
                {
                    case ".html":
                        context.Response.ContentType = "text/HTML";
                        break;
                    case ".css":
                        context.Response.ContentType = "text/css";
                        break;
                    case ".js":
                        context.Response.ContentType = "application/javascript";
                        break;
                    case ".png":
                        context.Response.ContentType = "image/PNG";
                        break;
                    case ".jpg":
                        context.Response.ContentType = "image/jpeg";
                        break;
                    case ".gif":
                        context.Response.ContentType = "image/GIF";
                        break;
                }

                // These headers stop browsers and proxies from caching, so each poll fetches the
                // current file.
                context.Response.AddHeader("cache-control", "no-store, must-revalidate, private");
                context.Response.AddHeader("Pragma", "no-cache");
                context.Response.AddHeader("Expires", "0");

                // Disposing the output stream closes the response and sends it.
                using (System.IO.Stream output = context.Response.OutputStream)
                {
                    output.Write(buffer, 0, buffer.Length);
                }
            }
            catch (Exception ex)
            {
                Logger.Log("Process Request FIle : " + FileName + " Exception : " + ex.ToString());
                // The response is still closed, so the client gets an answer instead of waiting.
                try
                {
                    HttpListenerResponse response = ((HttpListenerContext)listenerContext).Response;
                    // Only FileNotFoundException maps to 404; any other failure answers 500. A
                    // failure while setting the status or closing is swallowed so no exception
                    // escapes the work item.
                    response.StatusCode = ex is FileNotFoundException ? 404 : 500;
                    response.Close();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Opens with FileShare.ReadWrite so a file another process has open for writing can still
        /// be read. The whole file is read into a buffer sized from its length; a missing file
        /// throws.
        /// </summary>
        private byte[] ReadAllBytesNonLocking(string Filename)
        {
            byte[] buffer = null;

            using (FileStream fs = File.Open(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // Convert.ToInt32 throws OverflowException for files larger than int.MaxValue
                // bytes.
                int length = Convert.ToInt32(fs.Length);
                buffer = new byte[length];
                fs.Read(buffer, 0, length);
            }

            return buffer;
        }

        public void RequestStop()
        {
            // The flag ends the loop at its next check, and setting the event wakes the wait that
            // would otherwise block until the next request.
            _shouldStop = true;

            _stop.Set();

        }
    }
    /// <summary>
    /// Holds the server settings and owns the listener, its accept thread and the Worker.
    /// </summary>
    class HttpServer
    {
        public HttpListener listener = new HttpListener();
        public string startUpPath = "";
        private Thread tServerThread;
        private Worker workerObject;

        private string _Directory;
        private NetworkCredential _Credentials;

        private int _Port;
        private int _ConcurrentUsers;
        private bool _StaticLayout = false;



        public HttpServer()
        {
        }

        public string Directory { get => _Directory; set => _Directory = value; }
        public NetworkCredential Credentials { get => _Credentials; set 
                {
                    _Credentials = value;
                    // Forwarded to a running worker, so a new password applies from the next
                    // remote request without a restart.
                    if (workerObject != null) workerObject.Credentials = _Credentials;
                } }

        public int Port { get => _Port; set => _Port = value; }
        public int ConcurrentUsers { get => _ConcurrentUsers; set => _ConcurrentUsers = value; }
        public bool StaticLayout { get => _StaticLayout;
            set
            {
                _StaticLayout = value;
                if (workerObject != null) workerObject.StaticLayout = _StaticLayout;
            }
        }

        /// <summary>
        /// Returns false if listener setup throws, and in that case no worker or thread is created.
        /// </summary>
        public bool Start()
        {

            Logger.Log("Service Starting");
            Logger.Log("Startup Path : " + _Directory);

            try
            {
                listener.Start();
                listener.Prefixes.Clear();
                // The "*" host matches every host name on the port; clearing first keeps one
                // prefix when Start runs again.
                listener.Prefixes.Add("http://*:" + _Port.ToString() + "/");
                listener.AuthenticationSchemes = AuthenticationSchemes.Basic | AuthenticationSchemes.Anonymous;

                listener.AuthenticationSchemeSelectorDelegate = delegate (HttpListenerRequest request)
                {
                    // Chosen per request: local callers get anonymous access, remote ones are
                    // challenged for Basic credentials that processRequest then compares.
                    return request.IsLocal ? AuthenticationSchemes.Anonymous : AuthenticationSchemes.Basic;
                };


            }
            catch (Exception ex)
            {
                Logger.Log("Failed to bind to port " + ex.Message);
                return false;
            }

            // A new Worker on every Start; settings are copied before its thread starts, so the
            // first request already sees them.
            workerObject = new Worker(listener, _Directory);
            workerObject.Credentials = _Credentials;
            workerObject.StaticLayout = _StaticLayout;
            tServerThread = new Thread(workerObject.clientListener);
            tServerThread.Start();

            Logger.Log("Service Started");

            return true;
        }


        /// <summary>
        /// Signals the accept loop, blocks until its thread has exited, then stops the listener so
        /// the port is released. Start listens again.
        /// </summary>
        public void Stop()
        {
            Logger.Log("Service Stopping");

            if (workerObject != null)
                workerObject.RequestStop();

            if (tServerThread != null)
                tServerThread.Join();

            // Start adds the prefix again. Cleared while stopped, it is not left registered twice.
            listener.Stop();
            listener.Prefixes.Clear();

            Logger.Log("Service Stopped");
        }

        public bool Restart()
        {
            Stop();
            // Restart reports only Start's result.
            return Start();
        }


    }
}
