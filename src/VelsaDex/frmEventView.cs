using System;
using System.Collections.Concurrent;
using System.Threading;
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
        /// The oldest rows are dropped past this many, so that adding a row costs the same however
        /// long the viewer has been open.
        /// </summary>
        internal const int MaxRows = 500;
        private readonly ConcurrentQueue<ListViewItem> pendingRows = new ConcurrentQueue<ListViewItem>();
        private int addQueued;

        /// <summary>
        /// Called from the connection's threads. The rows are queued and added on the form's thread
        /// in batches, one BeginInvoke at a time. The raw packet is kept in the row's Tag and shown
        /// below the list when the row is selected.
        /// </summary>
        public void AddEvent(string Type, string Data, string Raw)
        {
            ListViewItem item = new ListViewItem(DateTime.Now.ToString("HH:mm:ss"));
            item.SubItems.Add(Type);
            item.SubItems.Add(Data);
            item.Tag = Raw;
            pendingRows.Enqueue(item);
            if (Interlocked.Exchange(ref addQueued, 1) == 0)
                BeginInvoke(new MethodInvoker(AddPendingRows));
        }

        private void AddPendingRows()
        {
            Interlocked.Exchange(ref addQueued, 0);
            ListViewItem item, newest = null;
            listViewEvents.BeginUpdate();
            while (pendingRows.TryDequeue(out item))
            {
                listViewEvents.Items.Add(item);
                newest = item;
            }
            while (listViewEvents.Items.Count > MaxRows)
                listViewEvents.Items.RemoveAt(0);
            listViewEvents.EndUpdate();
            if (newest != null)
                newest.EnsureVisible();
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
