namespace SPCMonitor.Admin.ItemsUserControls.Children
{
    partial class ZoneUserControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblZonetypeLabel = new System.Windows.Forms.Label();
            this.cboZoneType = new System.Windows.Forms.ComboBox();
            this.txtId = new System.Windows.Forms.TextBox();
            this.lblIdLabel = new System.Windows.Forms.Label();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.txtZone = new System.Windows.Forms.TextBox();
            this.lblZone = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblZonetypeLabel
            // 
            this.lblZonetypeLabel.AutoSize = true;
            this.lblZonetypeLabel.Location = new System.Drawing.Point(22, 93);
            this.lblZonetypeLabel.Name = "lblZonetypeLabel";
            this.lblZonetypeLabel.Size = new System.Drawing.Size(70, 13);
            this.lblZonetypeLabel.TabIndex = 26;
            this.lblZonetypeLabel.Text = "<Zone type:>";
            // 
            // cboZoneType
            // 
            this.cboZoneType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboZoneType.FormattingEnabled = true;
            this.cboZoneType.Location = new System.Drawing.Point(107, 89);
            this.cboZoneType.Name = "cboZoneType";
            this.cboZoneType.Size = new System.Drawing.Size(131, 21);
            this.cboZoneType.TabIndex = 25;
            this.cboZoneType.SelectedIndexChanged += new System.EventHandler(this.OnUserChange);
            // 
            // txtId
            // 
            this.txtId.Enabled = false;
            this.txtId.Location = new System.Drawing.Point(107, 40);
            this.txtId.Name = "txtId";
            this.txtId.Size = new System.Drawing.Size(131, 20);
            this.txtId.TabIndex = 24;
            this.txtId.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // lblIdLabel
            // 
            this.lblIdLabel.AutoSize = true;
            this.lblIdLabel.Location = new System.Drawing.Point(22, 44);
            this.lblIdLabel.Name = "lblIdLabel";
            this.lblIdLabel.Size = new System.Drawing.Size(31, 13);
            this.lblIdLabel.TabIndex = 23;
            this.lblIdLabel.Text = "<Id:>";
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(107, 66);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(77, 17);
            this.cbEnabled.TabIndex = 22;
            this.cbEnabled.Text = "<Enabled>";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.OnUserChange);
            // 
            // txtZone
            // 
            this.txtZone.Enabled = false;
            this.txtZone.Location = new System.Drawing.Point(107, 14);
            this.txtZone.Name = "txtZone";
            this.txtZone.Size = new System.Drawing.Size(131, 20);
            this.txtZone.TabIndex = 21;
            this.txtZone.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // lblZone
            // 
            this.lblZone.AutoSize = true;
            this.lblZone.Location = new System.Drawing.Point(22, 18);
            this.lblZone.Name = "lblZone";
            this.lblZone.Size = new System.Drawing.Size(47, 13);
            this.lblZone.TabIndex = 20;
            this.lblZone.Text = "<Zone:>";
            // 
            // ZoneUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblZonetypeLabel);
            this.Controls.Add(this.cboZoneType);
            this.Controls.Add(this.txtId);
            this.Controls.Add(this.lblIdLabel);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.txtZone);
            this.Controls.Add(this.lblZone);
            this.Name = "ZoneUserControl";
            this.Size = new System.Drawing.Size(270, 128);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblZonetypeLabel;
        private System.Windows.Forms.ComboBox cboZoneType;
        private System.Windows.Forms.TextBox txtId;
        private System.Windows.Forms.Label lblIdLabel;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.TextBox txtZone;
        private System.Windows.Forms.Label lblZone;
    }
}
