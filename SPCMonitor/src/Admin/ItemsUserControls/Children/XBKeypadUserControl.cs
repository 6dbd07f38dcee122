/*
 * Edits one X-Bus keypad item. FillContent copies the item's name, enabled flag and address into
 * the controls, and UpdateItem writes them back. Each edit of the three input controls raises
 * ConfigurationChangedByUser through OnUserChange. Setting the controls from code can raise it
 * too.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TORDABEX.SPC.Common.Config.Settings;
using VideoOS.Platform;
using SPCMonitor.Properties;

namespace SPCMonitor.Admin.ItemsUserControls.Children
{
    public partial class XBKeypadUserControl : UserControl
    {

        public EventHandler ConfigurationChangedByUser { get; internal set; }

        internal string DisplayName
        {
            get { return this.tbKeypad.Text; }
            set { this.tbKeypad.Text = value; }
        }

        internal bool IsEnabled
        {
            get { return this.cbEnabled.Checked; }
            set { this.cbEnabled.Checked = value; }
        }

        internal int Address
        {
            get { return (int)this.nudKeypadXBAddress.Value; }
            // Assigning a value outside the field's 1 to 128 range throws
            // ArgumentOutOfRangeException.
            set { this.nudKeypadXBAddress.Value = value; }
        }

        public XBKeypadUserControl()
        {
            InitializeComponent();
            //Translate
            this.lblKeypad.Text = Resources.LBL_KEYPAD;
            this.lblXBAddress.Text = Resources.LBL_XBUS_ADDRESS;
            this.cbEnabled.Text = Resources.LBL_ENABLED;
        }

        internal void OnUserChange(object sender, EventArgs e)
        {
            if (ConfigurationChangedByUser != null)
                ConfigurationChangedByUser(this, new EventArgs());
        }

        internal void ClearContent()
        {
            this.DisplayName = "";
            // Reset to 1, the field's minimum, because 0 would be out of range.
            this.Address = 1;
            this.IsEnabled = false;
        }

        internal void FillContent(Item item)
        {
            this.DisplayName = item.Name;
            this.IsEnabled = item.Enabled;
            // int.Parse throws on text that is not an integer, and the name and enabled flag are
            // already filled by then.
            this.Address = int.Parse(item.GetProperty(SPCSettingsKey.XBusAddress));
        }

        internal void UpdateItem(Item currentItem)
        {
            currentItem.Name = DisplayName;
            currentItem.Enabled = IsEnabled;
            currentItem.SetProperty(SPCSettingsKey.XBusAddress, Address.ToString());
            // The flag is added only when it is missing, so an item already marked as built in
            // keeps its value.
            if (!currentItem.Properties.ContainsKey(SPCSettingsKey.BuildInItem.ToString()))
                currentItem.SetProperty(SPCSettingsKey.BuildInItem, "false"); //Required so SPC can differenciate Build-in items from user items
        }

    }
}
