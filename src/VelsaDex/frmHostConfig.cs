/*
 * Edits one wallboard host's settings in a tabbed dialog. The constructor stores the host, the
 * layout list and the product code, then PopulateFormFromHost copies every host value into the
 * controls. Save runs ValidateForm, records which connection fields differ from the host, copies
 * the controls back with PopulateHostFromForm, may reserve the webserver port, and closes with OK.
 * The wizard, layout selector and call-center selector all work on the _Host field, so the form is
 * copied into it before they open and reread after they close. An optional OAuth sign-in fills the
 * token fields and the username, which move with the host through the same two copy methods.
 */
using System;
using System.Data;
using System.Drawing;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Web;

namespace VelsaDex
{
    public partial class frmHostConfig : Form
    {

        /// <summary>
        /// The host being edited; the wizard and selector dialogs receive this field by ref.
        /// </summary>
        private WallboardHostSettings _Host;
        /// <summary>
        /// Sets the Add title and the branding paths, makes typing in the host box update _Host,
        /// forces a port reservation on Save and suppresses the restart notice.
        /// </summary>
        private bool _NewHost;
        private List<WallboardLayout> _Layouts;
        /// <summary>
        /// Set on Save when the port differs and never reset, so if Save stops at the
        /// authentication prompt, a later Save retries the reservation even though _Host already
        /// holds the new port.
        /// </summary>
        private bool _PortChanged = false;
        /// <summary>
        /// Shown in the host box instead of a server name when Branding.RestrictedHost is set.
        /// </summary>
        private string _ProductCode = "";

        /// <summary>
        /// Builds the dialog for an existing host, or for a new one when NewHost is true, and fills
        /// it from Host.
        /// </summary>
        public frmHostConfig(ref WallboardHostSettings Host, List<WallboardLayout> Layouts, string ProductCode, bool NewHost = false)
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);

            // The checkbox appears only when a command-line argument equals "/webexbeta" in any
            // letter case, or when the host already uses it (see below), so it can still be turned
            // off.
            checkBoxWebex.Visible = false;
            string[] args = Environment.GetCommandLineArgs();
            foreach (string s in args)
            {
                if (s.ToLower() == "/webexbeta")
                {
                    checkBoxWebex.Visible = true;
                }
            }

            _ProductCode = ProductCode;
            _NewHost = NewHost;
            _Layouts = Layouts;
            _Host = Host;

            // Branding paths are written into the new host before PopulateFormFromHost, which only
            // puts its own defaults into paths that are still empty.
            if (_NewHost)
            {
                this.Text = Translation.QT("Add");
                if(Branding.XSIActions != "") _Host.ActionPath = Branding.XSIActions;
                if (Branding.XSIEvents != "") _Host.EventPath = Branding.XSIEvents;
            }

