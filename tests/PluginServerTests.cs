/*
 * Runs SPCMonitorBackgroundPlugin against a temporary configuration file holding one enabled panel
 * item, whose port also serves as its PanelId and as its key in plugin._panels. Connect
 * initialises the plug-in, starts that panel with an SPCMonitorEventSender for the item and links
 * the seeded PanelDevice. It then waits until the Siren output item shows Icons.Output_Set, which
 * shows that the children were built from the device's configuration. Tests read child items back
 * from Configuration, VMS events from EnvironmentManager.SentMessages and client messages from
 * MessageCommunication. Refresh keeps polling the device until a later change reaches the items.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Resources;
using PanelDeviceStub;
using SPCMonitor;
using SPCMonitor.Background;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Entities;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;
using Xunit;
using static PanelDeviceStub.PanelDevice;
using static TORDABEX.SPC.Common.Definitions.SPCCommonDefinitions;

namespace TORDABEX.SPC.Tests
{
    /// <summary>
    /// The server side as the host runs it, with a panel item on a free port; the panel is connected
    /// behind the licence check with the device stand-in.
    /// </summary>
    [Collection("VMS host")]
    public class PluginServerTests : IDisposable
    {
        /// <summary>
        /// The item and the device are given the same value.
        /// </summary>
        const string Key = "00112233445566778899AABBCCDDEEFF0123456789ABCDEFFEDCBA9876543210";
        readonly string configFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        /// <summary>
        /// One free port per test, also used as the PanelId and as the _panels key.
        /// </summary>
        readonly int port = PanelTestHelper.FreePort();
        readonly SPCMonitorBackgroundPlugin plugin = new SPCMonitorBackgroundPlugin();
        readonly PanelDevice device = new PanelDevice(Key) { User = "mgr", Password = "pw" };
        readonly Item panelItem;

        /// <summary>
        /// Sent messages are cleared under their lock so Events sees only this test's events. Area
        /// 1 without part set B, area 2 fully set and unset-locked, zone 1 actuated and zone 2 not
        /// inhibitable are what the menu and icon tests check.
        /// </summary>
        public PluginServerTests()
        {
            Configuration.FilePath = configFile;
            lock (EnvironmentManager.Instance.SentMessages) EnvironmentManager.Instance.SentMessages.Clear();
            panelItem = PanelItem("P1", port, true);
            device.Areas.Add(new DeviceArea { Id = 1, Name = "Office", PartSetBEnabled = false });
            device.Areas.Add(new DeviceArea { Id = 2, Name = "Store", Mode = AreaStatus.Area_FullySet, UnsetLocked = true });
            device.Zones.Add(new DeviceZone { Id = 1, Name = "Door", AreaId = 1, ProcState = (int)SPCProcState.Actuated });
            device.Zones.Add(new DeviceZone { Id = 2, Name = "Window", AreaId = 2, InhibitAllowed = false });
            device.Outputs.Add(new DeviceOutput { Id = 1, Name = "Siren", State = 1 });
        }

        public void Dispose()
        {
            plugin.Close();
            device.Dispose();
            // SecurityAccess.Rights is shared by every test, so the rights one test adds are
            // removed here.
            SecurityAccess.Rights.Clear();
            File.Delete(configFile);
        }

        static Item PanelItem(string name, int port, bool enabled)
        {
            var item = new Item(EnvironmentManager.Instance.MasterSite.ServerId, Guid.Empty, Guid.NewGuid(), name, FolderType.No, SPCPanelKind) { Enabled = enabled };
            item.SetProperty(SPCSettingsKey.LocalIP, "127.0.0.1");
            item.SetProperty(SPCSettingsKey.LocalPort, port.ToString());
            item.SetProperty(SPCSettingsKey.PanelId, port.ToString());
            item.SetProperty(SPCSettingsKey.ManagementUser, "mgr");
            item.SetProperty(SPCSettingsKey.ManagementPassword, "pw");
            item.SetProperty(SPCSettingsKey.EncryptionKey, Key);
            Configuration.Instance.SaveItemConfiguration(PluginId, item);
            return item;
        }

        /// <summary>
        /// Returns null when no child of that kind has the name, and throws when two have it.
        /// </summary>
        Item Child(Guid kind, string name) { return Configuration.Instance.GetItemConfigurations(PluginId, panelItem, kind).SingleOrDefault(i => i.Name == name); }

        string[] Names(Guid kind) { return Configuration.Instance.GetItemConfigurations(PluginId, panelItem, kind).Select(i => i.Name).OrderBy(n => n).ToArray(); }

        /// <summary>Init, the panel behind the check, the device's connection; waits for the children.</summary>
        void Connect()
        {
            plugin.Init();
            PanelTestHelper.StartBehindCheck(plugin._panels[port.ToString()], new SPCMonitorEventSender(panelItem));
            Assert.True(device.Connect(port));
            Assert.True(device.Poll());
            // The Siren icon is set only once the device's configuration has been turned into
            // child items; this wait gets a larger limit than the default.
            Assert.True(WaitUntil(() => Child(SPCOutputKind, "Siren")?.MapIconKey == Icons.Output_Set, 10000));
        }

        /// <summary>Polls until the plug-in has read the device's changed configuration.</summary>
        void Refresh(Func<bool> done)
        {
            // Each check polls the device once first, so a change made on the device or on a
            // stored item is read on one of the following polls.
            Assert.True(WaitUntil(() => { device.Poll(); return done(); }, 15000));
        }

        /// <summary>
        /// Throws unless exactly one menu entry carries the command.
        /// </summary>
        bool Enabled(Item item, string command) { return item.ContextMenu.Single(m => m.Command == command).Enabled; }

        AnalyticsEvent[] Events(string text)
        {
            // Only NewEventCommand messages are kept, and their AnalyticsEvent data is matched on
            // the header message text.
            lock (EnvironmentManager.Instance.SentMessages)
                return EnvironmentManager.Instance.SentMessages.Where(m => m.MessageId == MessageId.Server.NewEventCommand)
                    .Select(m => (AnalyticsEvent)m.Data).Where(e => e.EventHeader.Message == text).ToArray();
        }

        static bool Listening(int port)
        {
            try { using (var c = new System.Net.Sockets.TcpClient()) { c.Connect("127.0.0.1", port); return true; } }
            catch (System.Net.Sockets.SocketException) { return false; }
        }

        [Fact]
        public void Init_starts_a_panel_for_each_enabled_item_refused_activation_logged_Close_stops_it()
        {
            int otherPort = PanelTestHelper.FreePort();
            // A disabled item on a second port gets no panel, which leaves a single entry in
            // _panels.
            PanelItem("Off", otherPort, false);
            plugin.Init();
            Panel panel = Assert.Single(plugin._panels.Values);
            Assert.Equal(port, panel.ListeningPort);
            lock (EnvironmentManager.Instance.Logs)
                Assert.Contains(EnvironmentManager.Instance.Logs, l => l.StartsWith("ERROR") && l.Contains($"Panel {port}: Could not activate FlexEncryptionDll"));

            PanelTestHelper.StartBehindCheck(panel, new SPCMonitorEventSender(panelItem));
            Assert.True(Listening(port));
            plugin.Close();
            // Close empties _panels and the port stops accepting connections.
            Assert.Empty(plugin._panels);
            Assert.False(Listening(port));
        }

        [Fact]
        public void Configuration_creates_children_with_icons_and_menus_then_updates_renames_and_removes()
        {
            Connect();
            Assert.Equal(new[] { "Office", "Store" }, Names(SPCAreaKind));
            Assert.Equal(new[] { "Door", "Window" }, Names(SPCZoneKind));
            Item office = Child(SPCAreaKind, "Office"), store = Child(SPCAreaKind, "Store");
            Assert.Equal(Icons.Area_Unset, office.MapIconKey);
            Assert.Equal(Icons.Area_Fullset, store.MapIconKey);
            // An area's menu lists every AreaCommands name in enum order; the entries are enabled
            // or disabled from the device's state.
            Assert.Equal(Enum.GetNames(typeof(TORDABEX.SPC.Common.Commands.AreaCommands)), office.ContextMenu.Select(m => m.Command));
            Assert.True(Enabled(office, "PartialSetA"));
            // PartialSetB is disabled because area 1 has PartSetBEnabled false, and Unset on Store
            // is disabled by UnsetLocked.
            Assert.False(Enabled(office, "PartialSetB"));
            Assert.True(Enabled(office, "Unset"));
            Assert.False(Enabled(store, "Unset"));
            Assert.True(Enabled(Child(SPCZoneKind, "Door"), "Inhibit"));
            Assert.False(Enabled(Child(SPCZoneKind, "Window"), "Inhibit"));
            // Outputs get no context menu entries.
            Assert.Empty(Child(SPCOutputKind, "Siren").ContextMenu);

            lock (device.StateLock)
            {
                device.Areas[0].Name = "Front office";
                device.Areas[1].Mode = AreaStatus.Area_Unset;
                device.Zones.RemoveAt(1);
                device.Outputs[0].State = 0;
            }
            // The Siren icon turning to Output_Clear marks that the changed configuration has been
            // applied; the other changes are checked after it.
            Refresh(() => Child(SPCOutputKind, "Siren").MapIconKey == Icons.Output_Clear);
            Assert.Equal(new[] { "Front office", "Store" }, Names(SPCAreaKind));
            // A rename keeps the item's ObjectId; the area is updated rather than replaced.
            Assert.Equal(office.FQID.ObjectId, Child(SPCAreaKind, "Front office").FQID.ObjectId);
            Assert.Equal(Icons.Area_Unset, Child(SPCAreaKind, "Store").MapIconKey);
            // The zone removed on the device is removed from the stored children.
            Assert.Equal(new[] { "Door" }, Names(SPCZoneKind));
        }

        [Fact]
        public void Zone_in_armed_area_shows_armed_icon_of_its_type_disarmed_open_input_shows_open()
        {
            Connect();
            // Without a DetectorType the icons are volumetric. Door, actuated in unset area 1,
            // shows Open, and Window, in fully set area 2, shows Armed.
            Assert.Equal(Icons.Zone_Volumetric_Open, Child(SPCZoneKind, "Door").MapIconKey);
            Assert.Equal(Icons.Zone_Volumetric_Armed, Child(SPCZoneKind, "Window").MapIconKey);

            Item window = Child(SPCZoneKind, "Window");
            // The detector type is changed on the stored item, and the icon becomes
            // Zone_Magnetic_Armed after a later refresh.
            window.SetProperty(SPCSettingsKey.DetectorType, DetectorTypes.MagneticContact.ToString());
            Configuration.Instance.SaveItemConfiguration(PluginId, window);
            Refresh(() => Child(SPCZoneKind, "Window").MapIconKey == Icons.Zone_Magnetic_Armed);
        }

        [Fact]
        public void Panel_event_and_connection_loss_each_become_one_vms_event()
        {
            Connect();
            Assert.True(device.SendEvent("<EVENT EV_ID=\"1000\" EV_DESC=\"Intruder alarm\" AREA_ID=\"1\" ZONE_ID=\"1\"/>"));
            Assert.True(WaitUntil(() => Events("Intruder alarm").Length == 1));
            EventHeader header = Events("Intruder alarm")[0].EventHeader;
            Assert.Equal(EVENT_HEADER_TYPE, header.Type);
            // ZONE_ID 1 in the panel event is resolved to the Door zone item as the event source.
            Assert.Equal("Door", header.Source.Name);

            // Shortening the watchdog interval makes it report the lost connection.
            plugin._panels[port.ToString()]._timerConnection.Interval = 100; // the watchdog's time, shortened
            string loss = SPCEventTranslator.GetEventName(SPCState.Panel_Disconnected);
            Assert.True(WaitUntil(() => Events(loss).Length == 1));
            System.Threading.Thread.Sleep(300);
            // After 300 ms each event still appears once; the loss event's source is the panel
            // item.
            Assert.Single(Events(loss));
            Assert.Single(Events("Intruder alarm"));
            Assert.Equal(panelItem.FQID.ObjectId, Events(loss)[0].EventHeader.Source.FQID.ObjectId);
        }

        [Fact]
        public void Rule_actions_are_defined_from_the_resources_and_change_the_device()
        {
            var actions = new SPCActionManager(plugin);
            var texts = new ResourceManager("SPCMonitor.Properties.Resources", typeof(SPCMonitorDefinition).Assembly);
            var definitions = actions.GetActionDefinitions();
            // Each of the 18 definitions takes its texts from resources named after it, with
            // _SelectionText, _DescriptionText and _DefaultText appended.
            Assert.Equal(18, definitions.Count);
            Assert.All(definitions, d =>
            {
                Assert.Equal(texts.GetString(d.Name + "_SelectionText"), d.SelectionText);
                Assert.Equal(texts.GetString(d.Name + "_DescriptionText"), d.DescriptionText);
                Assert.Equal(texts.GetString(d.Name + "_DefaultText"), d.ActionItemKind.DefaultText);
            });

            // Set before Connect, when nothing else touches the device yet, so no lock is taken.
            device.BellsSounding = true;
            Connect();
            Action<Guid, Item> run = (id, item) => actions.ExecuteAction(id, new Collection<FQID> { item.FQID }, null);
            run(ActionsManager.Action_Area_FullSet, Child(SPCAreaKind, "Office"));
            run(ActionsManager.Action_Zone_Inhibit, Child(SPCZoneKind, "Door"));
            run(ActionsManager.Action_Output_Clear, Child(SPCOutputKind, "Siren"));
            run(ActionsManager.Action_Panel_SilenceBells, panelItem);
            // The test waits on the last two effects, then checks the area and zone changes under
            // the lock.
            Assert.True(WaitUntil(() => { lock (device.StateLock) return device.Outputs[0].State == 0 && !device.BellsSounding; }));
            lock (device.StateLock)
            {
                Assert.Equal(AreaStatus.Area_FullySet, device.Areas[0].Mode);
                Assert.True(device.Zones[0].Inhibited);
            }
        }

        [Fact]
        public void Map_command_runs_for_a_user_with_write_rights_else_only_that_users_side_panel_is_told()
        {
            // S-OP may read and write; S-VIEW may only read.
            SecurityAccess.Rights["S-OP"] = new System.Collections.Generic.HashSet<string> { "GENERIC_READ", "GENERIC_WRITE" };
            SecurityAccess.Rights["S-VIEW"] = new System.Collections.Generic.HashSet<string> { "GENERIC_READ" };
            Connect();
            MessageCommunication communication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            lock (communication.TransmittedMessages) communication.TransmittedMessages.Clear();
            Func<string, FQID> user = sid => new FQID { Kind = Kind.User, ObjectIdString = sid };

            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand, "FullSet"), Child(SPCAreaKind, "Office").FQID, user("S-OP"));
            lock (device.StateLock) Assert.Equal(AreaStatus.Area_FullySet, device.Areas[0].Mode);
            // The command from the user with write rights changes the device and sends nothing to
            // clients.
            Assert.Empty(communication.TransmittedMessages);

            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand, "Inhibit"), Child(SPCZoneKind, "Door").FQID, user("S-VIEW"));
            // The read-only user is sent one MessageForClientId carrying their SID and a text
            // containing "Inhibit (Door)".
            Message told = Assert.Single(communication.TransmittedMessages);
            Assert.Equal(MessageForClientId, told.MessageId);
            var data = (System.Collections.Generic.Dictionary<string, object>)told.Data;
            Assert.Equal("S-VIEW", data["ClientMessageUserSID"]);
            Assert.Contains("Inhibit (Door)", (string)data["ClientMessageText"]);
            System.Threading.Thread.Sleep(300);
            // After 300 ms the refused inhibit has still not reached the device.
            lock (device.StateLock) Assert.False(device.Zones[0].Inhibited);
        }
    }
}
