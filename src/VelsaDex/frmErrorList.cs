using System;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmErrorList : Form
    {
        /// <summary>
        /// Created once by the main window and shown again on each subscription failure, so closing
        /// it only hides it.
        /// </summary>
        public frmErrorList()
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
        }

        /// <summary>
        /// May be called from any thread; the line is added on the form's thread.
        /// </summary>
        public void AddError(string Data)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => AddError(Data)));
                return;
            }
            listBoxErrors.Items.Add(DateTime.Now.ToString("HH:mm:ss") + "  " + Data);
            listBoxErrors.TopIndex = listBoxErrors.Items.Count - 1;
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            listBoxErrors.Items.Clear();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Hide();
        }

        private void frmErrorList_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
