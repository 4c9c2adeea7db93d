namespace VelsaDex {
    partial class frmCallFilteringSelector {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.checkedListBoxCallCenters = new System.Windows.Forms.CheckedListBox();
            this.labelStatus = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkedListBoxCallCenters
            // 
            this.checkedListBoxCallCenters.CheckOnClick = true;
            this.checkedListBoxCallCenters.Location = new System.Drawing.Point(12, 12);
            this.checkedListBoxCallCenters.Name = "checkedListBoxCallCenters";
            this.checkedListBoxCallCenters.Size = new System.Drawing.Size(300, 214);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Location = new System.Drawing.Point(12, 237);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Text = "Loading call centers...";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(156, 260);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(237, 260);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "Cancel";
            // 
            // frmCallFilteringSelector
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(324, 295);
            this.Controls.Add(this.checkedListBoxCallCenters);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCallFilteringSelector";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Call Center Filtering";
            this.Shown += new System.EventHandler(this.frmCallFilteringSelector_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckedListBox checkedListBoxCallCenters;
        private System.Windows.Forms.Label labelStatus;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
