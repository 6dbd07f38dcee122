/*
 * Edits one zone item. FillContent shows the item's name, enabled flag and id, fills the zone-type
 * drop-down with every DetectorTypes value and selects the stored type. UpdateItem writes these
 * values back. The name and id boxes are disabled in the designer, so user edits come from the
 * check box and drop-down, and each one raises ConfigurationChangedByUser through OnUserChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms;
using TORDABEX.SPC.Common.Config.Settings;
using VideoOS.Platform;
using SPCMonitor.Properties;
using TORDABEX.SPC.Common.Definitions;

namespace SPCMonitor.Admin.ItemsUserControls.Children
{
    public partial class ZoneUserControl : UserControl
    {

        public EventHandler ConfigurationChangedByUser { get; internal set; }

        internal string DisplayName
        {
            get { return this.txtZone.Text; }
            set { this.txtZone.Text = value; }
        }

        internal bool IsEnabled
        {
            get { return this.cbEnabled.Checked; }
            set { this.cbEnabled.Checked = value; }
        }

        internal string Id
        {
            get { return this.txtId.Text; }
            set { this.txtId.Text = value; }
        }

        internal DetectorTypes ZoneType
        {
            // SelectedValue holds the enum name from the bound tuple's Item1, so it parses
            // straight back. With nothing selected, Enum.Parse throws.
            get { return (DetectorTypes)Enum.Parse(typeof(DetectorTypes), (string)this.cboZoneType.SelectedValue); }
            set { this.cboZoneType.SelectedValue = value.ToString(); }
        }

        public ZoneUserControl()
        {
            InitializeComponent();
            //Translate
            this.lblZone.Text = Resources.LBL_ZONE;
            this.lblZonetypeLabel.Text = Resources.LBL_ZONETYPE;
            this.cbEnabled.Text = Resources.LBL_ENABLED;
            this.lblIdLabel.Text = Resources.LBL_ID;
        }

        internal void OnUserChange(object sender, EventArgs e)
        {
            if (ConfigurationChangedByUser != null)
                ConfigurationChangedByUser(this, new EventArgs());
        }

        internal void ClearContent()
        {
            // Only the name is cleared, and the enabled flag, id and zone type keep their previous
            // values.
            this.DisplayName = "";
        }

        internal void FillContent(Item item)
        {
            this.IsEnabled = item.Enabled;
            this.DisplayName = item.Name;
            this.Id = item.GetProperty(SPCSettingsKey.Area_Zone_Output_Id);

            // The list is keyed by the translated description, so the drop-down lists types
            // alphabetically by the text shown. If two types translate to the same text, Add
            // throws.
            var rDetectors = new SortedList<string, Tuple<string, string>>();
            foreach (var detectorType in Enum.GetNames(typeof(DetectorTypes)))
            {
                var translation = Translator.Translate("TXT_Description_" + detectorType);
                rDetectors.Add(translation, new Tuple<string, string>(detectorType, translation));
            }
            cboZoneType.DataSource = rDetectors.Values.ToList();
            this.cboZoneType.ValueMember = "Item1";
            this.cboZoneType.DisplayMember = "Item2";
            // This runs after binding so the value can be matched against Item1. An item without a
            // stored type falls back to the configured default.
            this.cboZoneType.SelectedValue = item.GetProperty(SPCSettingsKey.DetectorType, SPCSettings.Default.DefaultDetectorType).ToString();
        }

        internal void UpdateItem(Item currentItem)
        {
            currentItem.Name = DisplayName;
            currentItem.Enabled = IsEnabled;
            currentItem.SetProperty(SPCSettingsKey.Area_Zone_Output_Id, Id);
            // This stores the enum name rather than the translation, and it throws if nothing is
            // selected.
            currentItem.SetProperty(SPCSettingsKey.DetectorType, cboZoneType.SelectedValue.ToString());
        }
    }
}
