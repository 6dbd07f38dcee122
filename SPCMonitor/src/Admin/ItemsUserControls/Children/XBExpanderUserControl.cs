/*
 * Edits one expander item under a parent device: its display name, enabled flag, X-Bus address,
 * and which of the parent's zones and outputs belong to it. FillContent reads the item and its
 * siblings under the same parent, builds an available and a selected SortedList for zones and
 * another pair for outputs, and binds each pair to two list boxes. ClearContent resets everything
 * to empty. The arrow buttons rebuild both lists of a pair from what the list boxes currently show
 * and rebind them. Each rebind rewrites a hidden text box with the selected ids, and UpdateItem
 * copies the visible fields and those hidden strings back to the item. Edits to the name, address,
 * enabled flag or hidden strings, including those made by the code itself, raise
 * ConfigurationChangedByUser.
 */
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;

namespace SPCMonitor.Admin.ItemsUserControls.Children
{
    public partial class XBExpanderUserControl : UserControl
    {
        #region Properties
        /// <summary>
        /// Raised by OnUserChange with this control as sender. While no handler is assigned it is
        /// null and nothing is raised.
        /// </summary>
        public EventHandler ConfigurationChangedByUser { get; internal set; }
        /// <summary>
        /// The key is the Area_Zone_Output_Id and the tuple holds (Area_Zone_Output_Id, item name). Each available/selected
        /// pair is kept disjoint by Area_Zone_Output_Id, which the move handlers depend on.
        /// </summary>
        private SortedList<string, Tuple<string, string>> dataSourceZones = new SortedList<string, Tuple<string, string>>();
        /// <summary>
        /// Zones assigned to this expander, shown in SelectedZones and kept disjoint by key from
        /// dataSourceZones.
        /// </summary>
        private SortedList<string, Tuple<string, string>> dataSourceZonesSelected = new SortedList<string, Tuple<string, string>>();
        /// <summary>
        /// Available outputs, keyed and shaped like the zone lists. Together with
        /// dataSourceOutputsSelected it feeds PanelOutputs and SelectedOutputs.
        /// </summary>
        private SortedList<string, Tuple<string, string>> dataSourceOutputs = new SortedList<string, Tuple<string, string>>();
        private SortedList<string, Tuple<string, string>> dataSourceOutputsSelected = new SortedList<string, Tuple<string, string>>();

        /// <summary>
        /// These properties read and write the visible controls directly, so setting them fires the
        /// control's change event and, with it, ConfigurationChangedByUser.
        /// </summary>
        internal string DisplayName { get { return tbExpander.Text; } set { tbExpander.Text = value; } }
        internal bool IsEnabled { get { return cbEnabled.Checked; } set { cbEnabled.Checked = value; } }
        /// <summary>
        /// The designer limits the spinner to 1 through 128. NumericUpDown throws
        /// ArgumentOutOfRangeException for a value outside that range, so any address set here must
        /// fall within it.
        /// </summary>
        internal int Address { get { return (int)nudExpanderXBAddress.Value; } set { nudExpanderXBAddress.Value = value; } }
        /// <summary>
        /// This is the ";"-terminated Area_Zone_Output_Id string, such as "3;7;", that UpdateItem stores as
        /// XBusItemZonesAssigned.
        /// </summary>
        internal string ListOfZonesAssigned { get { return txtSelectedZones.Text; } set { txtSelectedZones.Text = value; } }
        /// <summary>
        /// Same ';'-terminated id format as ListOfZonesAssigned, backed by the hidden
        /// txtSelectedOutputs and saved by UpdateItem as XBusItemOutputsAssigned.
        /// </summary>
        internal string ListOfOutputsAssigned { get { return txtSelectedOutputs.Text; } set { txtSelectedOutputs.Text = value; } }
        #endregion

