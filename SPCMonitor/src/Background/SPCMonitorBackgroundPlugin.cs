/*
 * Runs in the event server service and keeps one Panel connection per enabled panel item, keyed by
 * the panel's id in _panels. Init starts every enabled panel and registers for trigger commands.
 * Each panel's connect and update events lead to a configuration read on a task. That read
 * rewrites the area, zone and output child items with their icons and context menus, and the
 * panel's alerts set the panel icon. Map commands arrive as trigger messages, are checked against
 * the user's rights and go to SendCommandToPanel, which other callers may use as well. Close
 * unregisters the receiver and stops every panel.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;

using TORDABEX.Utils;
using TORDABEX.SPC;
using TORDABEX.SPC.Common.Commands;
using TORDABEX.SPC.Common.Config;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Entities;
using FleXMLCommands = TORDABEX.SPC.FleXML.Commands;

[assembly: InternalsVisibleTo("TORDABEX.SPC.Tests")]

namespace SPCMonitor.Background
{
    /// <summary>
    /// Server side of the plug-in: one Panel per enabled panel item, the panel's configuration
    /// kept as child items, map commands of areas and zones, and commands from rule actions.
    /// </summary>
    public class SPCMonitorBackgroundPlugin : BackgroundPlugin
    {
        private const string LOCATION = "SPCMonitor BG";
        /// <summary>
        /// StartPanel writes this dictionary, and connection threads, tasks and message handlers
        /// read it, hence the concurrent type. It is internal so the test assembly named in
        /// InternalsVisibleTo can reach it.
        /// </summary>
        internal readonly ConcurrentDictionary<string, Panel> _panels = new ConcurrentDictionary<string, Panel>();
        // Panels whose configuration is being read: a poll arriving meanwhile is not queued again.
        private readonly ConcurrentDictionary<string, bool> _busy = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Holds the token from RegisterReceiver, kept so that Close can unregister it.
        /// </summary>
        private object _triggerReceiver;
        private MessageCommunication _messageCommunication;

        public override Guid Id
        {
            get { return SPCCommonDefinitions.BackgroundPlugin; }
        }

        public override string Name
        {
            get { return "SPCMonitor BackgroundPlugin"; }
        }

        public override List<EnvironmentType> TargetEnvironments
        {
            // The plug-in is loaded only in the service environment.
            get { return new List<EnvironmentType> { EnvironmentType.Service }; }
        }

        public override void Init()
        {
            // The message manager is started before Get so that _messageCommunication can later
            // send client messages. SendMessageToClient still tolerates it being null.
            MessageCommunicationManager.Start(EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication = MessageCommunicationManager.Get(EnvironmentManager.Instance.MasterSite.ServerId);
            // The filter lets only TriggerCommand messages reach TriggerReceiver.
            _triggerReceiver = EnvironmentManager.Instance.RegisterReceiver(TriggerReceiver, new MessageIdFilter(MessageId.Control.TriggerCommand));

            foreach (Item panelItem in Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, null, SPCCommonDefinitions.SPCPanelKind))
            {
                // A disabled panel gets no connection, but its items stay in the configuration.
                if (!panelItem.Enabled)
                    continue;
                try
                {
                    // Each panel starts inside its own try. One with a bad setting, such as a
                    // LocalPort that int.Parse rejects, is logged, and the others still start.
                    StartPanel(panelItem);
                }
                catch (Exception ex)
                {
                    Logger.LogException(GetType(), LOCATION, ex, true);
                }
            }
        }

        public override void Close()
        {
            if (_triggerReceiver != null)
                EnvironmentManager.Instance.UnRegisterReceiver(_triggerReceiver);
            _triggerReceiver = null;

            // Each panel gets its Stop before the dictionary is emptied.
            foreach (Panel panel in _panels.Values)
                panel.Stop();
            _panels.Clear();
        }

        private void StartPanel(Item panelItem)
        {
            // The port setting must parse as an integer; otherwise int.Parse throws and Init logs
            // the failure.
            Panel panel = new Panel(panelItem.Name, panelItem.GetProperty(SPCSettingsKey.LocalIP), int.Parse(panelItem.GetProperty(SPCSettingsKey.LocalPort)),
                panelItem.GetProperty(SPCSettingsKey.ManagementUser), panelItem.GetProperty(SPCSettingsKey.ManagementPassword), panelItem.GetProperty(SPCSettingsKey.EncryptionKey));

            panel.SendMessageToLog += (isError, message) => EnvironmentManager.Instance.Log(isError, LOCATION, message);
            // A new connection and an update request both lead to a fresh read of the
            // configuration.
            panel.ConnectionEstablished += Panel_ReadConfiguration;
            panel.UpdateConfiguration += Panel_ReadConfiguration;
            panel.ConfigurationObtained += Panel_ConfigurationObtained;
            panel.AlertsUpdated += Panel_AlertsUpdated;
            // The panel is registered before Start, so events raised as soon as it starts find it
            // in _panels. An existing entry with the same id is replaced.
            _panels[panel.PanelId] = panel;

            EnvironmentManager.Instance.Log(false, LOCATION, $"Starting panel {panelItem.Name} on port {panel.PanelId}");
            // The sender gets the panel item so that its events can point at the panel's children.
            panel.Start(new SPCMonitorEventSender(panelItem));
        }

        /// <summary>
        /// Raised on the connection's thread, which also delivers the replies GetConfig waits for,
        /// so the configuration and the alerts are read on a task of their own.
        /// </summary>
        private void Panel_ReadConfiguration(string panelId)
        {
            Panel panel;
            // TryAdd fails while a read of the same panel is still running, so overlapping polls
            // collapse into the read already in progress. Ids not in _panels are ignored.
            if (!_panels.TryGetValue(panelId, out panel) || !_busy.TryAdd(panelId, true))
                return;

            Task.Run(() =>
            {
                try
                {
                    // Alerts are read only after a configuration has come back; a null from
                    // GetConfig ends the attempt.
                    if (panel.GetConfig() != null)
                        panel.GetAlerts();
                }
                catch (Exception ex)
                {
                    Logger.LogException(GetType(), LOCATION, ex, true);
                }
                finally
                {
                    // The flag is removed in finally, so even a failed read lets the next poll
                    // start another one.
                    _busy.TryRemove(panelId, out _);
                }
            });
        }

        private void Panel_ConfigurationObtained(PanelConfiguration panelCfg)
        {
            // The result is matched to its panel item by panel id. When there is no such item,
            // nothing is stored.
            Item panelItem = BGHelper.GetPanelItemFromId(panelCfg.PanelId);
            if (panelItem == null)
            {
                Logger.LogError(GetType(), $"[{LOCATION}]: No panel item for panel {panelCfg.PanelId}.");
                return;
            }

            // Areas go first: a zone's icon depends on the stored mode of its area.
            List<Item> areas = UpdateChildren(panelItem, panelCfg.Areas, SPCCommonDefinitions.SPCAreaKind, SPCCommonDefinitions.Icons.Area_Unknown, typeof(AreaCommands));
            List<Item> zones = UpdateChildren(panelItem, panelCfg.Zones, SPCCommonDefinitions.SPCZoneKind, SPCCommonDefinitions.Icons.Zone_Volumetric_Unknown, typeof(ZoneCommands));
            List<Item> outputs = UpdateChildren(panelItem, panelCfg.Outputs, SPCCommonDefinitions.SPCOutputKind, SPCCommonDefinitions.Icons.Output_Clear, null);

            // Icons are set on the fresh item lists before the single save below writes them.
            BGHelper.UpdateAllIconsFromConfig(panelCfg, areas, zones, outputs);

            // Icons and context menus are kept with the items.
            foreach (Item item in areas.Concat(zones).Concat(outputs))
                Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, item);
        }

        /// <summary>
        /// Brings the children of one kind in line with the panel and returns them, each area and
        /// zone with the map commands of its kind.
        /// </summary>
        private List<Item> UpdateChildren(Item panelItem, ConcurrentDictionary<int, ISPCItemData> data, Guid kind, Guid defaultIconKey, Type commands)
        {
            // Reads the children before any change. The three BGHelper calls compare this list
            // with the panel's data to update, add and remove items.
            List<Item> existing = Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, panelItem, kind);
            BGHelper.UpdateStatusExistingChildrenItems(data, existing);
            BGHelper.SaveNewChildrenItems(panelItem.FQID.ObjectId, data, existing, kind, defaultIconKey);
            // A status update whose request failed leaves its list empty: that is no sign the
            // panel lost all its items.
            if (data.Count > 0)
                BGHelper.RemoveNonExistingChildrenItems(data, existing);

            // Reads the children again, so the returned list holds the items just added and none
            // of those just removed.
            List<Item> items = Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, panelItem, kind);
            if (commands != null)
            {
                foreach (Item item in items)
                {
                    // The menu lists every name in the commands enum, each labelled with the
                    // translation of MENU_ plus that name; for ArmForced the key is
                    // MENU_ArmForced. Outputs pass null and get no menu.
                    item.ContextMenu = new Collection<MapAlarmContextMenu>(Enum.GetNames(commands)
                        .Select(c => new MapAlarmContextMenu { Command = c, DisplayName = Translator.Translate("MENU_" + c) }).ToList());
                }
            }
            return items;
        }

        /// <summary>
        /// The panel's icon shows how many alerts it has.
        /// </summary>
        private void Panel_AlertsUpdated(PanelAlerts oldAlerts)
        {
            Panel panel;
            Item panelItem = BGHelper.GetPanelItemFromId(oldAlerts.PanelId);
            // Nothing changes unless both the panel item and the running panel exist.
            if (panelItem == null || !_panels.TryGetValue(oldAlerts.PanelId, out panel))
                return;

            // The count comes from the panel's current alerts, not from oldAlerts.
            int count = panel._alerts.Count;
            // Zero alerts gives Panel_Connected, and more than 9 gives Panel_WithAlerts_A_Lot.
            // From 1 to 9 the state steps along from Panel_WithAlerts_One, so 3 alerts gives
            // Panel_WithAlerts_One + 2, the state two places after it.
            SPCState state = count == 0 ? SPCState.Panel_Connected
                : count > 9 ? SPCState.Panel_WithAlerts_A_Lot
                : SPCState.Panel_WithAlerts_One + (count - 1);
            SPCIconManager.ChangeIconStatus(panelItem, state, SPCItemTypes.Panel);
        }

        /// <summary>
        /// A map command on an area or zone: carried out when the user may, else that user is told.
        /// </summary>
        private object TriggerReceiver(Message message, FQID destination, FQID sender)
        {
            try
            {
                // Only area and zone destinations take map commands here; any other destination is
                // ignored.
                if (destination == null || (destination.Kind != SPCCommonDefinitions.SPCAreaKind && destination.Kind != SPCCommonDefinitions.SPCZoneKind))
                    return null;

                // The command name travels as the message's data, and data that is not a string is
                // ignored.
                string command = message.Data as string;
                Item item = Configuration.Instance.GetItemConfiguration(SPCCommonDefinitions.PluginId, destination.Kind, destination.ObjectId);
                if (command == null || item == null)
                    return null;

                // Only a sender of kind User supplies an SID; otherwise ValidatePermission is
                // called with null.
                string userSID = (sender != null && sender.Kind == Kind.User) ? sender.ObjectIdString : null;
                if (!BGHelper.ValidatePermission(item, command, userSID))
                {
                    SendMessageToClient(userSID, $"{Translator.Translate("MSG_COMMAND_NOT_AUTHORIZED")}: {command} ({item.Name})");
                    return null;
                }

                // The parent of the area or zone is its panel item, which holds the panel id,
                // address and management password used for the command.
                Item panelItem = item.GetParent();
                string strError;
                // No command parameter is sent. The error text is not used further here, because
                // SendCommandToPanel logs it already.
                SendCommandToPanel(destination.Kind, panelItem.GetProperty(SPCSettingsKey.PanelId), panelItem.GetProperty(SPCSettingsKey.LocalIP),
                    panelItem.GetProperty(SPCSettingsKey.ManagementPassword), item.GetProperty(SPCSettingsKey.Area_Zone_Output_Id), command, string.Empty, out strError);
            }
            catch (Exception ex)
            {
                Logger.LogException(GetType(), LOCATION, ex, true);
            }
            // Null is returned on every path, including after a caught exception.
            return null;
        }

        private void SendMessageToClient(string userSID, string text)
        {
            // One key carries the user's SID and the other the text; with a null SID, the user
            // entry is null.
            var data = new Dictionary<string, object>
            {
                { "ClientMessageUserSID", userSID },
                { "ClientMessageText", text }
            };
            // Nothing is sent while _messageCommunication is null.
            _messageCommunication?.TransmitMessage(new Message(SPCCommonDefinitions.MessageForClientId, data), null, null, null);
        }

        /// <summary>
        /// Sends a panel, area, zone or output command to the running panel with the FleXML method
        /// that command needs. strError tells why nothing was sent, or holds the error codes that a
        /// panel command or a forced area arm gives back; other area, zone and output commands give
        /// nothing back and leave it null.
        /// </summary>
        public void SendCommandToPanel(Guid itemKind, string panelId, string panelIP, string panelPin, string programZoneId, string command, string commandParameter, out string strError)
        {
            strError = null;
            Panel panel;
            // A null id, or a panel not in _panels, ends the call with an error and sends no
            // command.
            if (panelId == null || !_panels.TryGetValue(panelId, out panel))
            {
                strError = $"Panel {panelId} is not running";
                Logger.LogError(GetType(), $"[{LOCATION}]: {strError}; command {command} not sent.");
                return;
            }

            // A null PIN is sent as an empty password.
            string password = panelPin ?? string.Empty;
            Dictionary<string, string> errors = null;
            if (itemKind == SPCCommonDefinitions.SPCPanelKind)
            {
                // Enum.Parse throws ArgumentException for a name the enum does not define; in
                // TriggerReceiver that exception is caught and logged.
                PanelCommands cmd = (PanelCommands)Enum.Parse(typeof(PanelCommands), command);
                string method;
                // Each panel command picks its FleXML method, and any command without a case of
                // its own falls to CMD_AREA_CHANGE_MODE.
                switch (cmd)
                {
                    case PanelCommands.SilenceAllBells:
                        method = FleXMLCommands.Intrusion.CMD_SILENCE_ALL_BELLS.ToString();
                        break;
                    case PanelCommands.SetDateAndTime:
                        method = FleXMLCommands.System.CMD_SET_CLOCK.ToString();
                        break;
                    case PanelCommands.ClearAllAlerts:
                        method = FleXMLCommands.System.CMD_CLEAR_ALL_ALERTS.ToString();
                        break;
                    case PanelCommands.ArmForced:
                        method = FleXMLCommands.Intrusion.CMD_GET_AREA_CHANGE_MODE_STATUS.ToString();
                        break;
                    default:
                        method = FleXMLCommands.Intrusion.CMD_AREA_CHANGE_MODE.ToString();
                        break;
                }
                // The panel id is passed as the target, with no parameter. The returned error
                // codes become strError below.
                errors = panel.ActPanel(cmd, panelId, string.Empty, password, method);
            }
            else if (itemKind == SPCCommonDefinitions.SPCAreaKind)
            {
                AreaCommands cmd = (AreaCommands)Enum.Parse(typeof(AreaCommands), command);
                // programZoneId must be the area's numeric id, or int.Parse throws. Only the
                // forced arm collects the returned codes.
                if (cmd == AreaCommands.ArmForced)
                    errors = panel.ActAreaForced(int.Parse(programZoneId), cmd, string.Empty, password, FleXMLCommands.Intrusion.CMD_GET_AREA_CHANGE_MODE_STATUS.ToString());
                else
                    panel.ActArea(int.Parse(programZoneId), cmd, string.Empty, password, FleXMLCommands.Intrusion.CMD_AREA_CHANGE_MODE.ToString());
            }
            else if (itemKind == SPCCommonDefinitions.SPCZoneKind)
            {
                // programZoneId must be the zone's numeric id, or int.Parse throws.
                panel.ActZone(int.Parse(programZoneId), (ZoneCommands)Enum.Parse(typeof(ZoneCommands), command), string.Empty, password, FleXMLCommands.Intrusion.CMD_ZONE_CONTROL.ToString());
            }
            else if (itemKind == SPCCommonDefinitions.SPCOutputKind)
            {
                panel.ActOutput(int.Parse(programZoneId), (OutputCommands)Enum.Parse(typeof(OutputCommands), command), string.Empty, password, FleXMLCommands.Output.CMD_MG_CONTROL.ToString());
            }
            else
            {
                strError = $"Item kind {itemKind} takes no commands";
            }

            // Codes are joined as key=value pairs separated by ';', so a code A with the value B
            // becomes A=B.
            if (errors != null)
                strError = string.Join(";", errors.Select(e => e.Key + "=" + e.Value));
            // Every error is logged here as well as returned, including the not-running and
            // unknown-kind cases.
            if (strError != null)
                EnvironmentManager.Instance.Log(true, LOCATION, $"Command {command} on panel {panelId}: {strError}");
        }
    }
}
