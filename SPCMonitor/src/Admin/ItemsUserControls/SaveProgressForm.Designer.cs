namespace SPCMonitor.Admin.ItemsUserControls
{
    partial class SaveProgressForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbSaveProgress = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbSaveProgress
            // 
            this.tbSaveProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbSaveProgress.Location = new System.Drawing.Point(0, 0);
            this.tbSaveProgress.Multiline = true;
            this.tbSaveProgress.Name = "tbSaveProgress";
            this.tbSaveProgress.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbSaveProgress.Size = new System.Drawing.Size(254, 208);
            this.tbSaveProgress.TabIndex = 0;
            // 
            // SaveProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(254, 208);
            this.Controls.Add(this.tbSaveProgress);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "SaveProgressForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Saving Items Progress";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SaveProgressForm_FormClosing);
            this.Load += new System.EventHandler(this.SaveProgressForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox tbSaveProgress;
    }
}