        #region Constructor
        public XBExpanderUserControl()
        {
            // The controls must exist before their designer texts can be replaced with the
            // localized strings from the project resources below.
            InitializeComponent();
            lblExpander.Text = SPCMonitor.Properties.Resources.LBL_EXPANDER;
            lblXBAddress.Text = SPCMonitor.Properties.Resources.LBL_XBUS_ADDRESS;
            cbEnabled.Text = SPCMonitor.Properties.Resources.LBL_ENABLED;
            gbZones.Text = SPCMonitor.Properties.Resources.GB_ZONES;
            gbOutputs.Text = SPCMonitor.Properties.Resources.GB_OUTPUTS;
        }
        #endregion

        #region Events
        /// <summary>
        /// The designer wires this to the name box, the address spinner, the enabled check box and
        /// both hidden id boxes, so changes made in code raise the event just as user edits do.
        /// </summary>
        internal void OnUserChange(object sender, System.EventArgs e)
        {
            //Datos modificados por usuario: send event!!
            if (ConfigurationChangedByUser != null)
                ConfigurationChangedByUser(this, new EventArgs());                
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Resets the control to an empty expander. Each assignment below fires a change event, so
        /// one clear raises ConfigurationChangedByUser several times.
        /// </summary>
        internal void ClearContent()
        {
            DisplayName = "";
            // 1 is the spinner's minimum, and NumericUpDown would reject 0.
            Address = 1;
            IsEnabled = false;
            
            txtSelectedZones.Text = string.Empty;
            txtSelectedOutputs.Text = string.Empty;

            // New empty lists are bound so both list boxes show nothing. The refresh calls then
            // write empty strings to the hidden boxes again.
            dataSourceZones = new SortedList<string, Tuple<string, string>>();
            dataSourceZonesSelected = new SortedList<string, Tuple<string, string>>();
            dataSourceOutputs = new SortedList<string, Tuple<string, string>>();
            dataSourceOutputsSelected = new SortedList<string, Tuple<string, string>>();

            RefreshDataSourcesZones(dataSourceZones, dataSourceZonesSelected);
            RefreshDataSourcesOutputs(dataSourceOutputs, dataSourceOutputsSelected);
        }
        /// <summary>
        /// Loads the item into the controls and works out which zones and outputs to offer. An
        /// entry is selected when its Area_Zone_Output_Id equals a whole token of this item's saved
        /// string. It is available when it is not selected and no expander under the same parent
        /// lists it.
        /// </summary>
        internal void FillContent(Item item)
        {
            DisplayName = item.Name;
            IsEnabled = item.Enabled;
            // Int32.Parse throws FormatException for stored text that is not an integer, and the
            // Address setter then rejects any value outside 1 to 128.
            Address = Int32.Parse(item.GetProperty(SPCSettingsKey.XBusAddress));
            // The text set here lasts only a short time, because the refresh calls further down
            // overwrite both hidden boxes with the ids that actually matched a zone or output.
            ListOfZonesAssigned = item.GetProperty(SPCSettingsKey.XBusItemZonesAssigned);
            ListOfOutputsAssigned = item.GetProperty(SPCSettingsKey.XBusItemOutputsAssigned);

            // Every child of the parent with the expander kind contributes its ids, so when this
            // item has that kind its own ids also end up in the global lists.
            var itemExpanders = item.GetParent().GetChildren().Where(it => it.FQID.Kind == SPCCommonDefinitions.SPCExpanderKind).ToList();
            string globalListOfZonesAssigned = string.Empty;
            string globalListOfOutputsAssigned = string.Empty;

            foreach (var itExp in itemExpanders)
            {
                // The strings are joined as stored. Because each one ends with ';', "3;7;" and
                // "12;" join to "3;7;12;", which later splits back into whole ids.
                globalListOfZonesAssigned += itExp.GetProperty(SPCSettingsKey.XBusItemZonesAssigned);
                globalListOfOutputsAssigned += itExp.GetProperty(SPCSettingsKey.XBusItemOutputsAssigned);
            }
            dataSourceZones = new SortedList<string, Tuple<string, string>>();
            dataSourceOutputs = new SortedList<string, Tuple<string, string>>();
            dataSourceZonesSelected = new SortedList<string, Tuple<string, string>>();
            dataSourceOutputsSelected = new SortedList<string, Tuple<string, string>>();
            string zone;
            #region Zones
            zone = string.Empty;
            // Zones are the parent's children of the zone kind, and only those with a non-empty
            // Area_Zone_Output_Id are ever listed.
            var itemZones= item.GetParent().GetChildren().Where(it => it.FQID.Kind == SPCCommonDefinitions.SPCZoneKind).ToList();

            // A saved string without ';' counts as no selection, so a single id stored as "3"
            // selects nothing.
            if (!string.IsNullOrEmpty(ListOfZonesAssigned) && ListOfZonesAssigned.Contains(";"))
            {
                // Splitting "3;7;" gives "3", "7" and a trailing empty entry. The empty entry
                // never matches, because zones with an empty id are skipped.
                string[] zonesSelected = ListOfZonesAssigned.Split(';');
                foreach (var itZone in itemZones)
                {
                    zone = itZone.GetProperty(SPCSettingsKey.Area_Zone_Output_Id);
                    if (!string.IsNullOrEmpty(zone))
                        foreach (string zonSelected in zonesSelected)
                        { 
                            // SortedList.Add throws ArgumentException on a repeated key, so an id
                            // listed twice in the saved string, or an Area_Zone_Output_Id shared by two zones,
                            // fails here.
                            if(zone.Equals(zonSelected))
                                dataSourceZonesSelected.Add(zone, new Tuple<string, string>(zone, itZone.Name));
                        }
                }
            }
            // When no expander under the parent has any zone assigned, every zone with an Area_Zone_Output_Id
            // is offered as available.
            if (string.IsNullOrWhiteSpace(globalListOfZonesAssigned))
            {
                #region All the zones (if not have asigned zones)
                foreach (var itZone in itemZones)
                {
                    zone = itZone.GetProperty(SPCSettingsKey.Area_Zone_Output_Id);
                    if (!string.IsNullOrEmpty(zone))
                    { 
                        // Two zones with the same Area_Zone_Output_Id make Add throw here as well.
                        dataSourceZones.Add(zone, new Tuple<string, string>(zone, itZone.Name));
                    }
                }
                #endregion
            }
            else
            {
                // Each zone not selected here is first added as available and then dropped if any
                // expander under the parent lists it.
                foreach (var itZone in itemZones)
                {
                    zone = itZone.GetProperty(SPCSettingsKey.Area_Zone_Output_Id);
                    if (!string.IsNullOrEmpty(zone))
                    {
                        // Zones already selected for this expander stay out of the available list,
                        // which keeps the pair disjoint.
                        if (dataSourceZonesSelected != null && !dataSourceZonesSelected.Keys.Contains(zone))
                            dataSourceZones.Add(zone, new Tuple<string, string>(zone, itZone.Name));

                        // Contains is only a substring test and can match inside a longer id. With
                        // a global list of "12;", zone "1" passes the test, but no split token
                        // equals "1", so zone 1 stays available. The split loop makes the real
                        // decision.
                        if (!string.IsNullOrEmpty(globalListOfZonesAssigned) && globalListOfZonesAssigned.Contains(zone) && dataSourceZones != null && dataSourceZones.Keys.Contains(zone))
                            foreach (string zoneAssigned in globalListOfZonesAssigned.Split(';'))
                            {
                                if (!string.IsNullOrEmpty(zoneAssigned) && zoneAssigned.Equals(zone))
                                {
                                    dataSourceZones.Remove(zone);
                                    break;
                                }
                            }
                    }
                }
            }
            // Binding also rewrites txtSelectedZones from SelectedZones, so saved ids with no
            // matching zone disappear. With zones 3 and 7 under the parent, a saved "7;3;99;"
            // becomes "3;7;".
            RefreshDataSourcesZones(dataSourceZones, dataSourceZonesSelected);
            #endregion

            #region Outputs

            string output;
            output = string.Empty;

            // Outputs are the parent's children of the output kind and go through the same
            // selected, all-available and filtered steps as the zones above.
            var itemOutputs = item.GetParent().GetChildren().Where(it => it.FQID.Kind == SPCCommonDefinitions.SPCOutputKind).ToList();

            // This follows the same rules as for zones: only ids that match an output's Area_Zone_Output_Id
            // are selected, and a repeated id makes Add throw.
            if (!string.IsNullOrEmpty(ListOfOutputsAssigned) && ListOfOutputsAssigned.Contains(";"))
            {
                foreach (var itOutput in itemOutputs)
                {
                    output = itOutput.GetProperty(SPCSettingsKey.Area_Zone_Output_Id);
                    if (!string.IsNullOrEmpty(output))
                        foreach (string opAssigned in ListOfOutputsAssigned.Split(';'))
                        {
                            if (output.Equals(opAssigned))
                                dataSourceOutputsSelected.Add(output, new Tuple<string, string>(output, itOutput.Name));
                        }
                }
            }
            output = string.Empty;
            // When no expander under the parent has any output assigned, every output with an
            // Area_Zone_Output_Id is offered as available.
            if (string.IsNullOrWhiteSpace(globalListOfOutputsAssigned))
            {
                foreach (var itOutput in itemOutputs)
                {
                    output = itOutput.GetProperty(SPCSettingsKey.Area_Zone_Output_Id);
                    if (!string.IsNullOrEmpty(output) && !PanelOutputs.Items.Contains(itOutput.Name) && !SelectedOutputs.Items.Contains(itOutput.Name))
                        dataSourceOutputs.Add(output, new Tuple<string, string>(output, itOutput.Name));
                }
            }
            else
            {
                foreach (var itOutput in itemOutputs)
                {
                    output = itOutput.GetProperty(SPCSettingsKey.Area_Zone_Output_Id);
                    if (!string.IsNullOrEmpty(output))
                    {
                        if (dataSourceOutputsSelected != null && !dataSourceOutputsSelected.Keys.Contains(output))
                                dataSourceOutputs.Add(output, new Tuple<string, string>(output, itOutput.Name));

                        // As for zones, the substring test only narrows the search. An output
                        // leaves the available list only when a whole token of the global list
                        // equals its id.
                        if (!string.IsNullOrEmpty(globalListOfOutputsAssigned) && globalListOfOutputsAssigned.Contains(output) && dataSourceOutputs != null && dataSourceOutputs.Keys.Contains(output))
                            foreach (string outputAssigned in globalListOfOutputsAssigned.Split(';'))
                            {
                                if (!string.IsNullOrEmpty(outputAssigned) && outputAssigned.Equals(output))
                                {
                                    dataSourceOutputs.Remove(output);
                                    break;
                                }
                            }
                    }
                }
            }
            // Rebinding rewrites txtSelectedOutputs with the matched output ids in key order and
            // replaces the text that was copied from the item above.
            RefreshDataSourcesOutputs(dataSourceOutputs, dataSourceOutputsSelected);
            #endregion

        }
        /// <summary>
        /// Copies the control state back to the item. The zone and output strings come from the
        /// hidden text boxes, so they hold exactly what the selected list boxes showed at the last
        /// rebind.
        /// </summary>
        internal void UpdateItem(Item currentItem)
        {
            currentItem.Name = DisplayName;
            currentItem.Enabled = IsEnabled;
            // The address is stored as decimal text, which FillContent reads back with
            // Int32.Parse.
            currentItem.SetProperty(SPCSettingsKey.XBusAddress, Address.ToString());
            currentItem.SetProperty(SPCSettingsKey.XBusItemZonesAssigned, ListOfZonesAssigned);
            currentItem.SetProperty(SPCSettingsKey.XBusItemOutputsAssigned, ListOfOutputsAssigned);
            // ExpanderZonesExtensionAssigned is set to "false" only when the item has no such
            // property yet, so a value already stored is left unchanged.
            if (!currentItem.Properties.ContainsKey(SPCSettingsKey.ExpanderZonesExtensionAssigned.ToString()))
                currentItem.SetProperty(SPCSettingsKey.ExpanderZonesExtensionAssigned, "false");
        }
        #endregion

        #region Back methods
        /// <summary>
        /// Refresh lists datasources using SortedList as input type
        /// </summary>
        /// <param name="_dataSourceZones"></param>
        /// <param name="_dataSourceZonesSelected"></param>
        private void RefreshDataSourcesZones(SortedList<string, Tuple<string, string>> _dataSourceZones = null, SortedList<string, Tuple<string, string>> _dataSourceZonesSelected = null)
        {
            // A null argument leaves that list box bound to what it showed before, and only the
            // non-null side is rebound. The hidden zone string is rebuilt from SelectedZones in
            // every case.
            try
            {
                if (_dataSourceZones != null)
                {
                    // The ListBox binds to a copy of the values, so later changes to the
                    // SortedList fields do not show. Every move builds new lists and calls this
                    // again. Item1 is the Area_Zone_Output_Id used as the value, and Item2 is the name shown.
                    PanelZones.DataSource = _dataSourceZones.Values.ToList();
                    PanelZones.ValueMember = "Item1";
                    PanelZones.DisplayMember = "Item2";
                    PanelZones.SelectedValue = PanelZones.DisplayMember;
                }
                if (_dataSourceZonesSelected != null)
                {
                    SelectedZones.DataSource = _dataSourceZonesSelected.Values.ToList();
                    SelectedZones.ValueMember = "Item1";
                    SelectedZones.DisplayMember = "Item2";
                    SelectedZones.SelectedValue = SelectedZones.DisplayMember;
                }
                RefreshTextBoxZonesSelected();
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        /// <summary>
        /// Uses the same binding steps as RefreshDataSourcesZones for the output pair and ends by
        /// rewriting txtSelectedOutputs.
        /// </summary>
        private void RefreshDataSourcesOutputs(SortedList<string, Tuple<string, string>> _dataSourceOutputs = null, SortedList<string, Tuple<string, string>> _dataSourceOutputsSelected = null)
        {
            try
            {
                if (_dataSourceOutputs != null)
                {
                    PanelOutputs.DataSource = _dataSourceOutputs.Values.ToList();
                    PanelOutputs.ValueMember = "Item1";
                    PanelOutputs.DisplayMember = "Item2";
                    PanelOutputs.SelectedValue = PanelOutputs.DisplayMember;
                }
                if (_dataSourceOutputsSelected != null)
                {
                    SelectedOutputs.DataSource = _dataSourceOutputsSelected.Values.ToList();
                    SelectedOutputs.ValueMember = "Item1";
                    SelectedOutputs.DisplayMember = "Item2";
                    SelectedOutputs.SelectedValue = SelectedOutputs.DisplayMember;
                }
                RefreshTextBoxOutputsSelected();
            }
            catch (Exception e)
            {
                throw e;
            }
        }            
        /// <summary>
        /// Refresh list of zones
        /// </summary>
        private void RefreshTextBoxZonesSelected()
        {
            // This hidden text is the form that UpdateItem saves. Each Area_Zone_Output_Id is followed by ";",
            // in the order of SelectedZones.Items, so items with ids 12 and 3 give "12;3;".
            // SortedList compares keys as strings, which puts "12" before "3". TextChanged on this
            // box is wired to OnUserChange, so the clear and every append raise
            // ConfigurationChangedByUser, also when FillContent or ClearContent runs this.
            txtSelectedZones.Text = string.Empty;
            foreach (var it in SelectedZones.Items)
                txtSelectedZones.Text += (it as Tuple<string, string>).Item1+";";
        }
        /// <summary>
        /// Refresh list of outputs
        /// </summary>
        private void RefreshTextBoxOutputsSelected()
        {
            // Rebuilt from SelectedOutputs in display order, with each id followed by ';'. It uses
            // the same format and raises the same change events as the zone string.
            txtSelectedOutputs.Text = string.Empty;
            foreach (var it in SelectedOutputs.Items)
                txtSelectedOutputs.Text += (it as Tuple<string, string>).Item1+ ";";
        }
        #endregion

        #region private  methods
        /// <summary>
        /// Moves every zone to the selected side and leaves the available list empty.
        /// </summary>
        private void btnAddAllZones_Click(object sender, EventArgs e)
        {
            if (PanelZones.Items.Count == 0)
                return;
            // The fields are replaced before the loops, but the loops read the list boxes, which
            // still hold the previous copies, so no entry is lost.
            dataSourceZones = new SortedList<string, Tuple<string, string>>();
            dataSourceZonesSelected = new SortedList<string, Tuple<string, string>>();

            //todos los que hay en dataPanel --> dataSourceZonesSelected
            string key = string.Empty;
            string value = string.Empty;
            foreach (var item in PanelZones.Items)
            {                
                key = (item as Tuple<string, string>).Item1;
                value= (item as Tuple<string, string>).Item2;
                // Available and selected never share an Area_Zone_Output_Id, so merging both into one list
                // cannot hit a duplicate key in Add.
                dataSourceZonesSelected.Add(key,new Tuple<string, string>(key, value));
            }
            //sumamos lor ya exitentes en dataSourceZonesSelected
            foreach (var item in SelectedZones.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceZonesSelected.Add(key, new Tuple<string, string>(key, value));
            }

            RefreshDataSourcesZones(dataSourceZones, dataSourceZonesSelected);
        }

        /// <summary>
        /// Reverse of the add-all button: the contents of both boxes go into the available list,
        /// and the selected list is bound empty, which clears txtSelectedZones.
        /// </summary>
        private void btnRemoveAllZones_Click(object sender, EventArgs e)
        {
            if (SelectedZones.Items.Count == 0)
                return;
            dataSourceZones = new SortedList<string, Tuple<string, string>>();
            dataSourceZonesSelected = new SortedList<string, Tuple<string, string>>();

            //todos los que hay en dataPanel --> dataSourceZones
            string key = string.Empty;
            string value = string.Empty;
            foreach (var item in PanelZones.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceZones.Add(key, new Tuple<string, string>(key, value));
            }
            //sumamos lor que hay en dataSourceZonesSelected
            foreach (var item in SelectedZones.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceZones.Add(key, new Tuple<string, string>(key, value));                
            }
            RefreshDataSourcesZones(dataSourceZones, dataSourceZonesSelected);
        }

        /// <summary>
        /// Moves the highlighted available zones to the selected side. The selected list keeps its
        /// entries and gains the highlighted ones, and the available list keeps only the rows that
        /// are not highlighted. Example: available 1, 2, 5 with 2 highlighted and selected 3 give
        /// available 1, 5 and selected 2, 3, with hidden text "2;3;".
        /// </summary>
        private void btnAddZone_Click(object sender, EventArgs e)
        {
            // ListBox.SelectedItems is a collection, so when nothing is highlighted the method
            // continues, moves nothing, and rebinds both lists unchanged.
            if (PanelZones.Items.Count == 0 || (PanelZones.Items.Count > 0 && PanelZones.SelectedItems == null))
                return;
            dataSourceZones = new SortedList<string, Tuple<string, string>>();
            dataSourceZonesSelected = new SortedList<string, Tuple<string, string>>();

            //los seleccionados en dataPanel --> dataSourceZonesSelected
            string key = string.Empty;
            string value = string.Empty;
            // SelectedItems is read while the old binding is still in place, so it has to be read
            // before RefreshDataSourcesZones rebinds the box.
            foreach (var item in PanelZones.SelectedItems)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceZonesSelected.Add(key, new Tuple<string, string>(key, value));
            }
            //sumamos lor que hay en dataSourceZonesSelected
            foreach (var item in SelectedZones.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceZonesSelected.Add(key, new Tuple<string, string>(key, value));
            }

            //el resto de dataPanel --> dataSourceZones
            bool existe = false;
            // Each available row is compared with every highlighted row, so the work grows with
            // the number of available rows times the number of highlighted rows.
            foreach (var item in PanelZones.Items)
            {
                existe = false;
                foreach (var itSel in PanelZones.SelectedItems)
                {
                    // Items are matched by Area_Zone_Output_Id (Item1), since each rebuild creates new tuple
                    // instances.
                    existe = (item as Tuple<string, string>).Item1.Equals((itSel as Tuple<string, string>).Item1);
                    if (existe) break;
                }
                if (!existe)
                {
                    key = (item as Tuple<string, string>).Item1;
                    value = (item as Tuple<string, string>).Item2;
                    dataSourceZones.Add(key, new Tuple<string, string>(key, value));
                }
            }

            RefreshDataSourcesZones(dataSourceZones, dataSourceZonesSelected);
        }

        /// <summary>
        /// Mirror of the single add: highlighted selected zones go back to the available list, and
        /// the unhighlighted ones stay selected.
        /// </summary>
        private void btnRemoveZone_Click(object sender, EventArgs e)
        {
            if (SelectedZones.Items.Count == 0 || (SelectedZones.Items.Count > 0 && SelectedZones.SelectedItems == null))
                return;

            dataSourceZones = new SortedList<string, Tuple<string, string>>();
            dataSourceZonesSelected = new SortedList<string, Tuple<string, string>>();

            //los que hay en dataPanel que erá --> dataSourceZones
            string key = string.Empty;
            string value = string.Empty;
            foreach (var item in PanelZones.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceZones.Add(key,new Tuple<string, string>(key, value));
            }
            //los que hay en dataSourceZonesSelected q se desmarcaron --> dataSourceZones
            foreach (var item in SelectedZones.SelectedItems)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceZones.Add(key, new Tuple<string, string>(key, value));
            }
            //el resto de dataSourceZonesSelected --> dataSourceZonesSelected
            bool existe = false;
            foreach (var item in SelectedZones.Items)
            {
                existe = false;
                foreach (var itSel in SelectedZones.SelectedItems)
                {
                    existe = (item as Tuple<string, string>).Item1.Equals((itSel as Tuple<string, string>).Item1);
                    if (existe) break;
                }
                if (!existe)
                {
                    key = (item as Tuple<string, string>).Item1;
                    value = (item as Tuple<string, string>).Item2;
                    // The keys in SelectedZones are already unique, so this check only guards Add
                    // against a duplicate key.
                    if(!dataSourceZonesSelected.Keys.Contains(key))
                            dataSourceZonesSelected.Add(key, new Tuple<string, string>(key, value));
                }
            }
            RefreshDataSourcesZones(dataSourceZones, dataSourceZonesSelected);
        }
        /// <summary>
        /// Outputs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAddAllOutputs_Click(object sender, EventArgs e)
        {
            // The output buttons repeat the four zone handlers on PanelOutputs and
            // SelectedOutputs. Each ends with RefreshDataSourcesOutputs, which rewrites
            // txtSelectedOutputs.
            if (PanelOutputs.Items.Count == 0)
                return;
            dataSourceOutputs = new SortedList<string, Tuple<string, string>>();
            dataSourceOutputsSelected = new SortedList<string, Tuple<string, string>>();

            //todos los que hay en dataPanel --> dataSourceOutputsSelected
            string key = string.Empty;
            string value = string.Empty;
            foreach (var item in PanelOutputs.Items)
            {                
                key = (item as Tuple<string, string>).Item1;
                value= (item as Tuple<string, string>).Item2;
                dataSourceOutputsSelected.Add(key,new Tuple<string, string>(key, value));
            }
            //sumamos lor ya exitentes en dataSourceOutputsSelected
            foreach (var item in SelectedOutputs.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceOutputsSelected.Add(key, new Tuple<string, string>(key, value));
            }

            RefreshDataSourcesOutputs(dataSourceOutputs, dataSourceOutputsSelected);
        }

        private void btnRemoveAllOutputs_Click(object sender, EventArgs e)
        {
            // Returns early when the selected box is empty. Otherwise every output ends up
            // available, and the hidden output string becomes empty.
            if (SelectedOutputs.Items.Count == 0)
                return;
            dataSourceOutputs = new SortedList<string, Tuple<string, string>>();
            dataSourceOutputsSelected = new SortedList<string, Tuple<string, string>>();

            //todos los que hay en dataPanel --> dataSourceouputs
            string key = string.Empty;
            string value = string.Empty;
            foreach (var item in PanelOutputs.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceOutputs.Add(key, new Tuple<string, string>(key, value));
            }
            //sumamos lor que hay en dataSourceOutputsSelected
            foreach (var item in SelectedOutputs.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceOutputs.Add(key, new Tuple<string, string>(key, value));
            }
            RefreshDataSourcesOutputs(dataSourceOutputs, dataSourceOutputsSelected);
        }

        private void btnAddOutput_Click(object sender, EventArgs e)
        {
            // As for zones, an empty highlight moves nothing but still rebinds both output lists
            // and rewrites the hidden string.
            if (PanelOutputs.Items.Count == 0 || (PanelOutputs.Items.Count > 0 && PanelOutputs.SelectedItems == null))
                return;

            dataSourceOutputs = new SortedList<string, Tuple<string, string>>();
            dataSourceOutputsSelected = new SortedList<string, Tuple<string, string>>();

            //los seleccionados en dataPanel --> dataSourceOutputsSelected
            string key = string.Empty;
            string value = string.Empty;
            foreach (var item in PanelOutputs.SelectedItems)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceOutputsSelected.Add(key, new Tuple<string, string>(key, value));
            }
            //sumamos lor que hay en dataSourceOutputsSelected
            foreach (var item in SelectedOutputs.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceOutputsSelected.Add(key, new Tuple<string, string>(key, value));
            }

            //el resto de dataPanel --> dataSourceOutputs
            bool existe = false;
            foreach (var item in PanelOutputs.Items)
            {
                existe = false;
                foreach (var itSel in PanelOutputs.SelectedItems)
                {
                    // Outputs are matched by Area_Zone_Output_Id (Item1), not by reference.
                    existe = (item as Tuple<string, string>).Item1.Equals((itSel as Tuple<string, string>).Item1);
                    if (existe) break;
                }
                if (!existe)
                {
                    key = (item as Tuple<string, string>).Item1;
                    value = (item as Tuple<string, string>).Item2;
                    dataSourceOutputs.Add(key, new Tuple<string, string>(key, value));
                }
            }

            RefreshDataSourcesOutputs(dataSourceOutputs, dataSourceOutputsSelected);
        }

