/*
 * Tab control with fixed-size tabs that, outside the designer, answers one tab-control message
 * itself with result 1 and sets the tab width to 0 once its window handle exists.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VelsaDex.CustomControls
{
    public class CustomTabControl : TabControl
    {
        private System.ComponentModel.IContainer components = null;

        public CustomTabControl()
        {
            InitializeComponent();
            SizeMode = TabSizeMode.Fixed;
        }

        protected override void WndProc(ref Message m)
        {
            // Outside the designer this one message never reaches the base control; every other
            // message, and this one at design time, is handled normally.
            if (m.Msg == 0x1300 + 40 && !DesignMode) m.Result = (System.IntPtr)1; else base.WndProc(ref m);
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!DesignMode) ItemSize = new Size(0, ItemSize.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
