/*
 * Runs a four-page wizard that fills in or edits a WallboardHostSettings object: a name, an XSP
 * host or product code, supervisor credentials, event and action paths, then layout and
 * call-center filtering. Host and credential checks run on a BackgroundWorker: CheckConnection
 * opens a raw TCP or TLS socket and posts an XSI channel request, and RunWorkerCompleted marks
 * each step as passed. The Next button will not leave the Host and Credentials page until both
 * checks have passed. Three more tests query the server through DorlaVexIntf. Finishing copies the
 * controls back into the shared _Host and closes with DialogResult.OK.
 */
using VelsaDex.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmHostWizard : Form
    {
        /// <summary>
        /// The settings object the caller passed in. Layout pages, filter pages and the host
        /// textbox handler edit it directly.
        /// </summary>
        private WallboardHostSettings _Host;
        /// <summary>
        /// Every layout that can be chosen. Its Ids are matched against _Host.Layout to build the
        /// text shown on the Layout page.
        /// </summary>
        private List<WallboardLayout> _Layouts;
        /// <summary>
        /// Single worker shared by both connection checks. IsBusy lets only one check run at a
        /// time.
        /// </summary>
        private BackgroundWorker _CheckConnectionWorker;
        private bool _NewHost = true;
        private string _ProductCode = "";
        /// <summary>
        /// Counts the 302 redirects followed during one check. DoWork resets it before and after
        /// each run.
        /// </summary>
        private int iRedirectCount = 0;
        /// <summary>
        /// Set only by a passed host check and cleared again whenever the host text changes. Next
        /// uses it to decide whether to run the check or move on.
        /// </summary>
        private bool Step1Passed = false;
        private bool Step2Passed = false;
        /// <summary>
        /// The three XSI test flags. Finish warns unless all of them are true.
        /// </summary>
        private bool bTestCallCentersPassed = false;
        private bool bTestAgentsPassed = false;
        private bool bTestSubsPassed = false;

        /// <summary>
        /// An existing host opens on the Host and Credentials page. For a new host, non-empty
        /// branding event and action paths replace the ones on Host before the controls are filled.
        /// </summary>
        public frmHostWizard(ref WallboardHostSettings Host, List<WallboardLayout> Layouts, string ProductCode, bool NewHost = false)
        {
            InitializeComponent();
            Icon = Branding.appIcon;
            _Host = Host;
            _Layouts = Layouts;
            _NewHost = NewHost;
            _ProductCode = ProductCode;
            // The designer's default logo stays unless branding supplies one.
            if (Branding.AboutLogo != null) pictureBoxLogo.Image = Branding.AboutLogo;
            _CheckConnectionWorker = new BackgroundWorker();
            _CheckConnectionWorker.DoWork += _CheckConnectionWorker_DoWork;
            _CheckConnectionWorker.WorkerSupportsCancellation = false;
            _CheckConnectionWorker.WorkerReportsProgress = false;
            _CheckConnectionWorker.RunWorkerCompleted += _CheckConnectionWorker_RunWorkerCompleted;
            if (!_NewHost)
            {
                tabControlPages.SelectedIndex = 1;
            }
            else
            {
                if (Branding.XSIActions != "") _Host.ActionPath = Branding.XSIActions;
                if (Branding.XSIEvents != "") _Host.EventPath = Branding.XSIEvents;
            }
            // Filling textBoxHost here also fires textBoxHost_TextChanged, which writes the text
            // back into _Host.Host.
            PopulateWizardFromHost(_Host);
            SetButtons();
        }

        /// <summary>
        /// Gives the server name to connect to. With a restricted host the textbox shows the
        /// product code, so the real server is read from its Tag, which PopulateWizardFromHost
        /// sets.
        /// </summary>
        private string GetHost()
        {
            if (Branding.RestrictedHost == "")
            {
                return textBoxHost.Text;
            }
            else
            {
                return (string)textBoxHost.Tag;
            }
        }

        /// <summary>
        /// Chooses how far CheckConnection goes: HostExists stops once a TCP connection opens, and
        /// UsernamePasswordCorrect also sends an authenticated channel request.
        /// </summary>
        public enum CheckType
        {
            HostExists,
            UsernamePasswordCorrect
        }

        /// <summary>
        /// Carries a check's outcome from DoWork to RunWorkerCompleted. CheckType tells the
        /// completion handler which step's controls to update.
        /// </summary>
        public class CheckResult
        {
            public bool Result = false;
            public string FailReason;
            public CheckType CheckType;
            /// <summary>
            /// Set only for an HTTP 404, so that the completion handler reveals the custom path
            /// fields.
            /// </summary>
            public bool ShowPaths = false;
        }

        /// <summary>
        /// Gives a result and does not throw: any exception becomes a failure carrying the generic
        /// hostname message. HostRedirect is empty on the first call and holds the Location host on
        /// a recursive call after a 302.
        /// </summary>
        private CheckResult CheckConnection(CheckType _CheckType, string HostRedirect)
        {
            CheckResult _Res = new CheckResult();
            try
            {
                string Server = GetHost();
                // A redirect target replaces the configured host for both the socket and the Host
                // headers.
                if (HostRedirect != "") Server = HostRedirect;
                int Port = 80;
                // The port is 80 or 443, chosen by the checkbox. Later branches test Port == 80 to
                // pick the plain stream or the TLS stream.
                if (checkBoxUseHTTPS.Checked) Port = 443;
                _Res.CheckType = _CheckType;
                TcpClient _Client;
                try
                {
                    _Client = new TcpClient(Server, Port);
                    DebugOutput("Opening Channel " + Server + ":" + Port.ToString());
                }
                catch
                {
                    _Res.FailReason = "Cannot connect to host, check the hostname is correct.";
                    _Res.Result = false;
                    return _Res;
                }
                // For the host check, a successful TCP connect is the whole test.
                if (_CheckType == CheckType.HostExists)
                {
                    _Res.FailReason = "";
                    _Res.Result = true;
                    return _Res;
                }
                //now we have a connection, try a polling connection...
                _Client.ReceiveTimeout = 0;
                // A timeout of 0 means no timeout, so the Read below waits until the server sends
                // something.
                _Client.SendTimeout = 0;
                NetworkStream networkStream = null;
                SslStream sslStream = null;
                if (Port == 80) networkStream = _Client.GetStream();
                else
                {
                    sslStream = new SslStream(_Client.GetStream());

                    try
                    {
                        // Validates the server certificate against Server and allows only TLS 1.2,
                        // without a revocation check. A handshake failure returns its own reason.
                        sslStream.AuthenticateAsClient(Server, null, SslProtocols.Tls12, false);
                    }
                    catch (AuthenticationException)
                    {
                        _Res.FailReason = "Cannot connect to host, SSL authentication problem.";
                        _Res.Result = false;
                        return _Res;
                    }
                }

                // The channel set id is the first dash-separated group of a new GUID, which is
                // eight hex characters.
                string ChannelID = Guid.NewGuid().ToString().Split(new char[] { '-' }).First();
                string ExpiresValue = "3600";
                // The request path is built from the events path field, so a wrong path shows up
                // as the 404 case below.
                string URI = "/com.dorlavex.async/" + textboxEventsPath.Text + "/v2.0/channel";
                string Params = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Channel xmlns=\"http://schema.dorlavex.com/xsi\"><channelSetId>" + ChannelID + "</channelSetId><priority>1</priority><weight>100</weight><expires>" + ExpiresValue + "</expires></Channel>";
                if (Port == 80) SendComet(networkStream, URI, Params, Server);
                else SendComet(sslStream, URI, Params, Server);
                // Only the first read of up to 1024 bytes is examined. The status line and headers
                // are expected to arrive within it.
                Byte[] ResBytes = new Byte[1024];
                int bytesRead = 0;
                if (Port == 80) bytesRead = networkStream.Read(ResBytes, 0, ResBytes.Length);
                else bytesRead = sslStream.Read(ResBytes, 0, ResBytes.Length);
                string Data = Encoding.UTF8.GetString(ResBytes, 0, bytesRead);

                if (!String.IsNullOrEmpty(Data))
                {
                    DebugOutput(Data);
                    if (Data.StartsWith("HTTP/1.1"))
                    {
                        // Characters 9 to 11 of a status line hold the code. For example,
                        // "HTTP/1.1 302 Found" gives "302".
                        string HTTPStatus = Data.Substring(9, 3);
                        if (HTTPStatus == "302")
                        {
                            //servers is being redirected...
                            string Loc = Data.Substring(Data.IndexOf("Location:") + 10);
                            // Skips "Location: " (ten characters) and keeps everything up to the
                            // carriage return. Only the host of that URL is used for the retry.
                            Loc = Loc.Substring(0, Loc.IndexOf("\r"));
                            Uri _NewUri = new Uri(Loc);
                            string DorlavexHost = _NewUri.Host;
                            iRedirectCount++;

                            // The sixth redirect within one run fails the check, so at most five
                            // redirects are followed.
                            if (iRedirectCount > 5)
                            {
                                _Res.FailReason = "Too Many Redirects!";
                                _Res.Result = false;
                                return _Res;
                            }
                            // The retry keeps the same check type. Its result is returned
                            // unchanged.
                            _Res = CheckConnection(_CheckType, DorlavexHost);
                            return _Res;
                        }
                        // Any code other than 302 or 200 fails. 403, 404 and 401 replace the
                        // generic "HTTP Error Status" text with login advice, and only 404 sets
                        // ShowPaths.
                        if (HTTPStatus != "200")
                        {
                            _Res.FailReason = "HTTP Error Status " + HTTPStatus;
                            if (HTTPStatus == "403") _Res.FailReason = "Login failed, please check your credentials and are you sure this is the correct URL for dorlavex.";
                            if (HTTPStatus == "404") { _Res.FailReason = "Login failed, please check your credentials or perhaps you need to set custom event and actions paths."; _Res.ShowPaths = true; }
                            if (HTTPStatus == "401") _Res.FailReason = "Login failed, please check your credentials.";

                            _Res.Result = false;
                            return _Res;
                        }
                        _Res.FailReason = "";
                        _Res.Result = true;
                        return _Res;
                    }
                }

                // Reached when the read returned nothing or the reply did not start with
                // "HTTP/1.1". Either way the result is "Unknown".
                _Client.Close();
                _Res.FailReason = "Unknown";
                _Res.Result = false;
                return _Res;
            }
            catch (Exception e)
            {
                _Res.FailReason = "Cannot connect to host, check the hostname is correct.";
                DebugOutput(e.Message);
                _Res.Result = false;
                return _Res;
            }
        }

        private void _CheckConnectionWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the CheckType that RunTest1 or RunTest2 passed to RunWorkerAsync.
            CheckType _CheckType = (CheckType)e.Argument;
            // Runs on the worker thread, so clearing the debug box goes through Invoke.
            ClearDebugOutput();
            iRedirectCount = 0;
            CheckResult _Res = CheckConnection(_CheckType, "");
            iRedirectCount = 0;
            e.Result = _Res;
        }

        /// <summary>
        /// BackgroundWorker raises this on the thread that started it, which is the UI thread here,
        /// so controls can be updated directly.
        /// </summary>
        private void _CheckConnectionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CheckResult _Res = (CheckResult)e.Result;
            if (_Res.CheckType == CheckType.HostExists)
            {
                pictureBoxStep1Busy.Image = null;
                Cursor.Current = Cursors.Default;
                if (!_Res.Result)
                {
                    lblStep1State.Text = "Failed";
                    lblStep1State.ForeColor = Color.Red;
                    MessageBox.Show(_Res.FailReason);
                }
                else
                {
                    lblStep1State.Text = "Passed";
                    lblStep1State.ForeColor = Color.Green;
                    Step1Passed = true;
                    // A passed host check reveals the credentials group, which starts hidden.
                    if (!gbStep2.Visible) gbStep2.Visible = true;
                }
            }

            if (_Res.CheckType == CheckType.UsernamePasswordCorrect)
            {
                pictureBoxStep2Busy.Image = null;
                Cursor.Current = Cursors.Default;
                if (!_Res.Result)
                {
                    lblStep2State.Text = "Failed";
                    lblStep2State.ForeColor = Color.Red;
                    MessageBox.Show(_Res.FailReason);
                    // Only a 404 reveals the Step 3 path fields. Other failures leave them as they
                    // were.
                    if (_Res.ShowPaths) gbStep3.Visible = true;
                }
                else
                {
                    Step2Passed = true;
                    lblStep2State.Text = "Passed";
                    lblStep2State.ForeColor = Color.Green;
                }
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            // Stepping back from the last page restores the Next caption that Finish replaced.
            if (tabControlPages.SelectedIndex > 0) tabControlPages.SelectedIndex--;
            btnNext.Text = "&Next >";
            SetButtons();
        }

        /// <summary>
        /// Starts the host check asynchronously. Results arrive later in
        /// _CheckConnectionWorker_RunWorkerCompleted.
        /// </summary>
        private void RunTest1()
        {
            //Step 1 connect to server

            if (Branding.RestrictedHost == "")
            {
                // A restricted host skips this check, because the textbox then shows a product
                // code and the server comes from its Tag.
                if (textBoxHost.Text == "")
                {
                    MessageBox.Show(Translation.QT("Please enter a valid Hostname.", false, "", ""));
                    Step1Passed = false;
                    return;
                }
            }
            //start busy animation

            if (!_CheckConnectionWorker.IsBusy)
            {
                lblStep1State.Text = "Please wait...";
                lblStep1State.ForeColor = Color.Black;
                Cursor.Current = Cursors.WaitCursor;
                // The busy animation is loaded from a GIF in the application's base directory and
                // cleared when the check completes.
                pictureBoxStep1Busy.Image = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ajax-loader.gif"));
                // If the worker is already busy, the click does nothing.
                _CheckConnectionWorker.RunWorkerAsync(CheckType.HostExists);
            }
        }

        /// <summary>
        /// Starts the credential check. It does not check for empty fields itself: btnNext_Click
        /// does that before calling it.
        /// </summary>
        private void RunTest2()
        {
            //Step 2
            if (!_CheckConnectionWorker.IsBusy)
            {
                lblStep2State.Text = "Please wait...";
                lblStep2State.ForeColor = Color.Black;
                Cursor.Current = Cursors.WaitCursor;
                pictureBoxStep2Busy.Image = Image.FromFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ajax-loader.gif"));
                _CheckConnectionWorker.RunWorkerAsync(CheckType.UsernamePasswordCorrect);
            }
        }

        /// <summary>
        /// On the credentials page each press does one thing: run the host check, report empty
        /// credentials, run the credential check, or, once both checks have passed, fall through to
        /// move on. Because the checks are asynchronous, the user presses Next again after a check
        /// succeeds.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            switch (tabControlPages.SelectedIndex)
            {
                case 1: // step 1
                    if (!Step1Passed)
                    {
                        RunTest1();
                        return;
                    }

                    if (textBoxUsername.Text.Trim() == "")
                    {
                        MessageBox.Show("Please enter a valid username");
                        Step2Passed = false;
                        return;
                    }

                    if (textBoxPassword.Text.Trim() == "")
                    {
                        MessageBox.Show("Please enter a valid passwrd");
                        Step2Passed = false;
                        return;
                    }

                    if (!Step2Passed)
                    {
                        RunTest2();
                        return;
                    }
                    break;

                case 2: // step 2
                    break;
            }

            // Pressing Next on the last page finishes the wizard instead of moving on.
            if (tabControlPages.SelectedIndex == tabControlPages.TabPages.Count - 1)
            {
                //test settings are valid...
                if (!(bTestAgentsPassed && bTestCallCentersPassed) || !bTestSubsPassed)
                {
                    // When any of the three XSI tests has not passed, a layout is required, and
                    // the user must confirm saving anyway.
                    if (_Host.Layout == "")
                    {
                        MessageBox.Show("Please select a wallboard layout");
                        return;
                    }

                    var res = MessageBox.Show(Translation.QT("Are you sure that you want to save this configuration as not all the tests have passed?", false, "", ""), Translation.QT("Tests Failed", false, "", ""), MessageBoxButtons.YesNo);
                    if (res != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // Writes the controls into the caller's _Host. PopulateHostFromWizard also applies
                // CheckProviderHostSettings.
                PopulateHostFromWizard(_Host);
                if (_NewHost)
                {
                    Utilities.CheckProviderHostSettings(_Host);
                }
                this.DialogResult = DialogResult.OK;
                Close();
                return;
            }

            if (tabControlPages.SelectedIndex < tabControlPages.TabPages.Count)
            {
                tabControlPages.SelectedIndex++;
                // Reaching the last page turns Next into Finish. btnBack_Click changes it back.
                if (tabControlPages.SelectedIndex == tabControlPages.TabPages.Count - 1)
                {
                    btnNext.Text = "Finish";
                }
            }
            SetButtons();
        }

        /// <summary>
        /// Back is disabled on the first page. Next stays enabled whenever the selected index is
        /// below the page count.
        /// </summary>
        private void SetButtons()
        {
            if (tabControlPages.SelectedIndex == 0)
            {
                btnBack.Enabled = false;
            }
            else
            {
                btnBack.Enabled = true;
            }

            if (tabControlPages.SelectedIndex == tabControlPages.TabPages.Count)
            {
                btnNext.Enabled = false;
            }
            else
            {
                btnNext.Enabled = true;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Invoke runs the update on the UI thread. Both this method and DebugOutput are called
        /// from the worker thread during a check.
        /// </summary>
        private void ClearDebugOutput()
        {
            this.Invoke((MethodInvoker)delegate
            {
                textBoxDebug.Text = "";
            });
        }

        /// <summary>
        /// Appends one line to the Information box. A line can be a socket message, a raw reply, a
        /// request with masked credentials, or an exception message.
        /// </summary>
        private void DebugOutput(string Data)
        {
            this.Invoke((MethodInvoker)delegate
            {
                textBoxDebug.Text += Data + Environment.NewLine;
            });
        }

        /// <summary>
        /// Writes a hand-built HTTP/1.1 POST straight to the stream. Basic authorization is the
        /// Base64 of "username:password" taken from the textboxes, and Content-Length is the
        /// character count of the XML body.
        /// </summary>
        private void SendComet(Stream Stream, string URI, string Data, string Host)
        {
            StringBuilder _Contents = new StringBuilder();

            _Contents.AppendLine("POST " + URI + " HTTP/1.1");
            _Contents.AppendLine("Host: " + Host);
            _Contents.AppendLine("X-overrideHost: " + Host);

            string Encoded = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(textBoxUsername.Text + ":" + textBoxPassword.Text));

            _Contents.AppendLine("Authorization: Basic " + Encoded);
            _Contents.AppendLine("Connection: keep-alive");
            _Contents.AppendLine("Content-Length: " + Data.Length);
            _Contents.AppendLine("Accept: application/xml"); // -- xsp-channel-advance-example.jsp
            _Contents.AppendLine("Data-type: application/xml; charset=UTF-8");
            _Contents.AppendLine();
            _Contents.AppendLine(Data);

            // The request is encoded as ASCII before it is written.
            Byte[] requestBytes = Encoding.ASCII.GetBytes(_Contents.ToString());
            Stream.Write(requestBytes, 0, requestBytes.Length);
            // The Base64 credential is replaced by asterisks before the request is logged.
            DebugOutput("Send Comet : " + System.Text.Encoding.Default.GetString(requestBytes).Replace(Encoded, "********"));
        }

        /// <summary>
        /// Copies settings into the controls. With a restricted host the host box is disabled and
        /// shows the product code, while its Tag keeps the branding server for GetHost and
        /// PopulateHostFromWizard.
        /// </summary>
        public void PopulateWizardFromHost(WallboardHostSettings Host)
        {
            textBoxName.Text = Host.Name;

            if (Branding.RestrictedHost != "")
            {
                lblServer.Text = "Product Code";
                textBoxHost.Enabled = false;
                textBoxHost.Text = _ProductCode;
                textBoxHost.Tag = Branding.RestrictedHost;
                lblPleaseEnterHost.Text = "Your server has been set automatically, please test the connection now.";
            }
            else
            {
                lblServer.Text = "XSP Server";
                lblPleaseEnterHost.Text = "Please enter the host name of your Dorlavex XSP Server - such as xsp2.xdp.dorlavex.com";
                textBoxHost.Enabled = true;
                textBoxHost.Text = Host.Host;
            }

            textBoxUsername.Text = Host.Username;
            textBoxPassword.Text = Host.Password;
            // HTTPS is ticked only when the stored port is 443. Any other port loads as unticked
            // and is saved back as 80.
            checkBoxUseHTTPS.Checked = Host.Port == 443;
            textboxEventsPath.Text = Host.EventPath;
            textboxActionsPath.Text = Host.ActionPath;
        }

        /// <summary>
        /// Also used on fresh WallboardHostSettings objects by the test buttons. Those tests then
        /// run against the current form values without writing the connection fields into _Host.
        /// </summary>
        public void PopulateHostFromWizard(WallboardHostSettings Host)
        {
            Host.Name = textBoxName.Text;
            if (Branding.RestrictedHost == "") Host.Host = textBoxHost.Text.Trim();
            else Host.Host = (string)textBoxHost.Tag;
            Host.Username = textBoxUsername.Text;
            Host.Password = textBoxPassword.Text;
            if (checkBoxUseHTTPS.Checked) Host.Port = 443;
            else Host.Port = 80;
            Host.EventPath = textboxEventsPath.Text;
            Host.ActionPath = textboxActionsPath.Text;
            // These refresh the Layout page controls from _Host, not from the Host argument,
            // before the interval is read from the combo.
            PopulateLayoutsList();
            PopulateCallCenterFilteringList();
            // The interval is taken from the selected ComboBoxItem's Value. With nothing selected,
            // Host keeps its existing interval.
            if (comboBoxAlternateTime.SelectedItem != null) Host.WallboardLayoutInterval = Convert.ToInt32(((ComboBoxItem)comboBoxAlternateTime.SelectedItem).Value);
            // XSIUsernameFix has no control on the form, so it is copied from _Host so that test
            // hosts behave the same way.
            Host.XSIUsernameFix = _Host.XSIUsernameFix;
            Utilities.CheckProviderHostSettings(Host);
        }

        private void btnTestCallCenters_Click(object sender, EventArgs e)
        {
            bTestCallCentersPassed = false;
            textBoxCallCenterRes.Text = "";
            WallboardHostSettings Host = new WallboardHostSettings();
            PopulateHostFromWizard(Host);
            DorlaVexIntf aIntf = new DorlaVexIntf();
            aIntf.Config = Host;

            // The test passes whenever ReloadCallCenters returns true, even if it found no call
            // centers. The agent test below treats an empty list as a failure instead.
            if (aIntf.ReloadCallCenters())
            {
                textBoxCallCenterRes.Text = String.Format("Found {0} Call Centers", aIntf.CallCenters.Count) + Environment.NewLine;
                foreach (VelsaDex _CC in aIntf.CallCenters)
                {
                    textBoxCallCenterRes.Text += _CC.Name + Environment.NewLine;
                }
                lblTest1.Text = "Passed";
                lblTest1.ForeColor = Color.Green;
                bTestCallCentersPassed = true;
            }
            else
            {
                textBoxCallCenterRes.Text = "Failed to load any call centers";
                lblTest1.Text = "Failed";
                lblTest1.ForeColor = Color.Red;
            }
            aIntf = null;
        }

        private void btnTestAgent_Click(object sender, EventArgs e)
        {
            bTestAgentsPassed = false;
            textBoxAgentRes.Text = "";
            WallboardHostSettings Host = new WallboardHostSettings();
            PopulateHostFromWizard(Host);
            DorlaVexIntf aIntf = new DorlaVexIntf();
            aIntf.Config = Host;
            if (aIntf.ReloadAgents())
            {
                // An agent list that loads but is empty fails the test and leaves
                // bTestAgentsPassed false.
                if (aIntf.Agents.Count == 0)
                {
                    //invalid..
                    textBoxAgentRes.Text = "Retrieved agent list but it is empty - does this user have access to supervise any agents?" + Environment.NewLine;
                    lblTest2.Text = "Failed";
                    lblTest2.ForeColor = Color.Red;
                    return;
                }
                textBoxAgentRes.Text = String.Format("Found {0} Agents", aIntf.Agents.Count) + Environment.NewLine;
                foreach (DorlaVexAgent _Agent in aIntf.Agents)
                {
                    textBoxAgentRes.Text += _Agent.Firstname + " " + _Agent.Lastname + Environment.NewLine;
                }
                bTestAgentsPassed = true;
                lblTest2.Text = "Passed";
                lblTest2.ForeColor = Color.Green;
            }
            else
            {
                textBoxAgentRes.Text = "Failed to load any agents";
                lblTest2.Text = "Failed";
                lblTest2.ForeColor = Color.Red;
            }
            aIntf = null;
        }

        /// <summary>
        /// Kept as a field because subscription results arrive later as events. It stays connected
        /// until the test is rerun or the form closes.
        /// </summary>
        private DorlaVexIntf aIntfTestAgentSubs;

        /// <summary>
        /// Results are not returned here. They come back through aIntfTestAgentSubs_EventLog while
        /// the interface stays connected.
        /// </summary>
        private void btnTestAgentSubs_Click(object sender, EventArgs e)
        {
            bTestSubsPassed = false;
            AnySubErrors = false;

            WallboardHostSettings Host = new WallboardHostSettings();
            PopulateHostFromWizard(Host);
            textBoxSubErrors.Text = "Connecting";
            // A rerun ends the previous run's interface as closing the form does.
            frmHostWizard_FormClosed(this, null);
            aIntfTestAgentSubs = new DorlaVexIntf();
            aIntfTestAgentSubs.Config = Host;
            // The EventLog handler is attached after Connect, so only events raised from then on
            // reach it.
            aIntfTestAgentSubs.Connect(false);
            aIntfTestAgentSubs.EventLog += aIntfTestAgentSubs_EventLog;
            aIntfTestAgentSubs.SubscribeAllCallCenters();
            aIntfTestAgentSubs.SubscribeAllAgents();
        }

        /// <summary>
        /// Once any subscription reports a failure, later successful events no longer mark Test 3
        /// as passed during this run.
        /// </summary>
        private bool AnySubErrors = false;

        /// <summary>
        /// Events arrive outside the UI thread, so updates go through Invoke. Only "Subscription"
        /// events count, and an event counts as a failure when its Data contains "Failed".
        /// Exceptions, including those from Invoke, are swallowed.
        /// </summary>
        private void aIntfTestAgentSubs_EventLog(string Type, string Data, string Raw)
        {
            try
            {
                if (Type == "Subscription")
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        if (Data.Contains("Failed"))
                        {
                            textBoxSubErrors.Text += Data + Environment.NewLine;
                            AnySubErrors = true;
                            lblTest3.Text = "Failed";
                            lblTest3.ForeColor = Color.Red;
                        }
                        else
                        {
                            textBoxSubErrors.Text += Data + Environment.NewLine;
                            if (!AnySubErrors)
                            {
                                lblTest3.Text = "Passed";
                                lblTest3.ForeColor = Color.Green;
                                bTestSubsPassed = true;
                            }
                        }
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Any edit invalidates the host check. For a new host, the paths are recomputed from the
        /// typed host by CheckProviderHostSettings and shown again.
        /// </summary>
        private void textBoxHost_TextChanged(object sender, EventArgs e)
        {
            _Host.Host = textBoxHost.Text;
            if (_NewHost)
            {
                Utilities.CheckProviderHostSettings(_Host);
                textboxActionsPath.Text = _Host.ActionPath;
                textboxEventsPath.Text = _Host.EventPath;
            }
            Step1Passed = false;
        }

        /// <summary>
        /// Also called by btnTestAgentSubs_Click with null event args. Detaching the handler before
        /// Disconnect keeps events raised during teardown away from this form.
        /// </summary>
        private void frmHostWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (aIntfTestAgentSubs != null)
            {
                aIntfTestAgentSubs.EventLog -= aIntfTestAgentSubs_EventLog;
                aIntfTestAgentSubs.Disconnect();
                aIntfTestAgentSubs.Dispose();
                aIntfTestAgentSubs = null;
            }
        }

        private void btnTest1_Click(object sender, EventArgs e)
        {
            RunTest1();
        }

        private void btnTest2_Click(object sender, EventArgs e)
        {
            RunTest2();
        }

        /// <summary>
        /// Entering the Layout page first saves the other pages into _Host, so the interval and
        /// lists reflect current edits.
        /// </summary>
        private void tabPageLayout_Enter(object sender, EventArgs e)
        {
            PopulateHostFromWizard(_Host);
            Utilities.PopulateTimes(_Host.WallboardLayoutInterval, comboBoxAlternateTime);
            PopulateLayoutsList();
            PopulateCallCenterFilteringList();
        }

        /// <summary>
        /// Joins the display names of layouts whose Id occurs in _Host.Layout with ", " and trims
        /// the last separator. For example, two matches give "Main, Queues", which enables the
        /// interval combo. One or zero matches disable it and select item 0. With several layouts
        /// and a stored interval of 0, item 1 is selected.
        /// </summary>
        private void PopulateLayoutsList()
        {
            textBoxLayoutsList.Text = "";
            foreach (WallboardLayout layout in _Layouts)
            {
                if (_Host.Layout.Contains(layout.Id)) textBoxLayoutsList.Text += layout.DisplayName + ", ";
            }
            if (textBoxLayoutsList.Text.EndsWith(", ")) textBoxLayoutsList.Text = textBoxLayoutsList.Text.Substring(0, textBoxLayoutsList.Text.Length - 2);
            Utilities.PopulateTimes(_Host.WallboardLayoutInterval, comboBoxAlternateTime);
            comboBoxAlternateTime.Enabled = textBoxLayoutsList.Text.Contains(",");
            if (!comboBoxAlternateTime.Enabled) comboBoxAlternateTime.SelectedIndex = 0;
            else
            {
                if (_Host.WallboardLayoutInterval == 0) comboBoxAlternateTime.SelectedIndex = 1;
            }
        }

        private void btnChooseLayouts_Click(object sender, EventArgs e)
        {
            // The selector edits _Host directly. The list is rebuilt from it once the dialog
            // closes.
            frmLayoutSelector _LayoutSelect = new frmLayoutSelector(ref _Host, _Layouts);
            _LayoutSelect.ShowDialog();
            PopulateLayoutsList();
        }

        private void btnSelectCallCenterFiltering_Click(object sender, EventArgs e)
        {
            frmCallFilteringSelector _FilterSelect = new frmCallFilteringSelector(ref _Host);
            _FilterSelect.ShowDialog();
            PopulateCallCenterFilteringList();
        }

        /// <summary>
        /// Shows only whether a filter is set: an empty FilterCallCenters means all call centers.
        /// </summary>
        private void PopulateCallCenterFilteringList()
        {
            if (_Host.FilterCallCenters == "") textBoxCCFilteringList.Text = Translation.QT("All Call Centers", false, "", "");
            else textBoxCCFilteringList.Text = Translation.QT("Filtered Call Centers", false, "", "");
        }
    }
}
