/*
 * Drives the plug-in definition and its admin item managers on a WinForms UI thread. Each test
 * points Configuration at a new temporary XML file and stores panel and child items there. It then
 * builds a manager's detail control inside a shown Form, fills it from an item, edits controls
 * found by name and saves through ValidateAndSaveUserControl. Save runs a WinForms timer that
 * closes every message box the save opens and records its caption in dialogs, so tests can check
 * which dialog appeared. Manager picks the item manager for a kind from the definition's node
 * tree, and Children reads stored child items back, sorted by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using SPCMonitor;
using SPCMonitor.Background;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using Xunit;

namespace TORDABEX.SPC.Tests
{
    /// <summary>
    /// The plug-in's start and configuration pages, driven through the item managers as the host
    /// drives them (under xvfb; each page sits in a shown form, as in the management client).
    /// </summary>
    [Collection("VMS host")]
    public class PluginAdminTests : IDisposable
    {
        /// <summary>
        /// 64 hex characters, the length the panel page accepts. The "0011" row fails on length,
        /// while a 64-character string ending in 'g' fails on the character instead.
        /// </summary>
        private const string Key = "00112233445566778899AABBCCDDEEFF00112233445566778899AABBCCDDEEFF";
        /// <summary>
        /// The plug-in's own resources. Expected messages and texts are looked up here, so the
        /// assertions follow the resource file rather than fixed strings.
        /// </summary>
        private static readonly ResourceManager Texts = new ResourceManager("SPCMonitor.Properties.Resources", typeof(SPCMonitorDefinition).Assembly);
        /// <summary>
        /// Unique per test instance and deleted in Dispose, so tests never see each other's stored
        /// items.
        /// </summary>
        private readonly string configFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        private readonly SPCMonitorDefinition definition = new SPCMonitorDefinition();
        /// <summary>
        /// Captions of the message boxes closed by Save, in the order they were closed.
        /// </summary>
        private readonly List<string> dialogs = new List<string>();
        /// <summary>
        /// The form from the most recent Show, disposed with the test.
        /// </summary>
        private Form host;

        public PluginAdminTests()
        {
            // Configuration is pointed at the empty temporary file before definition.Init runs.
            Configuration.FilePath = configFile;
            // The management client runs its pages on a WinForms UI thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            definition.Init();
        }

        public void Dispose()
        {
            // The host form goes first, then the definition, and the configuration file is deleted
            // last.
            host?.Dispose();
            definition.Close();
            File.Delete(configFile);
        }

        [Fact]
        public void Init_registers_panel_kind_children_icon_sets_background_plugin_and_side_panel()
        {
            // There is exactly one root node, of the panel kind, with 14 map icons; its children
            // are checked by kind and icon count.
            var panel = Assert.Single(definition.ItemNodes);
            Assert.Equal(SPCCommonDefinitions.SPCPanelKind, panel.ItemKind);
            Assert.Equal(14, panel.MapIconDictionary.Count);
            var children = panel.ItemNodes.ToDictionary(n => n.ItemKind, n => n.MapIconDictionary.Count);
            Assert.Equal(new Dictionary<Guid, int>
            {
                [SPCCommonDefinitions.SPCAreaKind] = 6, [SPCCommonDefinitions.SPCZoneKind] = 109, [SPCCommonDefinitions.SPCOutputKind] = 3,
                [SPCCommonDefinitions.SPCKeypadKind] = 2, [SPCCommonDefinitions.SPCExpanderKind] = 2
            }, children);
            // In the default environment there is one background plug-in and an action manager,
            // but no side panel.
            Assert.IsType<SPCMonitorBackgroundPlugin>(Assert.Single(definition.BackgroundPlugins));
            Assert.NotNull(definition.ActionManager);
            Assert.Empty(definition.SidePanelPlugins);

            // In the operator's client the side panel is registered too. It is WPF, which Mono
            // lacks: there the attempt shows as the side panel's type failing to load.
            var client = new SPCMonitorDefinition();
            EnvironmentManager.Instance.EnvironmentType = EnvironmentType.SmartClient;
            try
            {
                // Init's exception is recorded instead of thrown, so either outcome described
                // above can be checked.
                var failure = Record.Exception(() => client.Init());
                if (failure is TypeLoadException)
                    Assert.Contains("SPCMonitorSidePanelPlugin", failure.Message);
                else
                    Assert.Equal(SPCCommonDefinitions.UI_SidePanel, Assert.Single(client.SidePanelPlugins).Id);
            }
            finally
            {
                // EnvironmentType lives on the shared EnvironmentManager.Instance, so it is
                // restored in finally even when Init throws.
                EnvironmentManager.Instance.EnvironmentType = EnvironmentType.Service;
            }
        }

        [Fact]
        public void Panel_page_fills_from_item_and_saves_back()
        {
            var item = StorePanel("Panel A", "50001");
            // Set to "False" so the page must show an unchecked box that came from the stored
            // value.
            item.Properties[nameof(SPCSettingsKey.EventsOnInhibitedAlerts)] = "False";
            Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, item);
            var manager = Manager(SPCCommonDefinitions.SPCPanelKind);
            var page = Show(manager, manager.GetItem(item.FQID));

            Assert.Equal("Panel A", Find<TextBox>(page, "textBoxName").Text);
            Assert.Equal("50001", Find<TextBox>(page, "tbPort").Text);
            Assert.Equal("admin", Find<TextBox>(page, "tbUser").Text);
            Assert.Equal(Key, Find<TextBox>(page, "tbEncryptionKey").Text);
            Assert.False(Find<CheckBox>(page, "cbInhibitedAlerts").Checked);
            // EventsOnIsolatedAlerts was never stored, yet its box starts checked.
            Assert.True(Find<CheckBox>(page, "cbIsolatedAlerts").Checked); // absent: on

            Find<TextBox>(page, "tbPort").Text = "50002";
            Find<TextBox>(page, "tbUser").Text = "operator";
            Find<TextBox>(page, "tbPassword").Text = "secret";
            Find<CheckBox>(page, "cbInhibitedAlerts").Checked = true;
            Assert.True(Save(manager));

            var saved = manager.GetItem(item.FQID);
            Assert.Equal("50002", saved.Properties[nameof(SPCSettingsKey.LocalPort)]);
            // Saving copies the new port into PanelId as well, so both read "50002".
            Assert.Equal("50002", saved.Properties[nameof(SPCSettingsKey.PanelId)]);
            Assert.Equal("operator", saved.Properties[nameof(SPCSettingsKey.ManagementUser)]);
            Assert.Equal("secret", saved.Properties[nameof(SPCSettingsKey.ManagementPassword)]);
            Assert.Equal(Key, saved.Properties[nameof(SPCSettingsKey.EncryptionKey)]);
            // Keys the test never set (NumberOfKeypads, EventsOnIsolatedAlerts) are written by the
            // save, as "0" and "True".
            Assert.Equal("0", saved.Properties[nameof(SPCSettingsKey.NumberOfKeypads)]);
            Assert.Equal("True", saved.Properties[nameof(SPCSettingsKey.EventsOnInhibitedAlerts)]);
            Assert.Equal("True", saved.Properties[nameof(SPCSettingsKey.EventsOnIsolatedAlerts)]);
            // A successful save opens a message box captioned "Saved".
            Assert.Contains("Saved", dialogs);
        }

        [Theory]
        [InlineData("textBoxName", " ", "MSG_PANEL_ERROR_ISEMPTY_PANEL_NAME", "")]
        [InlineData("tbPort", "", "MSG_PANEL_ERROR_ISEMPTY_PORT", "")]
        [InlineData("tbPort", "50x", "MSG_PANEL_ERROR_PORT_NOTVALID", "")]
        [InlineData("tbEncryptionKey", "", "MSG_PANEL_ERROR_ISEMPTY_ENCRYPTIONKEY", "")]
        [InlineData("tbEncryptionKey", "0011", "MSG_PANEL_ERROR_ENCRYPTIONKEY_LENGTH", "")]
        [InlineData("tbEncryptionKey", Key + "g", "MSG_PANEL_ERROR_ENCRYPTIONKEY_NEXT_CHAR", " 'g'")]
        [InlineData("tbUser", "", "MSG_PANEL_ERROR_ISEMPTY_USERNAME", "")]
        [InlineData("tbPassword", "", "MSG_PANEL_ERROR_ISEMPTY_PASSWORD", "")]
        [InlineData("tbPort", "50009", "MSG_PANEL_ERROR_PORT_EXISTS", "")]
        public void Panel_page_refuses_each_invalid_entry_with_its_message(string box, string text, string messageKey, string suffix)
        {
            // "Other" already holds port 50009, which is what the PORT_EXISTS row collides with.
            StorePanel("Other", "50009");
            var item = StorePanel("Panel A", "50001");
            var manager = Manager(SPCCommonDefinitions.SPCPanelKind);
            var page = Show(manager, item);
            // A non-hex character is only looked for in a key of the right length.
            Find<TextBox>(page, box).Text = messageKey.EndsWith("NEXT_CHAR") ? text.Substring(1) : text;

            // The log count is taken under the log lock before saving, so only entries added by
            // this save are searched.
            int logged;
            lock (EnvironmentManager.Instance.Logs)
                logged = EnvironmentManager.Instance.Logs.Count;
            Assert.False(Save(manager));

            lock (EnvironmentManager.Instance.Logs)
                Assert.Contains(EnvironmentManager.Instance.Logs.Skip(logged), l => l.EndsWith(Texts.GetString(messageKey) + suffix));
            // A refused save opens a single box captioned "SPC Panel" and no "Saved" box.
            Assert.Equal(new[] { "SPC Panel" }, dialogs);
            // The stored port is still the original, so nothing from the refused page was written.
            Assert.Equal("50001", manager.GetItem(item.FQID).Properties[nameof(SPCSettingsKey.LocalPort)]);
        }

        [Fact]
        public void Saving_panel_creates_and_removes_keypad_and_expander_children_with_progress()
        {
            var item = StorePanel("Panel A", "50001");
            var manager = Manager(SPCCommonDefinitions.SPCPanelKind);
            var page = Show(manager, item);
            Find<NumericUpDown>(page, "nudKeypads").Value = 2;
            Find<NumericUpDown>(page, "nudExpanders").Value = 1;

            // One save creates two keypad children and one expander child under the panel item.
            Assert.True(Save(manager));

            Assert.Equal(new[] { "KP_001", "KP_002" }, Children(item, SPCCommonDefinitions.SPCKeypadKind).Select(i => i.Name));
            Assert.Equal(new[] { "EXP_001" }, Children(item, SPCCommonDefinitions.SPCExpanderKind).Select(i => i.Name));
            // Children are sorted by name, so index 1 is KP_002, whose XBusAddress is its number,
            // "2".
            Assert.Equal("2", Children(item, SPCCommonDefinitions.SPCKeypadKind)[1].Properties[nameof(SPCSettingsKey.XBusAddress)]);
            // The progress form sits in the page's private field "form"; its first control's text
            // gathers lines such as "40% - Keypads: 2" and "100% - Saved".
            var progress = (Form)page.GetType().GetField("form", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
            Assert.Contains("40% - Keypads: 2", progress.Controls[0].Text);
            Assert.Contains("100% - Saved", progress.Controls[0].Text);

            Find<NumericUpDown>(page, "nudKeypads").Value = 1;
            // Lowering keypads to 1 removes KP_002, and the expander is neither duplicated nor
            // removed.
            Assert.True(Save(manager));

            Assert.Equal(new[] { "KP_001" }, Children(item, SPCCommonDefinitions.SPCKeypadKind).Select(i => i.Name));
            Assert.Single(Children(item, SPCCommonDefinitions.SPCExpanderKind));
            Assert.Equal(new[] { "Saved", "Saved" }, dialogs);
        }

        [Fact]
        public void Keypad_page_shows_and_saves_name_enabled_and_address()
        {
            // The keypad child is stored with XBusAddress "3", which the page must show in
            // nudKeypadXBAddress.
            var keypad = StoreChild(StorePanel("Panel A", "50001"), SPCCommonDefinitions.SPCKeypadKind, "KP_001", SPCSettingsKey.XBusAddress, "3");
            var manager = Manager(SPCCommonDefinitions.SPCKeypadKind);
            var page = Show(manager, keypad);
            Assert.Equal("KP_001", Find<TextBox>(page, "tbKeypad").Text);
            // Enabled was never set on the stored item, and the box shows it checked.
            Assert.True(Find<CheckBox>(page, "cbEnabled").Checked);
            Assert.Equal(3, Find<NumericUpDown>(page, "nudKeypadXBAddress").Value);

            Find<TextBox>(page, "tbKeypad").Text = "Hall";
            Find<CheckBox>(page, "cbEnabled").Checked = false;
            Find<NumericUpDown>(page, "nudKeypadXBAddress").Value = 7;
            // Called without the Save helper, so no message box is closed or recorded here.
            Assert.True(manager.ValidateAndSaveUserControl());

            var saved = manager.GetItem(keypad.FQID);
            Assert.Equal("Hall", saved.Name);
            Assert.False(saved.Enabled);
            Assert.Equal("7", saved.Properties[nameof(SPCSettingsKey.XBusAddress)]);
        }

        [Fact]
        public void Zone_page_shows_detector_types_by_text_and_saves_the_chosen_type()
        {
            var zone = StoreChild(StorePanel("Panel A", "50001"), SPCCommonDefinitions.SPCZoneKind, "Door", SPCSettingsKey.Area_Zone_Output_Id, "4");
            // DetectorType is stored by enum name; the combo box shows the matching
            // TXT_Description_ resource text.
            zone.Properties[nameof(SPCSettingsKey.DetectorType)] = nameof(DetectorTypes.MagneticContact);
            Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, zone);
            var manager = Manager(SPCCommonDefinitions.SPCZoneKind);
            var page = Show(manager, zone);
            var types = Find<ComboBox>(page, "cboZoneType");

            var texts = Enum.GetNames(typeof(DetectorTypes)).Select(n => Texts.GetString("TXT_Description_" + n)).OrderBy(t => t);
            // Each combo item is a Tuple whose Item2 is the shown text. Both sides are sorted
            // because only the set of texts is checked, not their order.
            Assert.Equal(texts, types.Items.Cast<Tuple<string, string>>().Select(t => t.Item2).OrderBy(t => t));
            Assert.Equal(Texts.GetString("TXT_Description_MagneticContact"), types.Text);
            Assert.Equal("4", Find<TextBox>(page, "txtId").Text);

            // SelectedValue takes the enum name, and the save stores that name unchanged while
            // keeping Area_Zone_Output_Id.
            types.SelectedValue = nameof(DetectorTypes.Gas);
            Assert.True(manager.ValidateAndSaveUserControl());

            var saved = manager.GetItem(zone.FQID);
            Assert.Equal(nameof(DetectorTypes.Gas), saved.Properties[nameof(SPCSettingsKey.DetectorType)]);
            Assert.Equal("4", saved.Properties[nameof(SPCSettingsKey.Area_Zone_Output_Id)]);
        }

        [Fact]
        public void Expander_page_moves_zones_and_outputs_saves_selection_and_hides_those_of_another_expander()
        {
            var panel = StorePanel("Panel A", "50001");
            foreach (var id in new[] { "1", "2", "3" })
                StoreChild(panel, SPCCommonDefinitions.SPCZoneKind, "Zone " + id, SPCSettingsKey.Area_Zone_Output_Id, id);
            foreach (var id in new[] { "1", "2" })
                StoreChild(panel, SPCCommonDefinitions.SPCOutputKind, "Output " + id, SPCSettingsKey.Area_Zone_Output_Id, id);
            var other = StoreChild(panel, SPCCommonDefinitions.SPCExpanderKind, "EXP_002", SPCSettingsKey.XBusAddress, "2");
            // Zone 3 is listed in the other expander's XBusItemZonesAssigned, so EXP_001's page
            // must not offer it.
            other.Properties[nameof(SPCSettingsKey.XBusItemZonesAssigned)] = "3;";
            Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, other);
            var expander = StoreChild(panel, SPCCommonDefinitions.SPCExpanderKind, "EXP_001", SPCSettingsKey.XBusAddress, "1");
            var manager = Manager(SPCCommonDefinitions.SPCExpanderKind);
            var page = Show(manager, expander);
            var available = Find<ListBox>(page, "PanelZones");

            Assert.Equal(new[] { "Zone 1", "Zone 2" }, Names(available));
            Assert.Empty(Names(Find<ListBox>(page, "SelectedZones")));
            Assert.Equal(new[] { "Output 1", "Output 2" }, Names(Find<ListBox>(page, "PanelOutputs")));

            available.ClearSelected();
            // Index 1 of the available list is Zone 2, the only zone moved across.
            available.SetSelected(1, true);
            Find<Button>(page, "btnAddZone").PerformClick();
            Find<Button>(page, "btnAddAllOutputs").PerformClick();
            Assert.Equal(new[] { "Zone 1" }, Names(Find<ListBox>(page, "PanelZones")));
            Assert.Equal(new[] { "Zone 2" }, Names(Find<ListBox>(page, "SelectedZones")));
            Assert.Empty(Names(Find<ListBox>(page, "PanelOutputs")));
            Assert.True(manager.ValidateAndSaveUserControl());

            var saved = manager.GetItem(expander.FQID);
            // Assigned ids are saved as a list where each id ends in ';': zone 2 gives "2;", and
            // both outputs give "1;2;".
            Assert.Equal("2;", saved.Properties[nameof(SPCSettingsKey.XBusItemZonesAssigned)]);
            Assert.Equal("1;2;", saved.Properties[nameof(SPCSettingsKey.XBusItemOutputsAssigned)]);
        }

        /// <summary>
        /// The root node holds the panel kind, and the other kinds are its direct children; Single
        /// throws for a kind that is not among them.
        /// </summary>
        private ItemManager Manager(Guid kind)
        {
            var panel = definition.ItemNodes[0];
            return (kind == panel.ItemKind ? panel : panel.ItemNodes.Single(n => n.ItemKind == kind)).ItemManager;
        }

        /// <summary>
        /// The page is placed in a shown form before FillUserControl, as the management client
        /// hosts it.
        /// </summary>
        private Control Show(ItemManager manager, Item item)
        {
            var page = manager.GenerateDetailUserControl();
            host = new Form();
            host.Controls.Add(page);
            host.Show();
            manager.FillUserControl(item);
            return page;
        }

        /// <summary>
        /// The host's save: each message box it opens is closed as a user would (OK), noting its caption.
        /// </summary>
        private bool Save(ItemManager manager)
        {
            // The timer ticks on the UI thread while ValidateAndSaveUserControl waits inside a
            // modal message box, so the box can be closed from the tick.
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // ToList copies the open forms first, because closing a box changes
                    // Application.OpenForms during the loop.
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        dialogs.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                return manager.ValidateAndSaveUserControl();
            }
        }

        private static T Find<T>(Control page, string name) where T : Control
        {
            // Searches child controls at every depth; Single throws unless exactly one control has
            // the name.
            return (T)page.Controls.Find(name, true).Single();
        }

        private static IEnumerable<string> Names(ListBox list)
        {
            // List items are Tuples whose Item2 is the text shown to the user.
            return list.Items.Cast<Tuple<string, string>>().Select(t => t.Item2).ToList();
        }

        private static List<Item> Children(Item parent, Guid kind)
        {
            // Sorted by name, so tests can index children in name order.
            return Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, parent, kind).OrderBy(i => i.Name).ToList();
        }

        /// <summary>
        /// PanelId is stored equal to the port, matching what the page writes on save, with an
        /// empty LocalIP and the "admin"/"pw" credentials.
        /// </summary>
        private static Item StorePanel(string name, string port)
        {
            var item = new Item(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), name, FolderType.No, SPCCommonDefinitions.SPCPanelKind);
            item.Properties[nameof(SPCSettingsKey.LocalIP)] = "";
            item.Properties[nameof(SPCSettingsKey.LocalPort)] = port;
            item.Properties[nameof(SPCSettingsKey.PanelId)] = port;
            item.Properties[nameof(SPCSettingsKey.ManagementUser)] = "admin";
            item.Properties[nameof(SPCSettingsKey.ManagementPassword)] = "pw";
            item.Properties[nameof(SPCSettingsKey.EncryptionKey)] = Key;
            Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, item);
            return item;
        }

        private static Item StoreChild(Item parent, Guid kind, string name, SPCSettingsKey key, string value)
        {
            // The parent's ObjectId is passed as the new item's parent id, which is how Children
            // finds it again under the panel item.
            var item = new Item(parent.FQID.ServerId, parent.FQID.ObjectId, Guid.NewGuid(), name, FolderType.No, kind);
            item.Properties[key.ToString()] = value;
            Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, item);
            return item;
        }
    }
}
