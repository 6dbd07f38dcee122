namespace SPCMonitor.Admin.ItemsUserControls.Children
{
    partial class XBExpanderUserControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.lblExpander = new System.Windows.Forms.Label();
            this.lblXBAddress = new System.Windows.Forms.Label();
            this.nudExpanderXBAddress = new System.Windows.Forms.NumericUpDown();
            this.tbExpander = new System.Windows.Forms.TextBox();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.gbZones = new System.Windows.Forms.GroupBox();
            this.txtSelectedZones = new System.Windows.Forms.TextBox();
            this.btnRemoveAllZones = new System.Windows.Forms.Button();
            this.btnAddAllZones = new System.Windows.Forms.Button();
            this.SelectedZones = new System.Windows.Forms.ListBox();
            this.PanelZones = new System.Windows.Forms.ListBox();
            this.btnRemoveZone = new System.Windows.Forms.Button();
            this.btnAddZone = new System.Windows.Forms.Button();
            this.gbOutputs = new System.Windows.Forms.GroupBox();
            this.txtSelectedOutputs = new System.Windows.Forms.TextBox();
            this.btnRemoveAllOutputs = new System.Windows.Forms.Button();
            this.btnAddAllOutputs = new System.Windows.Forms.Button();
            this.SelectedOutputs = new System.Windows.Forms.ListBox();
            this.PanelOutputs = new System.Windows.Forms.ListBox();
            this.btnRemoveOutput = new System.Windows.Forms.Button();
            this.btnAddOutput = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudExpanderXBAddress)).BeginInit();
            this.gbZones.SuspendLayout();
            this.gbOutputs.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblExpander
            // 
            this.lblExpander.AutoSize = true;
            this.lblExpander.Location = new System.Drawing.Point(41, 25);
            this.lblExpander.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblExpander.Name = "lblExpander";
            this.lblExpander.Size = new System.Drawing.Size(72, 17);
            this.lblExpander.TabIndex = 0;
            this.lblExpander.Text = "Expander:";
            // 
            // lblXBAddress
            // 
            this.lblXBAddress.AutoSize = true;
            this.lblXBAddress.Location = new System.Drawing.Point(41, 55);
            this.lblXBAddress.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblXBAddress.Name = "lblXBAddress";
            this.lblXBAddress.Size = new System.Drawing.Size(106, 17);
            this.lblXBAddress.TabIndex = 1;
            this.lblXBAddress.Text = "X-Bus Address:";
            // 
            // nudExpanderXBAddress
            // 
            this.nudExpanderXBAddress.Location = new System.Drawing.Point(191, 53);
            this.nudExpanderXBAddress.Margin = new System.Windows.Forms.Padding(4);
            this.nudExpanderXBAddress.Maximum = new decimal(new int[] { 128, 0, 0, 0 });
            this.nudExpanderXBAddress.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudExpanderXBAddress.Name = "nudExpanderXBAddress";
            this.nudExpanderXBAddress.Size = new System.Drawing.Size(87, 22);
            this.nudExpanderXBAddress.TabIndex = 3;
            this.nudExpanderXBAddress.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudExpanderXBAddress.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.nudExpanderXBAddress.ValueChanged += new System.EventHandler(this.OnUserChange);
            // 
            // tbExpander
            // 
            this.tbExpander.Location = new System.Drawing.Point(191, 21);
            this.tbExpander.Margin = new System.Windows.Forms.Padding(4);
            this.tbExpander.Name = "tbExpander";
            this.tbExpander.Size = new System.Drawing.Size(160, 22);
            this.tbExpander.TabIndex = 4;
            this.tbExpander.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // cbEnabled
            // 
            this.cbEnabled.AutoSize = true;
            this.cbEnabled.Location = new System.Drawing.Point(191, 85);
            this.cbEnabled.Margin = new System.Windows.Forms.Padding(4);
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.Size = new System.Drawing.Size(82, 21);
            this.cbEnabled.TabIndex = 5;
            this.cbEnabled.Text = "Enabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.OnUserChange);
            // 
            // gbZones
            // 
            this.gbZones.Controls.Add(this.txtSelectedZones);
            this.gbZones.Controls.Add(this.btnRemoveAllZones);
            this.gbZones.Controls.Add(this.btnAddAllZones);
            this.gbZones.Controls.Add(this.SelectedZones);
            this.gbZones.Controls.Add(this.PanelZones);
            this.gbZones.Controls.Add(this.btnRemoveZone);
            this.gbZones.Controls.Add(this.btnAddZone);
            this.gbZones.Location = new System.Drawing.Point(26, 119);
            this.gbZones.Name = "gbZones";
            this.gbZones.Size = new System.Drawing.Size(479, 212);
            this.gbZones.TabIndex = 6;
            this.gbZones.TabStop = false;
            this.gbZones.Text = "Zones";
            // 
            // txtSelectedZones
            // 
            this.txtSelectedZones.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtSelectedZones.Location = new System.Drawing.Point(18, 184);
            this.txtSelectedZones.Name = "txtSelectedZones";
            this.txtSelectedZones.Size = new System.Drawing.Size(447, 22);
            this.txtSelectedZones.TabIndex = 6;
            this.txtSelectedZones.TabStop = false;
            this.txtSelectedZones.Visible = false;
            this.txtSelectedZones.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // btnRemoveAllZones
            // 
            this.btnRemoveAllZones.Location = new System.Drawing.Point(219, 161);
            this.btnRemoveAllZones.Name = "btnRemoveAllZones";
            this.btnRemoveAllZones.Size = new System.Drawing.Size(45, 23);
            this.btnRemoveAllZones.TabIndex = 5;
            this.btnRemoveAllZones.Text = "<<";
            this.btnRemoveAllZones.UseVisualStyleBackColor = true;
            this.btnRemoveAllZones.Click += new System.EventHandler(this.btnRemoveAllZones_Click);
            // 
            // btnAddAllZones
            // 
            this.btnAddAllZones.Location = new System.Drawing.Point(219, 41);
            this.btnAddAllZones.Name = "btnAddAllZones";
            this.btnAddAllZones.Size = new System.Drawing.Size(45, 23);
            this.btnAddAllZones.TabIndex = 4;
            this.btnAddAllZones.Text = ">>";
            this.btnAddAllZones.UseVisualStyleBackColor = true;
            this.btnAddAllZones.Click += new System.EventHandler(this.btnAddAllZones_Click);
            // 
            // SelectedZones
            // 
            this.SelectedZones.FormattingEnabled = true;
            this.SelectedZones.ItemHeight = 16;
            this.SelectedZones.Location = new System.Drawing.Point(289, 30);
            this.SelectedZones.Name = "SelectedZones";
            this.SelectedZones.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.SelectedZones.Size = new System.Drawing.Size(176, 164);
            this.SelectedZones.Sorted = true;
            this.SelectedZones.TabIndex = 3;
            // 
            // PanelZones
            // 
            this.PanelZones.FormattingEnabled = true;
            this.PanelZones.ItemHeight = 16;
            this.PanelZones.Location = new System.Drawing.Point(18, 30);
            this.PanelZones.Name = "PanelZones";
            this.PanelZones.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.PanelZones.Size = new System.Drawing.Size(176, 164);
            this.PanelZones.Sorted = true;
            this.PanelZones.TabIndex = 2;
            // 
            // btnRemoveZone
            // 
            this.btnRemoveZone.Location = new System.Drawing.Point(219, 121);
            this.btnRemoveZone.Name = "btnRemoveZone";
            this.btnRemoveZone.Size = new System.Drawing.Size(45, 23);
            this.btnRemoveZone.TabIndex = 1;
            this.btnRemoveZone.Text = "<";
            this.btnRemoveZone.UseVisualStyleBackColor = true;
            this.btnRemoveZone.Click += new System.EventHandler(this.btnRemoveZone_Click);
            // 
            // btnAddZone
            // 
            this.btnAddZone.Location = new System.Drawing.Point(219, 81);
            this.btnAddZone.Name = "btnAddZone";
            this.btnAddZone.Size = new System.Drawing.Size(45, 23);
            this.btnAddZone.TabIndex = 0;
            this.btnAddZone.Text = ">";
            this.btnAddZone.UseVisualStyleBackColor = true;
            this.btnAddZone.Click += new System.EventHandler(this.btnAddZone_Click);
            // 
            // gbOutputs
            // 
            this.gbOutputs.Controls.Add(this.txtSelectedOutputs);
            this.gbOutputs.Controls.Add(this.btnRemoveAllOutputs);
            this.gbOutputs.Controls.Add(this.btnAddAllOutputs);
            this.gbOutputs.Controls.Add(this.SelectedOutputs);
            this.gbOutputs.Controls.Add(this.PanelOutputs);
            this.gbOutputs.Controls.Add(this.btnRemoveOutput);
            this.gbOutputs.Controls.Add(this.btnAddOutput);
            this.gbOutputs.Location = new System.Drawing.Point(26, 345);
            this.gbOutputs.Name = "gbOutputs";
            this.gbOutputs.Size = new System.Drawing.Size(479, 212);
            this.gbOutputs.TabIndex = 7;
            this.gbOutputs.TabStop = false;
            this.gbOutputs.Text = "Outputs";
            // 
            // txtSelectedOutputs
            // 
            this.txtSelectedOutputs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.txtSelectedOutputs.Location = new System.Drawing.Point(7, 189);
            this.txtSelectedOutputs.Name = "txtSelectedOutputs";
            this.txtSelectedOutputs.Size = new System.Drawing.Size(458, 22);
            this.txtSelectedOutputs.TabIndex = 6;
            this.txtSelectedOutputs.TabStop = false;
            this.txtSelectedOutputs.Visible = false;
            this.txtSelectedOutputs.TextChanged += new System.EventHandler(this.OnUserChange);
            // 
            // btnRemoveAllOutputs
            // 
            this.btnRemoveAllOutputs.Location = new System.Drawing.Point(217, 156);
            this.btnRemoveAllOutputs.Name = "btnRemoveAllOutputs";
            this.btnRemoveAllOutputs.Size = new System.Drawing.Size(45, 23);
            this.btnRemoveAllOutputs.TabIndex = 5;
            this.btnRemoveAllOutputs.Text = "<<";
            this.btnRemoveAllOutputs.UseVisualStyleBackColor = true;
            this.btnRemoveAllOutputs.Click += new System.EventHandler(this.btnRemoveAllOutputs_Click);
            // 
            // btnAddAllOutputs
            // 
            this.btnAddAllOutputs.Location = new System.Drawing.Point(217, 48);
            this.btnAddAllOutputs.Name = "btnAddAllOutputs";
            this.btnAddAllOutputs.Size = new System.Drawing.Size(45, 23);
            this.btnAddAllOutputs.TabIndex = 4;
            this.btnAddAllOutputs.Text = ">>";
            this.btnAddAllOutputs.UseVisualStyleBackColor = true;
            this.btnAddAllOutputs.Click += new System.EventHandler(this.btnAddAllOutputs_Click);
            // 
            // SelectedOutputs
            // 
            this.SelectedOutputs.FormattingEnabled = true;
            this.SelectedOutputs.ItemHeight = 16;
            this.SelectedOutputs.Location = new System.Drawing.Point(288, 30);
            this.SelectedOutputs.Name = "SelectedOutputs";
            this.SelectedOutputs.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.SelectedOutputs.Size = new System.Drawing.Size(176, 164);
            this.SelectedOutputs.Sorted = true;
            this.SelectedOutputs.TabIndex = 3;
            // 
            // PanelOutputs
            // 
            this.PanelOutputs.FormattingEnabled = true;
            this.PanelOutputs.ItemHeight = 16;
            this.PanelOutputs.Location = new System.Drawing.Point(15, 30);
            this.PanelOutputs.Name = "PanelOutputs";
            this.PanelOutputs.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.PanelOutputs.Size = new System.Drawing.Size(176, 164);
            this.PanelOutputs.Sorted = true;
            this.PanelOutputs.TabIndex = 2;
            // 
            // btnRemoveOutput
            // 
            this.btnRemoveOutput.Location = new System.Drawing.Point(217, 120);
            this.btnRemoveOutput.Name = "btnRemoveOutput";
            this.btnRemoveOutput.Size = new System.Drawing.Size(45, 23);
            this.btnRemoveOutput.TabIndex = 1;
            this.btnRemoveOutput.Text = "<";
            this.btnRemoveOutput.UseVisualStyleBackColor = true;
            this.btnRemoveOutput.Click += new System.EventHandler(this.btnRemoveOutput_Click);
            // 
            // btnAddOutput
            // 
            this.btnAddOutput.Location = new System.Drawing.Point(217, 84);
            this.btnAddOutput.Name = "btnAddOutput";
            this.btnAddOutput.Size = new System.Drawing.Size(45, 23);
            this.btnAddOutput.TabIndex = 0;
            this.btnAddOutput.Text = ">";
            this.btnAddOutput.UseVisualStyleBackColor = true;
            this.btnAddOutput.Click += new System.EventHandler(this.btnAddOutput_Click);
            // 
            // XBExpanderUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbOutputs);
            this.Controls.Add(this.gbZones);
            this.Controls.Add(this.cbEnabled);
            this.Controls.Add(this.tbExpander);
            this.Controls.Add(this.nudExpanderXBAddress);
            this.Controls.Add(this.lblXBAddress);
            this.Controls.Add(this.lblExpander);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "XBExpanderUserControl";
            this.Size = new System.Drawing.Size(533, 576);
            ((System.ComponentModel.ISupportInitialize)(this.nudExpanderXBAddress)).EndInit();
            this.gbZones.ResumeLayout(false);
            this.gbZones.PerformLayout();
            this.gbOutputs.ResumeLayout(false);
            this.gbOutputs.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblExpander;
        private System.Windows.Forms.Label lblXBAddress;
        private System.Windows.Forms.NumericUpDown nudExpanderXBAddress;
        private System.Windows.Forms.TextBox tbExpander;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.GroupBox gbZones;
        private System.Windows.Forms.ListBox SelectedZones;
        private System.Windows.Forms.ListBox PanelZones;
        private System.Windows.Forms.Button btnRemoveZone;
        private System.Windows.Forms.Button btnAddZone;
        private System.Windows.Forms.GroupBox gbOutputs;
        private System.Windows.Forms.ListBox SelectedOutputs;
        private System.Windows.Forms.ListBox PanelOutputs;
        private System.Windows.Forms.Button btnRemoveOutput;
        private System.Windows.Forms.Button btnAddOutput;
        private System.Windows.Forms.Button btnRemoveAllZones;
        private System.Windows.Forms.Button btnAddAllZones;
        private System.Windows.Forms.Button btnRemoveAllOutputs;
        private System.Windows.Forms.Button btnAddAllOutputs;
        private System.Windows.Forms.TextBox txtSelectedZones;
        private System.Windows.Forms.TextBox txtSelectedOutputs;
    }
}
