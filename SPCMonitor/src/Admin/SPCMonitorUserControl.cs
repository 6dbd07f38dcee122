using System;
using System.ComponentModel;
using System.Linq;
using TORDABEX.SPC;
using TORDABEX.SPC.Common;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;
using SPCMonitor.Admin.ItemManagement;
using SPCMonitor.Admin.ItemsUserControls;
using SPCMonitor.Properties;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace SPCMonitor.Admin
{
	/// <summary>
	/// User control to display item properties.
	/// </summary>
	public partial class SPCMonitorUserControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Store reference to for with item saving progrss
		/// </summary>
		private SaveProgressForm form;

		/// <summary>
		/// The event raised when the configuration is changed by the user
		/// </summary>
		internal event EventHandler ConfigurationChangedByUser;
				
		/// <summary>
		/// Gets the com port name
		/// </summary>
		public string ListeningPort { get { return tbPort.Text; } }

		/// <summary>
		///		Gets the number of keypads
		/// </summary>
		public int NumberOfKeypads { get { return (int)nudKeypads.Value; } }

		/// <summary>
		///		Gets the number of expanders
		/// </summary>
		public int NumberOfExpanders { get { return (int)nudExpanders.Value; } }

        /// <summary>
		///	Class constructor
		/// </summary>
		public SPCMonitorUserControl()
		{
			this.InitializeComponent();

			// This must run after InitializeComponent, because the controls are created there. It
			// replaces the designer's placeholder texts with resource strings.
			InitializeLabels();
		}

		/// <summary>
		///		Initializes all labels
		/// </summary>
        private void InitializeLabels()
        {
            lblName.Text = Resources.LBL_NAME;
            chkEnable.Text = Resources.LBL_ENABLED;
            lblListeningIPAddress.Text = Resources.LBL_LISTENING_IP;
            lblPort.Text = Resources.LBL_LISTENING_PORT;
            lblEncryptionKey.Text = Resources.LBL_ENCRYPTION_KEY;
            lblMgmntUser.Text = Resources.LBL_MGMNT_USER;
            lblMgmntPassword.Text = Resources.LBL_MGMNT_PASSWORD;
            gbConfiguration.Text = Resources.LBL_PANEL_CONFIGURATION;
            lblNumOfExpanders.Text = Resources.LBL_NUM_OF_EXPANDERS;
            lblNumOfKeypads.Text = Resources.LBL_NUM_OF_KEYPADS;
            cbInhibitedAlerts.Text = Resources.LBL_INHIBITED_ALERTS;
            cbIsolatedAlerts.Text = Resources.LBL_ISOLATED_ALERTS;
            gbAdditionalConfig.Text = Resources.LBL_ADDITIONAL_CONFIG;
        }

		/// <summary>
		/// Gets the item name
		/// </summary>
		internal string DisplayName
		{
			get { return textBoxName.Text; }
			set { textBoxName.Text = value; }
		}

		/// <summary>
		/// Event fires on every user change
		/// </summary>
		internal void OnUserChange(object sender, EventArgs e)
		{
			// Every input control is wired to this handler. Programmatic changes in FillContent
			// and ClearContent also raise ConfigurationChangedByUser.
			if (this.ConfigurationChangedByUser != null)
				this.ConfigurationChangedByUser(this, new EventArgs());
		}

        /// <summary>
        /// Fills he controls with the content of selected item
        /// </summary>
        /// <param name="item"></param>
        internal void FillContent(Item item)
		{
			// Base properties
			this.textBoxName.Text = item.Name;
			// Specific properties
			this.tbListeningIpAddress.Text = item.GetProperty(SPCSettingsKey.LocalIP);
			this.tbPort.Text = item.GetProperty(SPCSettingsKey.LocalPort);
			this.tbUser.Text = item.GetProperty(SPCSettingsKey.ManagementUser);
			this.tbPassword.Text = item.GetProperty(SPCSettingsKey.ManagementPassword);
			this.tbEncryptionKey.Text = item.GetProperty(SPCSettingsKey.EncryptionKey);
			this.chkEnable.Checked = item.Enabled;
			// This hidden, read-only box holds the item's ObjectId. ConfigurationIsValid uses it
			// to leave the item itself out of the duplicate-port check.
			this.tbItemFQID.Text = item.FQID.ObjectId.ToString();

            // A missing or unparsable count shows as 0. A parsed count must lie within the
            // spinner's 0..128 range, or NumericUpDown throws when it is assigned.
            if (int.TryParse(item.GetProperty(SPCSettingsKey.NumberOfExpanders), out var nE))
                nudExpanders.Value = nE;
            else
                nudExpanders.Value = 0;
            if (int.TryParse(item.GetProperty(SPCSettingsKey.NumberOfKeypads), out var nK))
                nudKeypads.Value = nK;
            else
                nudKeypads.Value = 0;

            if (item.Properties.ContainsKey(SPCSettingsKey.EventsOnInhibitedAlerts.ToString()))
            {
                // UpdateItem stores bool.ToString(), which gives "True" or "False", so the value
                // is lower-cased before comparing. A stored key that is missing leaves the box
                // checked, so event generation is on by default.
                cbInhibitedAlerts.Checked = item.GetProperty(SPCSettingsKey.EventsOnInhibitedAlerts).ToLower() == "true";
            }
            else
            {
                cbInhibitedAlerts.Checked = true;
            }

            if (item.Properties.ContainsKey(SPCSettingsKey.EventsOnIsolatedAlerts.ToString()))
            {
                cbIsolatedAlerts.Checked = item.GetProperty(SPCSettingsKey.EventsOnIsolatedAlerts).ToLower() == "true";
            }
            else
            {
                cbIsolatedAlerts.Checked = true;
            }
        }

        /// <summary>
        /// Update the item with data from user controls
        /// </summary>
        /// <param name="item"></param>
        internal void UpdateItem(Item item)
		{
			//Base properties
			item.Name = this.DisplayName;
			//Specific properties
			item.SetProperty(SPCSettingsKey.LocalIP, this.tbListeningIpAddress.Text);
			item.SetProperty(SPCSettingsKey.LocalPort, this.tbPort.Text);
			item.SetProperty(SPCSettingsKey.ManagementUser, this.tbUser.Text);
			item.SetProperty(SPCSettingsKey.ManagementPassword, this.tbPassword.Text);
			item.SetProperty(SPCSettingsKey.EncryptionKey, this.tbEncryptionKey.Text);
			item.SetProperty(SPCSettingsKey.PanelId, this.tbPort.Text);
			item.Enabled = this.chkEnable.Checked;
            item.SetProperty(SPCSettingsKey.NumberOfExpanders, nudExpanders.Value.ToString());
            item.SetProperty(SPCSettingsKey.NumberOfKeypads, nudKeypads.Value.ToString());
			item.SetProperty(SPCSettingsKey.EventsOnInhibitedAlerts, cbInhibitedAlerts.Checked.ToString());
			item.SetProperty(SPCSettingsKey.EventsOnIsolatedAlerts, cbIsolatedAlerts.Checked.ToString());
		}

		/// <summary>
		///		Clears item information in the user controls
		/// </summary>
		internal void ClearContent()
		{
			//Base properties
			this.textBoxName.Text = "";
			//Specific properties
			this.tbListeningIpAddress.Text = "";
			this.tbPort.Text = "";
			this.tbUser.Text = "";
			this.tbPassword.Text = "";
			this.tbEncryptionKey.Text = "";
			this.chkEnable.Checked = false;
			this.tbItemFQID.Text = "";
            nudExpanders.Value = 0;
            nudKeypads.Value = 0;
			// Unlike FillContent, which checks both alert boxes when their keys are absent, a
			// cleared page leaves them unchecked.
			cbIsolatedAlerts.Checked = false;
			cbInhibitedAlerts.Checked = false;
		}

		/// <summary>
		/// Checks if the user control contents a valid config item.
		/// if it is no valid then a message is generated with the cause of the issue
		/// </summary>
		/// <param name="message">Message to be written if any error is found</param>
		/// <returns></returns>
		internal bool ConfigurationIsValid(out string message)
		{
			// Each check runs only while valid is still true. Only the first failure sets the
			// message and the focus, so the order of the checks is the order in which errors are
			// reported.
			bool valid = true;
			message = string.Empty;

			//Check name is not empty
			if (valid)
			{
				if (string.IsNullOrEmpty(textBoxName.Text) || string.IsNullOrWhiteSpace(textBoxName.Text))
				{
					message = Translator.Translate(Resources.MSG_PANEL_ERROR_ISEMPTY_PANEL_NAME);
					textBoxName.Focus();
					valid = false;
				}
			}

			//Check Listening ip address
			if (valid && tbListeningIpAddress.Visible)
			{
				// The designer hides the IP box, so this check is skipped and the duplicate check
				// compares the hidden box's text.
				if (string.IsNullOrEmpty(tbListeningIpAddress.Text) || string.IsNullOrWhiteSpace(tbListeningIpAddress.Text))
				{
					message = Translator.Translate(Resources.MSG_PANEL_ERROR_ISEMPTY_IPADDRESS);
					tbListeningIpAddress.Focus();
					valid = false;
				}
			}

			//Check Listening port
			if (valid)
			{
				if (string.IsNullOrEmpty(tbPort.Text) || string.IsNullOrWhiteSpace(tbPort.Text))
				{
					message = Translator.Translate(Resources.MSG_PANEL_ERROR_ISEMPTY_PORT);
					tbPort.Focus();
					valid = false;
				}
			}

			//Check it is a valid port number
			ushort portNumber;
			// This runs after the empty check, so an empty box reports "empty" rather than "not
			// valid". It accepts 0..65535.
			if (valid && !ushort.TryParse(tbPort.Text, out portNumber))
			{
				message = Translator.Translate(Resources.MSG_PANEL_ERROR_PORT_NOTVALID);
				tbPort.Focus();
				valid = false;
			}

			//Check encryption key is not empty
			if (valid)
			{
				if (string.IsNullOrEmpty(tbEncryptionKey.Text) || string.IsNullOrWhiteSpace(tbEncryptionKey.Text))
				{
					message = Translator.Translate(Resources.MSG_PANEL_ERROR_ISEMPTY_ENCRYPTIONKEY);
					tbEncryptionKey.Focus();
					valid = false;
				}
			}

			//Check management username is not empty
			if (valid)
			{
				if (string.IsNullOrEmpty(tbUser.Text) || string.IsNullOrWhiteSpace(tbUser.Text))
				{
					message = Translator.Translate(Resources.MSG_PANEL_ERROR_ISEMPTY_USERNAME);
					tbUser.Focus();
					valid = false;
				}
			}

			//Check password is not empty
			if (valid)
			{
				if (string.IsNullOrEmpty(tbPassword.Text) || string.IsNullOrWhiteSpace(tbPassword.Text))
				{
					message = Translator.Translate(Resources.MSG_PANEL_ERROR_ISEMPTY_PASSWORD);
					tbPassword.Focus();
					valid = false;
				}
			}

            //Check that port is not used by any other configuration
            if (valid && !string.IsNullOrEmpty(tbItemFQID.Text) && !string.IsNullOrEmpty(tbPort.Text))
            {
                //select SPC panels items
                var panelsSPC = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, null, SPCCommonDefinitions.SPCPanelKind)
                                                                        .Where(it => it.FQID.ObjectId.ToString() != tbItemFQID.Text)
                                                                        .ToList();
                //Check if port and ipaddress are duplicated
                var theSamePortExists = panelsSPC.Where(q =>    q.Properties.ContainsKey(SPCSettingsKey.LocalIP.ToString()) &&
                    q.Properties.ContainsKey(SPCSettingsKey.LocalPort.ToString()) &&
                    q.Properties[SPCSettingsKey.LocalIP.ToString()].Equals(tbListeningIpAddress.Text) &&
                    q.Properties[SPCSettingsKey.LocalPort.ToString()].Equals(tbPort.Text)).Count() > 0;

                // The check runs only when tbItemFQID is filled, that is, after FillContent.
                // Another panel conflicts only when both its stored IP and port equal the entered
                // text exactly.
                if (theSamePortExists)
                {
                    message = Translator.Translate(Resources.MSG_PANEL_ERROR_PORT_EXISTS);
                    tbPort.Focus();
                    valid = false;
                }
            }

            //Check encryption key length
            if (valid)
			{
				// The key must be exactly 64 characters, each a hex digit (0-9, a-f, A-F). For
				// example, 64 characters that include one 'g' fail on the 'g', and the message
				// names that character.
				if(tbEncryptionKey.Text.Length != 64)
				{
					message = Translator.Translate(Resources.MSG_PANEL_ERROR_ENCRYPTIONKEY_LENGTH);
					tbEncryptionKey.Focus();
					valid = false;
				}
				else
				{
					foreach (char c in tbEncryptionKey.Text.ToCharArray())
					{
						byte b;
						if(!byte.TryParse(c.ToString(), System.Globalization.NumberStyles.HexNumber, null, out b))
						{
							message = string.Format("{0} '{1}'", Translator.Translate(Resources.MSG_PANEL_ERROR_ENCRYPTIONKEY_NEXT_CHAR), c);
							valid = false;
							tbEncryptionKey.Focus();
							break;
						}
					}
				}
			}

			if(valid && nudKeypads.Value < 0)
			{
				message = Translator.Translate(Resources.MSG_PANEL_ERROR_NUM_KEYPADS);
				nudKeypads.Focus();
				valid = false;
			}

			if (valid && nudExpanders.Value < 0)
			{
				message = Translator.Translate(Resources.MSG_PANEL_ERROR_NUM_EXPANDERS);
				nudExpanders.Focus();
				valid = false;
			}

			// When no check has set a message, the caller receives "OK".
			if( string.IsNullOrEmpty(message) )
			{
				message = "OK";
				valid = true;
			}

			return valid;
		}

		/// <summary>
		/// Opens Save Prgress form
		/// </summary>
		/// <param name="saver">The saver class being used for saving data</param>
		internal void ShowSaveProgressStart(SPCMonitorItemSaver saver)
		{
			// ShowDialog blocks until the saver's form is closed. The reference is kept so that
			// ShowSaveProgress and ShowSaveProgressEnd can reach the open form; the previous
			// save's form is disposed here.
			form?.Dispose();
			form = new SaveProgressForm(saver);
			form.ShowDialog();
		}

		/// <summary>
		/// Add the report of save progress
		/// </summary>
		/// <param name="args"></param>
		internal void ShowSaveProgress(ProgressChangedEventArgs args)
		{
			// Progress reports must carry an SPCMonitorItemSaverState as UserState; a different
			// type throws on this cast.
			var userState = (SPCMonitorItemSaverState)args.UserState;

			if (form != null)
				form.UpdateProgress(userState);
		}

		/// <summary>
		/// Dispay final save process result.
		/// </summary>
		/// <param name="args"></param>
		internal void ShowSaveProgressEnd(RunWorkerCompletedEventArgs args)
		{
			string message;

			string separator = Environment.NewLine + "-------------------------------------" + Environment.NewLine;
			bool allOk = false;
			// An error takes precedence over cancellation, and only a run with neither is reported
			// as saved.
			if (args.Error != null)
			{
				message = separator + args.Error.Message + Environment.NewLine + args.Error.StackTrace + separator;
				allOk = false;
			}
			else if (args.Cancelled)
			{
				message = separator + "Canceled" + separator;
				allOk = false;
			}
			else
			{
				message = separator + "Configuration process finished correctly" + separator;
				allOk = true;
			}


			// The progress dialog is closed before the result box is shown, so the two never show
			// at once.
			if (form != null)
				form.Close(true);

			if (allOk)
				System.Windows.Forms.MessageBox.Show(message, "Saved", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
			else
				System.Windows.Forms.MessageBox.Show(message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
		}
	}
}
