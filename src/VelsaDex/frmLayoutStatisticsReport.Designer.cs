namespace VelsaDex {
    partial class frmLayoutStatisticsReport {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.textBoxReport = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxReport
            // 
            this.textBoxReport.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxReport.Multiline = true;
            this.textBoxReport.Name = "textBoxReport";
            this.textBoxReport.ReadOnly = true;
            this.textBoxReport.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            // 
            // frmLayoutStatisticsReport
            // 
            this.ClientSize = new System.Drawing.Size(500, 600);
            this.Controls.Add(this.textBoxReport);
            this.Name = "frmLayoutStatisticsReport";
            this.Text = "Layout Statistics Used";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TextBox textBoxReport;
    }
}