        private void btnRemoveOutput_Click(object sender, EventArgs e)
        {
            // Highlighted outputs in SelectedOutputs go back to the available list, and the rest
            // stay selected.
            if (SelectedOutputs.Items.Count == 0 || (SelectedOutputs.Items.Count > 0 && SelectedOutputs.SelectedItems == null))
                return;

            dataSourceOutputs = new SortedList<string, Tuple<string, string>>();
            dataSourceOutputsSelected = new SortedList<string, Tuple<string, string>>();

            //los que hay en dataPanel que erá --> dataSourceOutputs
            string key = string.Empty;
            string value = string.Empty;
            foreach (var item in PanelOutputs.Items)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceOutputs.Add(key, new Tuple<string, string>(key, value));
            }
            //los que hay en dataSourceOutputsSelected q se desmarcaron --> dataSourceOutputs
            foreach (var item in SelectedOutputs.SelectedItems)
            {
                key = (item as Tuple<string, string>).Item1;
                value = (item as Tuple<string, string>).Item2;
                dataSourceOutputs.Add(key, new Tuple<string, string>(key, value));
            }
            //el resto de dataSourceOutputsSelected --> dataSourceOutputsSelected
            bool existe = false;
            foreach (var item in SelectedOutputs.Items)
            {
                existe = false;
                foreach (var itSel in SelectedOutputs.SelectedItems)
                {
                    existe = (item as Tuple<string, string>).Item1.Equals((itSel as Tuple<string, string>).Item1);
                    if (existe) break;
                }
                if (!existe)
                {
                    key = (item as Tuple<string, string>).Item1;
                    value = (item as Tuple<string, string>).Item2;
                    if (!dataSourceOutputsSelected.Keys.Contains(key))
                        dataSourceOutputsSelected.Add(key, new Tuple<string, string>(key, value));
                }
            }
            // Rebinding here drops the removed ids from txtSelectedOutputs. For example, "2;3;"
            // with 2 highlighted becomes "3;".
            RefreshDataSourcesOutputs(dataSourceOutputs, dataSourceOutputsSelected);
        }
        #endregion
    }
}
