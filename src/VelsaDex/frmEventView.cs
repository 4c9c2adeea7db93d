using System;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmEventView : Form
    {
        public frmEventView()
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
        }

        /// <summary>
        /// Called from the connection's threads; the row is added on the form's thread. The raw
        /// packet is kept in the row's Tag and shown below the list when the row is selected.
        /// </summary>
        public void AddEvent(string Type, string Data, string Raw)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => AddEvent(Type, Data, Raw)));
                return;
            }
            ListViewItem item = new ListViewItem(DateTime.Now.ToString("HH:mm:ss"));
            item.SubItems.Add(Type);
            item.SubItems.Add(Data);
            item.Tag = Raw;
            listViewEvents.Items.Add(item);
            item.EnsureVisible();
        }

        public void AddDebug(string Data)
        {
            AddEvent("Debug", Data, "");
        }

        private void listViewEvents_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listViewEvents.SelectedItems.Count > 0)
                textBoxRaw.Text = Convert.ToString(listViewEvents.SelectedItems[0].Tag);
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            listViewEvents.Items.Clear();
            textBoxRaw.Text = "";
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                Help.ShowHelp(HelpPage.EventView);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
