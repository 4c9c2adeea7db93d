using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using VelsaDex.Properties;

namespace VelsaDex
{
    public partial class frmLayoutSelector : Form
    {
        private WallboardHostSettings _Host;

        /// <summary>
        /// Lists every layout, the host's ones first in their rotation order and ticked. OK writes
        /// the ticked ids to Host.Layout in list order: one id, or a comma list that rotates.
        /// </summary>
        public frmLayoutSelector(ref WallboardHostSettings Host, List<WallboardLayout> Layouts)
        {
            InitializeComponent();
            this.Icon = Branding.appIcon;
            Translation.gTranslate.TranslateComponent(this);
            _Host = Host;

            List<string> selected = _Host.Layout.Split(',').Select(p => p.Trim()).ToList();
            foreach (string id in selected)
            {
                WallboardLayout l = Layouts.Find(x => x.Id == id);
                if (l != null) checkedListBoxLayouts.Items.Add(new ComboBoxItem { Text = l.DisplayName, Value = l }, true);
            }
            foreach (WallboardLayout l in Layouts)
            {
                if (!selected.Contains(l.Id)) checkedListBoxLayouts.Items.Add(new ComboBoxItem { Text = l.DisplayName, Value = l }, false);
            }
        }

        private void checkedListBoxLayouts_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (checkedListBoxLayouts.SelectedItem == null) return;
            WallboardLayout l = (WallboardLayout)((ComboBoxItem)checkedListBoxLayouts.SelectedItem).Value;
            // Preview images are named after the layout ids; others show the custom layout image.
            Image preview = Resources.ResourceManager.GetObject(l.Id) as Image;
            pictureBoxPreview.Image = preview ?? Resources.CustomLayout;
        }

        private void MoveSelected(int Step)
        {
            int i = checkedListBoxLayouts.SelectedIndex;
            if (i < 0 || i + Step < 0 || i + Step >= checkedListBoxLayouts.Items.Count) return;
            object item = checkedListBoxLayouts.Items[i];
            bool isChecked = checkedListBoxLayouts.GetItemChecked(i);
            checkedListBoxLayouts.Items.RemoveAt(i);
            checkedListBoxLayouts.Items.Insert(i + Step, item);
            checkedListBoxLayouts.SetItemChecked(i + Step, isChecked);
            checkedListBoxLayouts.SelectedIndex = i + Step;
        }

        private void btnUp_Click(object sender, EventArgs e)
        {
            MoveSelected(-1);
        }

        private void btnDown_Click(object sender, EventArgs e)
        {
            MoveSelected(1);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            List<string> ids = new List<string>();
            foreach (ComboBoxItem item in checkedListBoxLayouts.CheckedItems)
                ids.Add(((WallboardLayout)item.Value).Id);
            if (ids.Count == 0)
            {
                MessageBox.Show(Translation.QT("Please choose at least one layout."));
                return;
            }
            _Host.Layout = string.Join(", ", ids);
            DialogResult = DialogResult.OK;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.F1)
            {
                Help.ShowHelp(HelpPage.WallboardLayouts);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