            if (_Host.Webex) checkBoxWebex.Visible = true;
            PopulateFormFromHost(_Host);
        }

        private void PopulateFormFromHost(WallboardHostSettings Host)
        {
            textBoxName.Text = Host.Name;
            
            // With a restricted host the box shows the product code and is disabled, while the
            // real host name sits in Tag; Save and PopulateHostFromForm read Tag in that case.
            if(Branding.RestrictedHost != "")
            {
                lblServer.Text = "Product";
                textBoxHost.Enabled = false;
                textBoxHost.Text = _ProductCode;
                textBoxHost.Tag = Branding.RestrictedHost;
            }
            else
            {
                lblServer.Text = "XSP Server";
                textBoxHost.Enabled = true;
                textBoxHost.Text = Host.Host;
            }
            
            textBoxUsername.Text = Host.Username;
            textBoxPassword.Text = Host.Password;
            textBoxPort.Text = Host.WebserverPort.ToString();
            // Only port 443 counts as HTTPS; on save the box maps back to 443 or 80, so a host
            // with port 8443 is saved as 80.
            checkBoxUseHTTPS.Checked = Host.Port == 443;
            checkBoxXSIUsernameFix.Checked = Host.XSIUsernameFix;
            // Empty paths get their defaults written into Host itself, not only into the text
            // boxes.
            if (Host.EventPath == "") Host.EventPath = "com.dorlavex.xsi-events";
            if (Host.ActionPath == "") Host.ActionPath = "com.dorlavex.xsi-actions";
            textboxActionsPath.Text = Host.ActionPath;
            textboxEventsPath.Text = Host.EventPath;

            PopulateLayoutsList();

            pnlLowColour.BackColor = ColorTranslator.FromHtml(Host.LowColour);
            pnlHighColour.BackColor = ColorTranslator.FromHtml(Host.HighColour);
            pnlMediumColour.BackColor = ColorTranslator.FromHtml(Host.MedColour);
            textBoxCallCountHigh.Text = Host.HighCallCount.ToString();
            textBoxCallCountLow.Text = Host.LowCallCount.ToString();
            // Wait times are stored in milliseconds and shown in whole seconds by integer
            // division: 30000 shows "30" and 1500 shows "1"; since saving multiplies by 1000, that
            // 1500 comes back as 1000.
            if (Host.HighWaitTime != 0) textBoxCallWaitHigh.Text = (Host.HighWaitTime / 1000).ToString(); 
                else textBoxCallWaitHigh.Text = "0";
            if (Host.LowWaitTime != 0) textBoxCallWaitLow.Text = (Host.LowWaitTime / 1000).ToString(); 
                else textBoxCallWaitLow.Text = "0";
            textBoxLowSLA.Text = Host.LowSLA.ToString();
            textBoxHighSLA.Text = Host.HighSLA.ToString();


            panelSLALowColor.BackColor = ColorTranslator.FromHtml(Host.LowSLAColour);
            panelSLAMedColour.BackColor = ColorTranslator.FromHtml(Host.MedSLAColour);
            panelSLAHighColor.BackColor = ColorTranslator.FromHtml(Host.HighSLAColour);

            textBoxCallAnswerTime.Text = Host.CallAnswerTime.ToString();

            // The box is the inverse of the setting: DebugLogging true shows unchecked.
            cbDisableLogging.Checked = !Host.DebugLogging;
            checkBoxSubErrorNotification.Checked = Host.SubscriptionDebugLogging;
            checkBoxIgnoreSSLErrors.Checked = Host.IgnoreSSLErrors;
            checkBoxForceReconnectOnAgentSubErrors.Checked = Host.ForceReconnectOnAgentSubscriptionErrors;
            checkBoxDeleteOldLogs.Checked = Host.DeleteOldLogs;

            PopulateCallCenterFilteringList();
            checkBoxWebex.Checked = Host.Webex;
            // Tokens are held in form fields so a host that is already signed in keeps its tokens
            // when saved without a new login.
            accessToken = Host.accessToken;
            accessTokenExpires = Host.accessTokenExpires;
            refreshToken = Host.refreshToken;
            refreshTokenExpires = Host.refreshTokenExpires;
        }

        // Shows help 
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) // Help
        {
            // Returning true marks F1 as handled; every other key goes to the base handler.
            if (keyData == Keys.F1)
            {
                Help.ShowHelp(HelpPage.Host);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Checks fields in screen order and stops at the first failure with a single message.
        /// Numbers are only tested for being parseable, not for range, so a port of "-5" or a low
        /// count above the high count passes. The password may be empty when the Webex box is
        /// checked.
        /// </summary>
        private bool ValidateForm()
        {
            int i = 0;
            if (textBoxName.Text == "")
            {
                MessageBox.Show(Translation.QT("Please enter a valid Name."));
                return false;
            }

            if( Branding.RestrictedHost == "" )
            {
                if(textBoxHost.Text == "")
                {
                    MessageBox.Show(Translation.QT("Please enter a valid Hostname."));
                    return false;
                }
            }

            if (textBoxUsername.Text == "")
            {
                MessageBox.Show(Translation.QT("Please enter a valid Username."));
                return false;
            }

            if (textBoxPassword.Text == "" && !checkBoxWebex.Checked)
            {
                MessageBox.Show(Translation.QT("Please enter a valid Password."));
                return false;
            }

            if (!int.TryParse(textBoxPort.Text, out i))
            {
                MessageBox.Show(Translation.QT("Please enter a valid Webserver Port"));
                return false;
            }
                       
            if (!int.TryParse(textBoxCallCountHigh.Text, out i))
            {
                MessageBox.Show(Translation.QT("Please enter a High Call Count"));
                return false;
            }
                        
            if (!int.TryParse(textBoxCallCountLow.Text, out i))
            {
                MessageBox.Show(Translation.QT("Please enter a Low Call Count"));
                return false;
            }
                        
            if (!int.TryParse(textBoxCallWaitHigh.Text, out i))
            {
                MessageBox.Show(Translation.QT("Please enter a High Wait Time"));
                return false;
            }
                       
            if (!int.TryParse(textBoxCallWaitLow.Text, out i))
            {
                MessageBox.Show(Translation.QT("Please enter a Low Wait Time"));
                return false;
            }

            if (textBoxLayoutsList.Text == "")
            {
                MessageBox.Show(Translation.QT("Please select a Wallboard Layout"));
                return false;
            }

            if (!int.TryParse(textBoxHighSLA.Text, out i))
            {
                MessageBox.Show(Translation.QT("Please enter a valid High SLA value"));
                return false;
            }

            if (!int.TryParse(textBoxLowSLA.Text, out i))
            {
                MessageBox.Show(Translation.QT("Please enter a valid Low SLA value"));
                return false;
            }


            if (!int.TryParse(textBoxCallAnswerTime.Text, out i))
            {
                MessageBox.Show(Translation.QT("Please enter a valid Call Answer Time"));
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Convert.ToInt32 throws FormatException on non-numeric text, which is why Save runs
        /// ValidateForm before calling this.
        /// </summary>
        private void PopulateHostFromForm(WallboardHostSettings aHost)
        {
            if (checkBoxUseHTTPS.Checked ) aHost.Port = 443; else aHost.Port = 80;
            aHost.Name = textBoxName.Text;
            if (Branding.RestrictedHost == "") aHost.Host = textBoxHost.Text.Trim(); else { aHost.Host = (string)textBoxHost.Tag; }
            aHost.Username = textBoxUsername.Text;
            aHost.Password = textBoxPassword.Text;
            aHost.WebserverPort = Convert.ToInt32(textBoxPort.Text);
            aHost.LowColour = ColorTranslator.ToHtml(pnlLowColour.BackColor);
            aHost.HighColour = ColorTranslator.ToHtml(pnlHighColour.BackColor);
            aHost.MedColour = ColorTranslator.ToHtml(pnlMediumColour.BackColor);
            aHost.HighCallCount = Convert.ToInt32(textBoxCallCountHigh.Text);
            aHost.LowCallCount = Convert.ToInt32(textBoxCallCountLow.Text);
            aHost.HighWaitTime = Convert.ToInt32(textBoxCallWaitHigh.Text) * 1000;
            aHost.LowWaitTime = Convert.ToInt32(textBoxCallWaitLow.Text) * 1000;
            aHost.LowSLA = Convert.ToInt32(textBoxLowSLA.Text);
            aHost.HighSLA = Convert.ToInt32(textBoxHighSLA.Text);
            aHost.LowSLAColour = ColorTranslator.ToHtml(panelSLALowColor.BackColor);
            aHost.MedSLAColour = ColorTranslator.ToHtml(panelSLAMedColour.BackColor);
            aHost.HighSLAColour = ColorTranslator.ToHtml(panelSLAHighColor.BackColor);
            aHost.CallAnswerTime = Convert.ToInt32(textBoxCallAnswerTime.Text);
            aHost.XSIUsernameFix = checkBoxXSIUsernameFix.Checked;
            aHost.EventPath = textboxEventsPath.Text.Trim();
            aHost.ActionPath = textboxActionsPath.Text.Trim();
            aHost.DebugLogging = !cbDisableLogging.Checked;
            aHost.SubscriptionDebugLogging = checkBoxSubErrorNotification.Checked;
            aHost.IgnoreSSLErrors = checkBoxIgnoreSSLErrors.Checked;
            aHost.ForceReconnectOnAgentSubscriptionErrors = checkBoxForceReconnectOnAgentSubErrors.Checked;
            aHost.DeleteOldLogs = checkBoxDeleteOldLogs.Checked;

            // With nothing selected the host keeps its previous interval.
            if (comboBoxAlternateTime.SelectedItem != null)
                aHost.WallboardLayoutInterval = Convert.ToInt32(((ComboBoxItem)comboBoxAlternateTime.SelectedItem).Value);

            aHost.Webex = checkBoxWebex.Checked;
            aHost.accessToken = accessToken;
            aHost.accessTokenExpires = accessTokenExpires;
            aHost.refreshToken = refreshToken;
            aHost.refreshTokenExpires = refreshTokenExpires;

        }        

        /// <summary>
        /// The comparisons below must run before PopulateHostFromForm, because after the copy every
        /// field would match. CredentialsChanged is only ever set to true here, never cleared.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!ValidateForm()) return;

            if (_Host.Host != (Branding.RestrictedHost == "" ? textBoxHost.Text.Trim() : (string)textBoxHost.Tag)) _Host.CredentialsChanged = true;
            if (_Host.Username != textBoxUsername.Text) _Host.CredentialsChanged = true;
            if (_Host.Password != textBoxPassword.Text) _Host.CredentialsChanged = true;
            if (_Host.WebserverPort != Convert.ToInt32(textBoxPort.Text) )
            {
                _Host.CredentialsChanged = true;
                _PortChanged = true;
            }
            if (_Host.XSIUsernameFix != checkBoxXSIUsernameFix.Checked) _Host.CredentialsChanged = true;
            if (_Host.EventPath != textboxEventsPath.Text) _Host.CredentialsChanged = true;
            if (_Host.ActionPath != textboxActionsPath.Text) _Host.CredentialsChanged = true;
            // Because the box is inverted, equality means the user toggled it: DebugLogging true
            // with the box now checked is a change.
            if (_Host.DebugLogging == cbDisableLogging.Checked) _Host.CredentialsChanged = true;
            
            PopulateHostFromForm(_Host);

            // The URL reservation runs only for a new host or a changed port, and never for 8080.
            // On Failed the message shows but saving continues; on UserNotAuthenticate the method
            // returns and the dialog stays open, although _Host already holds the form values.
            if (_PortChanged || _NewHost)
            {
                if (_Host.WebserverPort != 8080)
                {
                    Utilities.ReserveURLResult Result = Utilities.ReserveURL(_Host.WebserverPort);
                    switch (Result)
                    {
                        case Utilities.ReserveURLResult.Failed:
                            MessageBox.Show(Translation.QT("Problem configuring webserver port. Try running as administrator."));
                        break;
                        case Utilities.ReserveURLResult.UserNotAuthenticate:
                                MessageBox.Show(Translation.QT("Please authenticate to allow the webserver port to be configured."));
                            return;
                    }
                }
            }
            
            // The restart notice appears only for an existing host whose connection fields
            // changed. Any path that reaches here sets OK, which closes the modal dialog.
            if (!_NewHost) if (_Host.CredentialsChanged) MessageBox.Show(this, Translation.QT("Wallboard source will be restarted as the configuration has changed."));
                this.DialogResult = DialogResult.OK;
            
        }

        /// <summary>
        /// All six colour panels share colorDialog1. Cancelling leaves the panel unchanged, and the
        /// dialog opens on the last colour picked in it, not on the panel's colour.
        /// </summary>
        private void pnlLowColour_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pnlLowColour.BackColor = colorDialog1.Color;
            }
        }

        private void pnlHighColour_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pnlHighColour.BackColor = colorDialog1.Color;
            }
        }

        private void pnlMediumColour_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                pnlMediumColour.BackColor = colorDialog1.Color;
            }
        }

        private void tabPageWallboardSettings_Enter(object sender, EventArgs e)
        {

        }

        private void tabPageAdvanced_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Copies the low SLA value into the disabled box on the Between row, so the middle band
        /// reads from low to high.
        /// </summary>
        private void textBoxLowSLA_TextChanged(object sender, EventArgs e)
        {
            textBoxLowNE.Text = textBoxLowSLA.Text;
        }

        /// <summary>
        /// Copies the high SLA value into the disabled box that closes the Between row.
        /// </summary>
        private void textBoxHighSLA_TextChanged(object sender, EventArgs e)
        {
            textBoxHighNE.Text = textBoxHighSLA.Text;
        }

        private void panelSLALowColor_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                panelSLALowColor.BackColor = colorDialog1.Color;
            }
        }

        private void panelSLAMedColour_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                panelSLAMedColour.BackColor = colorDialog1.Color;
            }
        }

        private void panelSLAHighColor_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                panelSLAHighColor.BackColor = colorDialog1.Color;
            }
        }

        /// <summary>
        /// Copies unsaved edits into _Host so the wizard starts from them. After OK the form is
        /// refilled from whatever host the wizard leaves in the field; after Cancel the edits stay
        /// in both the form and _Host.
        /// </summary>
        private void btnOpenWizard_Click(object sender, EventArgs e)
        {
            PopulateHostFromForm(_Host);
            frmHostWizard f = new frmHostWizard(ref _Host, _Layouts, _ProductCode, false);
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                PopulateFormFromHost(_Host);
                PopulateLayoutsList();
            }
        }

        /// <summary>
        /// The box shows only whether a filter exists, not which call centers it names.
        /// </summary>
        private void PopulateCallCenterFilteringList()
        {
            if (_Host.FilterCallCenters == "") textBoxCCFilteringList.Text = Translation.QT("All Call Centers"); else
                textBoxCCFilteringList.Text = Translation.QT("Filtered Call Centers");
        }

        /// <summary>
        /// Rebuilds the layout text from _Host.Layout, a comma-separated id list that is trimmed
        /// per id. Names follow the order of _Layouts, not the id string: ids "b, a" with layouts a
        /// "Queue" and b "Agents" give "Queue, Agents". If no id matches, the text stays empty and
        /// ValidateForm rejects the host.
        /// </summary>
        private void PopulateLayoutsList()
        {
            textBoxLayoutsList.Text = "";
            List<string> layoutIds = _Host.Layout.Split(',').Select(p => p.Trim()).ToList();

            foreach (WallboardLayout layout in _Layouts)
            {
                if (layoutIds.Contains(layout.Id))
                {
                    textBoxLayoutsList.Text += layout.DisplayName + ", ";
                }
            }

            if (textBoxLayoutsList.Text.EndsWith(", ")) textBoxLayoutsList.Text = textBoxLayoutsList.Text.Substring(0, textBoxLayoutsList.Text.Length - 2);

            Utilities.PopulateTimes(_Host.WallboardLayoutInterval, comboBoxAlternateTime);
            // The interval can be chosen only when the text holds a comma, meaning two or more
            // names. Otherwise the first entry is selected; when enabled with a stored interval of
            // 0, the second entry is selected.
            comboBoxAlternateTime.Enabled = textBoxLayoutsList.Text.Contains(",");

            if (!comboBoxAlternateTime.Enabled) comboBoxAlternateTime.SelectedIndex = 0; else
                if (_Host.WallboardLayoutInterval == 0)  comboBoxAlternateTime.SelectedIndex = 1;
 
        }

        /// <summary>
        /// The selector gets _Host by ref, and the list is rebuilt from _Host.Layout once it
        /// closes, whatever its result.
        /// </summary>
        private void btnChooseLayouts_Click(object sender, EventArgs e)
        {
            frmLayoutSelector f = new frmLayoutSelector(ref _Host, _Layouts);
            f.ShowDialog();
            PopulateLayoutsList();
        }

        /// <summary>
        /// Copies the form into _Host first so the selector sees the current edits, then refreshes
        /// the summary text from _Host.FilterCallCenters.
        /// </summary>
        private void btnSelectCallCenterFiltering_Click(object sender, EventArgs e)
        {
            PopulateHostFromForm(_Host);
            frmCallFilteringSelector f = new frmCallFilteringSelector(ref _Host);
            f.ShowDialog();
            PopulateCallCenterFilteringList();
        }

        private void textBoxCCFilteringList_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This also fires when PopulateFormFromHost sets the text; for a new source each edit
        /// reruns the provider lookup and overwrites the paths and username fix shown. An existing
        /// source keeps its server until Save, so Cancel leaves it and Save sees the change.
        /// </summary>
        private void textBoxHost_TextChanged(object sender, EventArgs e)
        {
            if (Branding.RestrictedHost == "" && _NewHost) _Host.Host = textBoxHost.Text;
            if (_NewHost)
            {
                Utilities.CheckProviderHostSettings(_Host);
                textboxActionsPath.Text = _Host.ActionPath;
                textboxEventsPath.Text = _Host.EventPath;
                checkBoxXSIUsernameFix.Checked = _Host.XSIUsernameFix;
            }
        }

        /// <summary>
        /// Sends a request with a Bearer header carrying Token and returns the body only on 200 OK.
        /// Any other status returned without an exception, and any WebException, give an empty
        /// string. For POST, postBytes is ASCII-encoded and sent as a form body whose length is set
        /// before the stream is written.
        /// </summary>
        public string GetOAuthToken(string Url, string Token, bool Post, string postBytes)
        {
            try
            {
                HttpWebRequest webRequest = (HttpWebRequest)HttpWebRequest.Create(Url);
                webRequest.Headers.Add("Authorization", "Bearer " + Token);

                // Redirects are not followed, so a redirect reply has a status other than OK and
                // yields an empty string.
                webRequest.AllowAutoRedirect = false;

                if (!Post) webRequest.Method = "GET"; else
                {
                    webRequest.Method = "POST";
                    byte[] requestBytes = System.Text.Encoding.ASCII.GetBytes(postBytes);

                    webRequest.ContentType = "application/x-www-form-urlencoded";
                    webRequest.ContentLength = requestBytes.Length;
                    using (Stream requestStream = webRequest.GetRequestStream())
                    {
                        requestStream.Write(requestBytes, 0, requestBytes.Length);

                    }

                }

                webRequest.Accept = "*/*";
                webRequest.KeepAlive = false;

                HttpWebResponse response = (HttpWebResponse)webRequest.GetResponse();
                String responseBody = "";
                if (response.StatusCode == HttpStatusCode.OK)
                {

                    StreamReader sr = new StreamReader(response.GetResponseStream());
                    responseBody = sr.ReadToEnd();
                }

                webRequest = null;

                response.Close();
                response.Dispose();
                response = null;

                return responseBody;

            }
            catch (System.Net.WebException)
            {
                return "";

            }
        }
        /// <summary>
        /// OAuth results, filled by the Login button or from the host and written back by
        /// PopulateHostFromForm. Expiry values are kept as the strings the token reply gave.
        /// </summary>
        string accessToken = "";
        string accessTokenExpires = "";
        string refreshToken = "";
        string refreshTokenExpires = "";

        /// <summary>
        /// In Webex mode the password row is hidden and the username comes from sign-in, so the box
        /// is disabled and narrowed to 195 to make room for the Login button at its right. Clearing
        /// the box restores the designer width of 258.
        /// </summary>
        private void checkBoxWebex_CheckedChanged(object sender, EventArgs e)
        {
            if(checkBoxWebex.Checked)
            {
                labelPassword.Visible = false;
                textBoxUsername.Enabled = false;
                textBoxUsername.Width = 195;
                textBoxPassword.Visible = false;
                btnWebexOAuth.Visible = true;
            }
            else
            {
                labelPassword.Visible = true;
                textBoxUsername.Enabled = true;
                textBoxUsername.Width = 258;
                textBoxPassword.Visible = true;
                btnWebexOAuth.Visible = false;
            }
        }

        /// <summary>
        /// Opens the sign-in window at the authorize address, trades the returned code for tokens,
        /// then reads the signed-in profile to fill the username.
        /// </summary>
        private void btnWebexOAuth_Click(object sender, EventArgs e)
        {
            frmOAuth f = new frmOAuth();

            string client_id = "YOUR_WEBEX_CLIENT_ID";
            string client_secret = "YOUR_WEBEX_CLIENT_SECRET";
            string scope = "spark-admin:xsi spark-admin:people_read";
            string DNS = "api.ciscospark.com";
            string redirect = "https://localhost.oauth-redirect.example/auth";
            string getTokenUrl = "https://" + DNS + "/v1/access_token";
            string tokenUrl = "https://idbroker.webex.com/idb/oauth2/v1/authorize?client_id={0}&redirect_uri={1}&scope={2}&response_type=code&response_mode=query&nonce=v92zroj622";
            string postData = "grant_type=authorization_code&code={0}&client_id={1}&client_secret={2}&redirect_uri={3}";

            // The redirect and the scope are URL-encoded here because they are placed in a query
            // string.
            f.Url = string.Format(tokenUrl, client_id, HttpUtility.UrlEncode(redirect), HttpUtility.UrlEncode(scope));
            f.ShowDialog();
            if(f.DialogResult == DialogResult.OK)
            {
                string tok = f.OAuth;
                // The code returned by the sign-in window is exchanged in a form POST;
                // GetOAuthToken also sends the code as its Bearer header.
                string postDataUrl = string.Format(postData, tok, client_id, client_secret, redirect);

                string json = GetOAuthToken(getTokenUrl, tok, true, postDataUrl);
                // An empty reply ends the login with the earlier tokens still in place.
                if (string.IsNullOrEmpty(json)) return;
                JObject jobject = JObject.Parse(json);

                // A missing key gives a null token, which Convert.ToString turns into an empty
                // string rather than throwing.
                accessToken = Convert.ToString(jobject["access_token"]);
                accessTokenExpires = Convert.ToString(jobject["expires_in"]);
                refreshToken = Convert.ToString(jobject["refresh_token"]);
                refreshTokenExpires = Convert.ToString(jobject["refresh_token_expires_in"]);

                WebClient wc = new WebClient();
                wc.Headers.Add("Authorization", "Bearer " + accessToken);
                // A failed profile request leaves the username unchanged, as a failed token
                // request leaves the tokens.
                string sparkPerson;
                try
                {
                    sparkPerson = wc.DownloadString("https://" + DNS + "/v1/people/me");
                }
                catch (WebException)
                {
                    return;
                }
                finally
                {
                    wc.Dispose();
                }
                JObject jobjectP = JObject.Parse(sparkPerson);

                // The username becomes the first address in the profile's emails array.
                textBoxUsername.Text = Convert.ToString(jobjectP["emails"][0]);
            }
            
        }
    }
}
