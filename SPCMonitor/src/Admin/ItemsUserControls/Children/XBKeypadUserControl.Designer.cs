namespace SPCMonitor.Admin.ItemsUserControls.Children
{
    partial class XBKeypadUserControl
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
            this.lblKeypad = new System.Windows.Forms.Label();
            this.lblXBAddress = new System.Windows.Forms.Label();
            this.nudKeypadXBAddress = new System.Windows.Forms.NumericUpDown();
            this.tbKeypad = new System.Windows.Forms.TextBox();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nudKeypadXBAddress)).BeginInit();
            this.SuspendLayout();
            // 
            // lblKeypad
            // 
            this.lblKeypad.AutoSize = true;
            this.lblKeypad.Location = new System.Drawing.Point(31, 20);
            this.lblKeypad.Name = "lblKeypad";
            this.lblKeypad.Size = new System.Drawing.Size(46, 13);
            this.lblKeypad.TabIndex = 0;
            this.lblKeypad.Text = "Keypad:";
            // 
            // lblXBAddress
            // 
            this.lblXBAddress.AutoSize = true;
            this.lblXBAddress.Location = new System.Drawing.Point(31, 45);
            this.lblXBAddress.Name = "lblXBAddress";
            this.lblXBAddress.Size = new System.Drawing.Size(79, 13);
            this.lblXBAddress.TabIndex = 1;
            this.lblXBAddress.Text = "X-Bus Address:";
            // 
            // nudKeypadXBAddress
            // 
            this.nudKeypadXBAddress.Location = new System.Drawing.Point(143, 43);
            this.nudKeypadXBAddress.Maximum = new decimal(new int[] { 128, 0, 0, 0 });
            this.nudKeypadXBAddress.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudKeypadXBAddress.Name = "nudKeypadXBAddress";
            this.nudKeypadXBAddress.Size = new System.Drawing.Size(65, 20);
            this.nudKeypadXBAddress.TabIndex = 3;
            this.nudKeypadXBAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudKeypadXBAddress.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudKeypadXBAddress.ValueChanged += new System.EventHandler(this.OnUserChange);
            // 
            // tbKeypad
            // 
            this.tbKeypad.Location = new System.Drawing.Point(143, 17);
            this.tbKeypad.Name = "tbKeypad";
            this.tbKeypad.Size = new System.Drawing.Size(121, 20);
            this.tbKeypad.TabIndex = 4;
            this.tbKeypad.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(143, 69);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(65, 17);
            this.cbEnabled.TabIndex = 5;
            this.cbEnabled.Text = "Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.OnUserChange);
            // 
            // XBKeypadUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.tbKeypad);
            this.Controls.Add(this.nudKeypadXBAddress);
            this.Controls.Add(this.lblXBAddress);
            this.Controls.Add(this.lblKeypad);
            this.Name = "XBKeypadUserControl";
            this.Size = new System.Drawing.Size(295, 97);
            ((System.ComponentModel.ISupportInitialize)(this.nudKeypadXBAddress)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblKeypad;
        private System.Windows.Forms.Label lblXBAddress;
        private System.Windows.Forms.NumericUpDown nudKeypadXBAddress;
        private System.Windows.Forms.TextBox tbKeypad;
        private System.Windows.Forms.CheckBox cbEnabled;
    }
}
