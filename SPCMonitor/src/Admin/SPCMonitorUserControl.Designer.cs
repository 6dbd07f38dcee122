namespace SPCMonitor.Admin
{
	partial class SPCMonitorUserControl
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.chkEnable = new System.Windows.Forms.CheckBox();
			this.gbConfiguration = new System.Windows.Forms.GroupBox();
			this.tbPassword = new System.Windows.Forms.TextBox();
			this.lblMgmntPassword = new System.Windows.Forms.Label();
			this.tbUser = new System.Windows.Forms.TextBox();
			this.lblMgmntUser = new System.Windows.Forms.Label();
			this.tbEncryptionKey = new System.Windows.Forms.TextBox();
			this.lblEncryptionKey = new System.Windows.Forms.Label();
			this.tbPort = new System.Windows.Forms.TextBox();
			this.lblPort = new System.Windows.Forms.Label();
			this.tbListeningIpAddress = new System.Windows.Forms.TextBox();
			this.lblListeningIPAddress = new System.Windows.Forms.Label();
			this.gbAdditionalConfig = new System.Windows.Forms.GroupBox();
			this.cbIsolatedAlerts = new System.Windows.Forms.CheckBox();
			this.cbInhibitedAlerts = new System.Windows.Forms.CheckBox();
			this.nudExpanders = new System.Windows.Forms.NumericUpDown();
			this.lblNumOfExpanders = new System.Windows.Forms.Label();
			this.nudKeypads = new System.Windows.Forms.NumericUpDown();
			this.lblNumOfKeypads = new System.Windows.Forms.Label();
			this.tbItemFQID = new System.Windows.Forms.TextBox();
			this.gbConfiguration.SuspendLayout();
			this.gbAdditionalConfig.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudExpanders)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nudKeypads)).BeginInit();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.AutoSize = true;
			this.lblName.Location = new System.Drawing.Point(17, 21);
			this.lblName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(49, 17);
			this.lblName.TabIndex = 0;
			this.lblName.Text = "Name:";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new System.Drawing.Point(112, 21);
			this.textBoxName.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(371, 22);
			this.textBoxName.TabIndex = 1;
			this.textBoxName.TextChanged += new System.EventHandler(this.OnUserChange);
			// 
			// chkEnable
			// 
			this.chkEnable.AutoSize = true;
			this.chkEnable.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.chkEnable.Location = new System.Drawing.Point(112, 53);
			this.chkEnable.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.chkEnable.Name = "chkEnable";
			this.chkEnable.Size = new System.Drawing.Size(90, 21);
			this.chkEnable.TabIndex = 4;
			this.chkEnable.Text = "<Enable>";
			this.chkEnable.UseVisualStyleBackColor = true;
			this.chkEnable.CheckedChanged += new System.EventHandler(this.OnUserChange);
			// 
			// gbConfiguration
			// 
			this.gbConfiguration.Controls.Add(this.tbItemFQID);
			this.gbConfiguration.Controls.Add(this.tbPassword);
			this.gbConfiguration.Controls.Add(this.lblMgmntPassword);
			this.gbConfiguration.Controls.Add(this.tbUser);
			this.gbConfiguration.Controls.Add(this.lblMgmntUser);
			this.gbConfiguration.Controls.Add(this.tbEncryptionKey);
			this.gbConfiguration.Controls.Add(this.lblEncryptionKey);
			this.gbConfiguration.Controls.Add(this.tbPort);
			this.gbConfiguration.Controls.Add(this.lblPort);
			this.gbConfiguration.Controls.Add(this.tbListeningIpAddress);
			this.gbConfiguration.Controls.Add(this.lblListeningIPAddress);
			this.gbConfiguration.Location = new System.Drawing.Point(21, 81);
			this.gbConfiguration.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbConfiguration.Name = "gbConfiguration";
			this.gbConfiguration.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbConfiguration.Size = new System.Drawing.Size(825, 164);
			this.gbConfiguration.TabIndex = 5;
			this.gbConfiguration.TabStop = false;
			this.gbConfiguration.Text = "Panel configuration";
			// 
			// tbPassword
			// 
			this.tbPassword.Location = new System.Drawing.Point(192, 119);
			this.tbPassword.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.tbPassword.Name = "tbPassword";
			this.tbPassword.PasswordChar = '*';
			this.tbPassword.Size = new System.Drawing.Size(147, 22);
			this.tbPassword.TabIndex = 9;
			this.tbPassword.TextChanged += new System.EventHandler(this.OnUserChange);
			// 
			// lblMgmntPassword
			// 
			this.lblMgmntPassword.AutoSize = true;
			this.lblMgmntPassword.Location = new System.Drawing.Point(27, 123);
			this.lblMgmntPassword.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblMgmntPassword.Name = "lblMgmntPassword";
			this.lblMgmntPassword.Size = new System.Drawing.Size(155, 17);
			this.lblMgmntPassword.TabIndex = 8;
			this.lblMgmntPassword.Text = "Management Password";
			// 
			// tbUser
			// 
			this.tbUser.Location = new System.Drawing.Point(192, 87);
			this.tbUser.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.tbUser.Name = "tbUser";
			this.tbUser.Size = new System.Drawing.Size(147, 22);
			this.tbUser.TabIndex = 7;
			this.tbUser.TextChanged += new System.EventHandler(this.OnUserChange);
			// 
			// lblMgmntUser
			// 
			this.lblMgmntUser.AutoSize = true;
			this.lblMgmntUser.Location = new System.Drawing.Point(27, 91);
			this.lblMgmntUser.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblMgmntUser.Name = "lblMgmntUser";
			this.lblMgmntUser.Size = new System.Drawing.Size(124, 17);
			this.lblMgmntUser.TabIndex = 6;
			this.lblMgmntUser.Text = "Management User";
			// 
			// tbEncryptionKey
			// 
			this.tbEncryptionKey.Location = new System.Drawing.Point(192, 55);
			this.tbEncryptionKey.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.tbEncryptionKey.Name = "tbEncryptionKey";
			this.tbEncryptionKey.Size = new System.Drawing.Size(584, 22);
			this.tbEncryptionKey.TabIndex = 5;
			this.tbEncryptionKey.TextChanged += new System.EventHandler(this.OnUserChange);
			// 
			// lblEncryptionKey
			// 
			this.lblEncryptionKey.AutoSize = true;
			this.lblEncryptionKey.Location = new System.Drawing.Point(27, 59);
			this.lblEncryptionKey.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblEncryptionKey.Name = "lblEncryptionKey";
			this.lblEncryptionKey.Size = new System.Drawing.Size(107, 17);
			this.lblEncryptionKey.TabIndex = 4;
			this.lblEncryptionKey.Text = "Encryption Key:";
			// 
			// tbPort
			// 
			this.tbPort.Location = new System.Drawing.Point(192, 23);
			this.tbPort.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.tbPort.Name = "tbPort";
			this.tbPort.Size = new System.Drawing.Size(84, 22);
			this.tbPort.TabIndex = 3;
			this.tbPort.TextChanged += new System.EventHandler(this.OnUserChange);
			// 
			// lblPort
			// 
			this.lblPort.AutoSize = true;
			this.lblPort.Location = new System.Drawing.Point(27, 27);
			this.lblPort.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(99, 17);
			this.lblPort.TabIndex = 2;
			this.lblPort.Text = "Listening Port:";
			// 
			// tbListeningIpAddress
			// 
			this.tbListeningIpAddress.Location = new System.Drawing.Point(629, 16);
			this.tbListeningIpAddress.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.tbListeningIpAddress.Name = "tbListeningIpAddress";
			this.tbListeningIpAddress.Size = new System.Drawing.Size(147, 22);
			this.tbListeningIpAddress.TabIndex = 1;
			this.tbListeningIpAddress.Visible = false;
			this.tbListeningIpAddress.TextChanged += new System.EventHandler(this.OnUserChange);
			// 
			// lblListeningIPAddress
			// 
			this.lblListeningIPAddress.AutoSize = true;
			this.lblListeningIPAddress.Location = new System.Drawing.Point(464, 20);
			this.lblListeningIPAddress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblListeningIPAddress.Name = "lblListeningIPAddress";
			this.lblListeningIPAddress.Size = new System.Drawing.Size(118, 17);
			this.lblListeningIPAddress.TabIndex = 0;
			this.lblListeningIPAddress.Text = "Local IP Address:";
			this.lblListeningIPAddress.Visible = false;
			// 
			// gbAdditionalConfig
			// 
			this.gbAdditionalConfig.Controls.Add(this.cbIsolatedAlerts);
			this.gbAdditionalConfig.Controls.Add(this.cbInhibitedAlerts);
			this.gbAdditionalConfig.Controls.Add(this.nudExpanders);
			this.gbAdditionalConfig.Controls.Add(this.lblNumOfExpanders);
			this.gbAdditionalConfig.Controls.Add(this.nudKeypads);
			this.gbAdditionalConfig.Controls.Add(this.lblNumOfKeypads);
			this.gbAdditionalConfig.Location = new System.Drawing.Point(21, 252);
			this.gbAdditionalConfig.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbAdditionalConfig.Name = "gbAdditionalConfig";
			this.gbAdditionalConfig.Padding = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.gbAdditionalConfig.Size = new System.Drawing.Size(825, 123);
			this.gbAdditionalConfig.TabIndex = 6;
			this.gbAdditionalConfig.TabStop = false;
			this.gbAdditionalConfig.Text = "Additional configuration";
			// 
			// cbIsolatedAlerts
			// 
			this.cbIsolatedAlerts.AutoSize = true;
			this.cbIsolatedAlerts.Location = new System.Drawing.Point(524, 76);
			this.cbIsolatedAlerts.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbIsolatedAlerts.Name = "cbIsolatedAlerts";
			this.cbIsolatedAlerts.Size = new System.Drawing.Size(248, 21);
			this.cbIsolatedAlerts.TabIndex = 7;
			this.cbIsolatedAlerts.Text = "Generate events on isolated alerts";
			this.cbIsolatedAlerts.UseVisualStyleBackColor = true;
			this.cbIsolatedAlerts.CheckedChanged += new System.EventHandler(this.OnUserChange);
			// 
			// cbInhibitedAlerts
			// 
			this.cbInhibitedAlerts.AutoSize = true;
			this.cbInhibitedAlerts.Location = new System.Drawing.Point(524, 34);
			this.cbInhibitedAlerts.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.cbInhibitedAlerts.Name = "cbInhibitedAlerts";
			this.cbInhibitedAlerts.Size = new System.Drawing.Size(252, 21);
			this.cbInhibitedAlerts.TabIndex = 6;
			this.cbInhibitedAlerts.Text = "Generate events on inhibited alerts";
			this.cbInhibitedAlerts.UseVisualStyleBackColor = true;
			this.cbInhibitedAlerts.CheckedChanged += new System.EventHandler(this.OnUserChange);
			// 
			// nudExpanders
			// 
			this.nudExpanders.Location = new System.Drawing.Point(192, 75);
			this.nudExpanders.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.nudExpanders.Maximum = new decimal(new int[] {
            128,
            0,
            0,
            0});
			this.nudExpanders.Name = "nudExpanders";
			this.nudExpanders.Size = new System.Drawing.Size(68, 22);
			this.nudExpanders.TabIndex = 3;
			this.nudExpanders.ValueChanged += new System.EventHandler(this.OnUserChange);
			// 
			// lblNumOfExpanders
			// 
			this.lblNumOfExpanders.AutoSize = true;
			this.lblNumOfExpanders.Location = new System.Drawing.Point(27, 78);
			this.lblNumOfExpanders.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblNumOfExpanders.Name = "lblNumOfExpanders";
			this.lblNumOfExpanders.Size = new System.Drawing.Size(149, 17);
			this.lblNumOfExpanders.TabIndex = 2;
			this.lblNumOfExpanders.Text = "Number of Expanders:";
			// 
			// nudKeypads
			// 
			this.nudKeypads.Location = new System.Drawing.Point(192, 33);
			this.nudKeypads.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.nudKeypads.Maximum = new decimal(new int[] {
            128,
            0,
            0,
            0});
			this.nudKeypads.Name = "nudKeypads";
			this.nudKeypads.Size = new System.Drawing.Size(68, 22);
			this.nudKeypads.TabIndex = 1;
			this.nudKeypads.ValueChanged += new System.EventHandler(this.OnUserChange);
			// 
			// lblNumOfKeypads
			// 
			this.lblNumOfKeypads.AutoSize = true;
			this.lblNumOfKeypads.Location = new System.Drawing.Point(27, 36);
			this.lblNumOfKeypads.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblNumOfKeypads.Name = "lblNumOfKeypads";
			this.lblNumOfKeypads.Size = new System.Drawing.Size(137, 17);
			this.lblNumOfKeypads.TabIndex = 0;
			this.lblNumOfKeypads.Text = "Number of Keypads:";
			// 
			// tbItemFQID
			// 
			this.tbItemFQID.BackColor = System.Drawing.SystemColors.Info;
			this.tbItemFQID.Location = new System.Drawing.Point(629, 119);
			this.tbItemFQID.Name = "tbItemFQID";
			this.tbItemFQID.ReadOnly = true;
			this.tbItemFQID.Size = new System.Drawing.Size(100, 22);
			this.tbItemFQID.TabIndex = 10;
			this.tbItemFQID.TabStop = false;
			this.tbItemFQID.Visible = false;
			// 
			// SPCMonitorUserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.WhiteSmoke;
			this.Controls.Add(this.gbAdditionalConfig);
			this.Controls.Add(this.gbConfiguration);
			this.Controls.Add(this.chkEnable);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.lblName);
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "SPCMonitorUserControl";
			this.Size = new System.Drawing.Size(869, 393);
			this.gbConfiguration.ResumeLayout(false);
			this.gbConfiguration.PerformLayout();
			this.gbAdditionalConfig.ResumeLayout(false);
			this.gbAdditionalConfig.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudExpanders)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nudKeypads)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.CheckBox chkEnable;
		private System.Windows.Forms.GroupBox gbConfiguration;
		private System.Windows.Forms.Label lblListeningIPAddress;
		private System.Windows.Forms.TextBox tbPort;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.TextBox tbListeningIpAddress;
		private System.Windows.Forms.TextBox tbEncryptionKey;
		private System.Windows.Forms.Label lblEncryptionKey;
		private System.Windows.Forms.TextBox tbPassword;
		private System.Windows.Forms.Label lblMgmntPassword;
		private System.Windows.Forms.TextBox tbUser;
		private System.Windows.Forms.Label lblMgmntUser;
		private System.Windows.Forms.GroupBox gbAdditionalConfig;
		private System.Windows.Forms.CheckBox cbIsolatedAlerts;
		private System.Windows.Forms.CheckBox cbInhibitedAlerts;
		private System.Windows.Forms.NumericUpDown nudExpanders;
		private System.Windows.Forms.Label lblNumOfExpanders;
		private System.Windows.Forms.NumericUpDown nudKeypads;
		private System.Windows.Forms.Label lblNumOfKeypads;
		private System.Windows.Forms.TextBox tbItemFQID;
	}
}
