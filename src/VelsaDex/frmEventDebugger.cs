using System;
using System.Windows.Forms;

namespace VelsaDex
{
    public partial class frmEventDebugger : Form
    {
        private DorlaVexIntf _DorlaVexIntf;

        /// <summary>
        /// Stops the live connection and puts the interface in simulation mode, so pasted platform
        /// events are handled as if they came from the channel, without acknowledgements.
        /// </summary>
        public frmEventDebugger(DorlaVexIntf Intf)
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
            _DorlaVexIntf = Intf;
            _DorlaVexIntf.Disconnect();
            _DorlaVexIntf.SimulationMode = true;
        }

        private void btnProcess_Click(object sender, EventArgs e)
        {
            _DorlaVexIntf.ProcessResponce(textBoxEvent.Text.Trim());
            labelStatus.Text = Translation.QT("Event processed at ") + DateTime.Now.ToString("HH:mm:ss");
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            textBoxEvent.Text = "";
        }
    }
}
