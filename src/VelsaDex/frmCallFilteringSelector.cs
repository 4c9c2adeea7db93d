/*
 * Lets the user choose which call centers a wallboard host shows. On first display it loads the
 * platform's list using the host's own connection settings, and OK stores the ticked names in the
 * host's filter string.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmCallFilteringSelector : Form
    {
        private WallboardHostSettings _Host;

        /// <summary>
        /// Lists the platform's call centers for the host's connection settings, ticking those in
        /// Host.FilterCallCenters. OK writes the ticked names, comma separated, or an empty filter
        /// (every call center) when all or none are ticked.
        /// </summary>
        public frmCallFilteringSelector(ref WallboardHostSettings Host)
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
            _Host = Host;
        }

        /// <summary>
        /// Loading is done in Shown, not in the constructor, so the dialog is already on screen
        /// with a wait cursor while ReloadCallCenters blocks.
        /// </summary>
        private void frmCallFilteringSelector_Shown(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            DorlaVexIntf aIntf = new DorlaVexIntf();
            aIntf.Config = _Host;
            if (aIntf.ReloadCallCenters())
            {
                foreach (VelsaDex _CC in aIntf.CallCenters)
                {
                    // An empty filter means no filtering, so every call center starts ticked;
                    // otherwise a name is ticked when it appears in the filter text.
                    bool filtered = _Host.FilterCallCenters == "" || _Host.FilterCallCenters.Contains(_CC.Name);
                    checkedListBoxCallCenters.Items.Add(_CC.Name, filtered);
                }
                labelStatus.Text = Translation.QT("Found %1 Call Centers", false, aIntf.CallCenters.Count.ToString());
            }
            else
                labelStatus.Text = Translation.QT("Failed to load any call centers");
            aIntf = null;
            Cursor = Cursors.Default;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<string> names = new List<string>();
            foreach (string name in checkedListBoxCallCenters.CheckedItems)
                names.Add(name);
            // Ticking every entry stores the same empty filter as no filter. For example, with
            // three listed, ticking A and B stores "A,B", and ticking all three clears the list so
            // "" is stored.
            if (names.Count == checkedListBoxCallCenters.Items.Count) names.Clear();
            _Host.FilterCallCenters = string.Join(",", names);
            // Setting DialogResult closes the modal dialog. btnOK has no DialogResult of its own,
            // so the filter is written before the dialog closes.
            DialogResult = DialogResult.OK;
        }
    }
}
