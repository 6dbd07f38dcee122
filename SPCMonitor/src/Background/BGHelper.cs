/*
 * Keeps the management-side items of a security panel (areas, zones, outputs, keypads and
 * expanders) in line with status data received from the panel, and derives each item's map icon
 * and context-menu state from that data. Received data arrives as dictionaries from item id to
 * ISPCItemData. SaveNewChildrenItems and UpdateStatusExistingChildrenItems merge those properties
 * onto Item objects. UpdateAllIconsFromConfig walks a whole PanelConfiguration to refresh icons
 * and menus and raise EventServerControl notifications. GetIconKeyFromStatus reads properties from
 * both the item and the received data, so an item's properties must be copied onto it before its
 * icon is computed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Data;

using TORDABEX.Utils;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Config;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Entities;
using TORDABEX.SPC.Common.Commands;
using System.Windows.Controls;
using VideoOS.Platform.Admin;

namespace SPCMonitor.Background
{
    /// <summary>
    /// Every member is static and the only field is the LOCATION constant, so the class keeps
    /// nothing between calls. All state lives in the Item objects callers pass in and in what
    /// Configuration.Instance and SecurityAccess hold.
    /// </summary>
    class BGHelper
    {
        /// <summary>
        /// Tag placed in log messages. Several messages below spell out the same text literally
        /// instead of using it, so changing this value does not change those.
        /// </summary>
        private const string LOCATION = "SPCMonitor BG";
        /// <summary>
        /// Finds the panel item whose PanelId property equals panelId by scanning every configured
        /// item of the panel kind. The loop does not stop at a match, so when several panels share
        /// an id, the last one returned by GetItemsByKind wins. No match gives null, and any
        /// exception during the lookup is logged and also gives null, so callers cannot tell the
        /// two apart.
        /// </summary>
        public static Item GetPanelItemFromId(string panelId)
        {
            try
            {
                // Get existing Panel item:
                Item item = null;
                foreach (Item panelItem in Configuration.Instance.GetItemsByKind(SPCCommonDefinitions.SPCPanelKind))
                {
                    // String == compares by value, so the id must match exactly, including case
                    // and whitespace.
                    if (panelItem.GetProperty(SPCSettingsKey.PanelId) == panelId)
                    {
                        item = panelItem;
                    }
                }

                return item;
            }
            catch (Exception ex)
            {
                Logger.LogException(typeof(BGHelper), LOCATION, ex, true);

                return null;
            }
        }

        /// <summary>
        /// Deletes every existing child item whose id no longer appears among the keys of newItems,
        /// removing both its saved configuration and its security registration. For example, with
        /// newItems keys {1, 2} and existing items with ids 1, 2 and 3, only item 3 is deleted.
        /// Items whose Area_Zone_Output_Id yields no integer are logged and kept. The existingItems
        /// list itself is not changed, so indexing by i stays valid while items are deleted.
        /// </summary>
        public static void RemoveNonExistingChildrenItems(ConcurrentDictionary<int, ISPCItemData> newItems, List<Item> existingItems)
        {
            for (int i = 0; i < existingItems.Count; i++)
            {
                Item item = existingItems[i];

                int? itemIdInt = item.GetPropertyAsInt(SPCSettingsKey.Area_Zone_Output_Id);
                if (itemIdInt.HasValue)
                {
                    if (!newItems.Keys.Contains(itemIdInt.Value))
                    {
                        // Deletion happens at once inside the loop and nothing here catches
                        // exceptions, so a failure partway leaves the items handled before it
                        // already deleted.
                        Configuration.Instance.DeleteItemConfiguration(SPCCommonDefinitions.PluginId, item);
                        SecurityAccess.UnregisterItem(item);
                    }
                }
                else
                    Logger.LogError(typeof(BGHelper), $"[{LOCATION}]: Item {item.Name} does not have property {SPCSettingsKey.Area_Zone_Output_Id}.");
            }
        }

        /// <summary>
        /// Chooses the map icon key for an item from its kind, its own properties and Enabled flag,
        /// and the received status in value. Areas and outputs return a fixed icon key, while zones
        /// and expanders go through SPCIconManager.ChangeIconStatus and then read a key back from
        /// an item's MapIconKey. Whenever no branch decides, and whenever any exception occurs,
        /// defaultIconKey is returned unchanged, so callers pass the icon they want as the
        /// fallback.
        /// </summary>
        public static Guid GetIconKeyFromStatus(Item item, ISPCItemData value, Guid defaultIconKey)
        {
            try
            {
                // The kind tests below are separate ifs, not else-ifs. An item has one kind, so at
                // most one region runs, and a region that decides nothing falls through to the
                // final return of defaultIconKey.
                Guid kind = item.FQID.Kind;
                int responseStatus;

                #region Check status for Area
                if (kind == SPCCommonDefinitions.SPCAreaKind)
                {
                    // The item's own Enabled flag wins over any received MODE: a disabled area
                    // shows Area_Disabled whatever the panel reports.
                    if (!item.Enabled)
                    {
                        return SPCCommonDefinitions.Icons.Area_Disabled;
                    }
                    else
                    {
                        // MODE must be present, numeric and a defined AreaStatus value. Otherwise,
                        // for example with MODE "x" or a number outside the enum, the area keeps
                        // defaultIconKey. A defined value other than the four cased below also
                        // falls through to defaultIconKey.
                        if (value.Properties.ContainsKey("MODE") && int.TryParse(value.Properties["MODE"], out responseStatus) && Enum.IsDefined(typeof(AreaStatus), responseStatus))
                        {
                            AreaStatus responseAreaStatus = (AreaStatus)responseStatus;
                            switch (responseAreaStatus)
                            {
                                case AreaStatus.Area_Unset:
                                    return SPCCommonDefinitions.Icons.Area_Unset;
                                case AreaStatus.Area_SetA:
                                    return SPCCommonDefinitions.Icons.Area_Partset_A;
                                case AreaStatus.Area_SetB:
                                    return SPCCommonDefinitions.Icons.Area_Partset_B;
                                case AreaStatus.Area_FullySet:
                                    return SPCCommonDefinitions.Icons.Area_Fullset;
                                default:
                                    break;
                            }
                        }
                    }
                }
                #endregion

                #region Check status for Zone
                if (kind == SPCCommonDefinitions.SPCZoneKind)
                {
                    // A zone with no DetectorType property uses the configured default detector
                    // type. A stored value that Enum.Parse cannot parse makes it throw, and the
                    // outer catch then returns defaultIconKey.
                    DetectorTypes type = item.GetProperty(SPCSettingsKey.DetectorType) == null ? SPCSettings.Default.DefaultDetectorType : (DetectorTypes)Enum.Parse(typeof(DetectorTypes), item.GetProperty(SPCSettingsKey.DetectorType));

                    // LOGIC_INPUT equal to "7" marks the zone as Zone_Disabled regardless of STATUS, so
                    // this test runs before any status parsing.
                    if (Check_Property_LogicInput(value))
                    {
                        // The icon change is applied to the item first and the key is then read
                        // back from item.MapIconKey, so the returned key is whatever
                        // ChangeIconStatus left there.
                        SPCIconManager.ChangeIconStatus(item, SPCState.Zone_Disabled, type);
                        defaultIconKey = item.MapIconKey;
                        return defaultIconKey;
                    }
                    else
                    {
                        // Same gate as for areas: STATUS must be numeric and a defined
                        // ZoneStatusAsGetStatusCommand value, or the zone keeps defaultIconKey.
                        if (value.Properties.ContainsKey("STATUS") && int.TryParse(value.Properties["STATUS"], out responseStatus) && Enum.IsDefined(typeof(ZoneStatusAsGetStatusCommand), responseStatus))
                        {
                            ZoneStatusAsGetStatusCommand responseZoneStatus = (ZoneStatusAsGetStatusCommand)responseStatus;
                            // Check if Area is armed or not
                            bool areaIsArmed = false;
                            // Only areas under the zone's own parent are searched, so AREA_ID is
                            // matched within that parent only.
                            List<Item> areas = Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, item.GetParent(), SPCCommonDefinitions.SPCAreaKind);
                            Item areaItem = null;

                            // The zone and each area are compared on their AREA_ID property as
                            // strings. If the zone has no AREA_ID or no area matches, the area
                            // counts as disarmed.
                            if (item.Properties.ContainsKey("AREA_ID") && areas.Any(x => x.Properties["AREA_ID"] == item.Properties["AREA_ID"]))
                            {
                                areaItem = areas.First(x => x.Properties["AREA_ID"] == item.Properties["AREA_ID"]);
                                // Any MODE other than the string form of AreaStatus.Area_Unset counts
                                // as armed. This includes values that are not defined AreaStatus
                                // members. An area without MODE counts as disarmed.
                                if (areaItem.Properties.ContainsKey("MODE") && (areaItem.Properties["MODE"] != ((int)AreaStatus.Area_Unset).ToString()))
                                    areaIsArmed = true;
                            }

                            // A null state means no decision, so the zone region ends without a
                            // return and the method falls through to defaultIconKey.
                            SPCState? NewState = GetIconFromProcState(areaIsArmed, item, responseZoneStatus, value, type);
                            if (NewState.HasValue)
                            {
                                // Found Icon for item given Area and zone state
                                SPCIconManager.ChangeIconStatus(item, NewState.Value, type);
                                defaultIconKey = item.MapIconKey;
                                return defaultIconKey;
                            }
                        }
                    }
                }
                #endregion

                #region Check status for Output
                // Outputs use the XBusItemOutputDisconnected property stored on the item, not on
                // the received data. A missing property or "true" gives Output_Unknown, and only
                // the exact string "false" lets the received STATE choose the icon. Any other
                // text, such as "False", falls through to defaultIconKey. UpdateAllIconsFromConfig
                // writes "false" when the property is missing, so outputs refreshed there reach
                // the STATE check.
                if (kind == SPCCommonDefinitions.SPCOutputKind)
                {
                    // Check If it is a logical output
                    if (!item.Properties.ContainsKey(SPCSettingsKey.XBusItemOutputDisconnected.ToString()) || (item.Properties.ContainsKey(SPCSettingsKey.XBusItemOutputDisconnected.ToString()) && item.Properties[SPCSettingsKey.XBusItemOutputDisconnected.ToString()] == "true"))
                    {
                        return SPCCommonDefinitions.Icons.Output_Unknown;
                    }
                    else if (item.Properties.ContainsKey(SPCSettingsKey.XBusItemOutputDisconnected.ToString()) && item.Properties[SPCSettingsKey.XBusItemOutputDisconnected.ToString()] == "false" && value.Properties.ContainsKey("STATE") && int.TryParse(value.Properties["STATE"], out responseStatus) && Enum.IsDefined(typeof(OutputState), responseStatus))
                    {
                        // OutputState values other than Clear and Set, though defined, return
                        // defaultIconKey.
                        OutputState responseOutputState = (OutputState)responseStatus;
                        switch (responseOutputState)
                        {
                            case OutputState.Clear:
                                return SPCCommonDefinitions.Icons.Output_Clear;

                            case OutputState.Set:
                                return SPCCommonDefinitions.Icons.Output_Set;

                            default:
                                break;
                        }
                    }
                }
                #endregion

                #region Check status for Expander
                // A disabled expander returns Expander_Unknown at once. An enabled one is first
                // set to Expander_Idle, then its assigned zone and output lists from the received
                // data are checked. If neither list produces a return, the method still returns
                // defaultIconKey rather than the idle key just applied.
                if (kind == SPCCommonDefinitions.SPCExpanderKind)
                {
                    if (!item.Enabled)
                    {
                        return SPCCommonDefinitions.Icons.Expander_Unknown;
                    }
                    else if (item.Enabled)
                    {
                        SPCIconManager.ChangeIconStatus(item, SPCState.Expander_Idle, SPCItemTypes.Expander);
                    }

                    // ==== Get zone list
                    string zoneList = string.Empty;
                    string outputList = string.Empty;
                    // XBusItemZonesAssigned and XBusItemOutputsAssigned are read from the received
                    // data and hold ids separated by ";". A missing or empty value leaves that
                    // list empty, and its check below is skipped.
                    if (value.Properties.ContainsKey(SPCSettingsKey.XBusItemZonesAssigned.ToString()))
                    {
                        if (!string.IsNullOrEmpty(value.Properties[SPCSettingsKey.XBusItemZonesAssigned.ToString()]))
                            zoneList = value.Properties[SPCSettingsKey.XBusItemZonesAssigned.ToString()];
                    }
                    if (value.Properties.ContainsKey(SPCSettingsKey.XBusItemOutputsAssigned.ToString()))
                    {
                        if (!string.IsNullOrEmpty(value.Properties[SPCSettingsKey.XBusItemOutputsAssigned.ToString()]))
                            outputList = value.Properties[SPCSettingsKey.XBusItemOutputsAssigned.ToString()];
                    }

                    // Check zone list
                    if (!string.IsNullOrEmpty(zoneList) && !zoneList.EndsWith(";"))
                    {
                        zoneList += ";";

                        var ids = zoneList.Split(';');
                        List<Item> zones = Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, item.GetParent(), SPCCommonDefinitions.SPCZoneKind);

                        // STATUS and PROC_STATE come from the expander's received data, not from
                        // each zone's own status, so a matched zone gets the state derived from
                        // the expander's values.
                        if (value.Properties.ContainsKey("STATUS") && int.TryParse(value.Properties["STATUS"], out responseStatus) && Enum.IsDefined(typeof(ZoneStatusAsGetStatusCommand), responseStatus))
                        {
                            // Zone icons here change only when PROC_STATE is a defined Actuated,
                            // Tamper or Normal value. Otherwise no zone is touched.
                            SPCProcState? procState = GetProcState(value);
                            if (procState.HasValue)
                            {
                                // Check that all zone's areas are disarmed
                                bool areaIsArmed = false;

                                foreach (var id in ids)
                                {
                                    foreach (var zone in zones)
                                    {
                                        string zid = SPCExtensions.GetProperty(zone, SPCSettingsKey.Area_Zone_Output_Id);
                                        if (!string.IsNullOrEmpty(id))
                                        {
                                            // Ids compare as exact strings, so a list entry " 5"
                                            // or "05" does not match a zone whose id is "5".
                                            if (zid.Equals(id))
                                            {
                                                DetectorTypes type = zone.GetProperty(SPCSettingsKey.DetectorType) == null ? SPCSettings.Default.DefaultDetectorType : (DetectorTypes)Enum.Parse(typeof(DetectorTypes), SPCExtensions.GetProperty(zone, SPCSettingsKey.DetectorType));

                                                ZoneStatusAsGetStatusCommand responseZoneStatus = (ZoneStatusAsGetStatusCommand)responseStatus;
                                                if (procState.HasValue)
                                                {
                                                    // The expander item, not the zone, is passed in, so
                                                    // the expander's Enabled flag is what can yield
                                                    // Zone_Disabled. The first matching zone gets the
                                                    // new icon and the method returns the expander's own
                                                    // MapIconKey. Later zones in the list and the whole
                                                    // output list are then not processed.
                                                    SPCState? NewState = GetIconFromProcState(areaIsArmed, item, responseZoneStatus, value, type);
                                                    if (NewState.HasValue)
                                                    {
                                                        SPCIconManager.ChangeIconStatus(zone, NewState.Value, type);
                                                        defaultIconKey = item.MapIconKey;
                                                        return defaultIconKey;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(outputList) && !outputList.EndsWith(";"))
                    {
                        outputList += ";";

                        var ids = outputList.Split(';');
                        List<Item> outputs = Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, item.GetParent(), SPCCommonDefinitions.SPCOutputKind);

                        foreach (var id in ids)
                        {
                            foreach (var output in outputs)
                            {
                                string zid = SPCExtensions.GetProperty(output, SPCSettingsKey.Area_Zone_Output_Id);
                                if (!string.IsNullOrEmpty(id))
                                {
                                    // Only the first output found from the list is changed, always
                                    // to Output_Unknown whatever the received data, and that
                                    // output's MapIconKey is returned as the expander's key.
                                    if (zid.Equals(id))
                                    {
                                        SPCIconManager.ChangeIconStatus(output, SPCState.Output_Unknown, SPCItemTypes.Output);
                                        defaultIconKey = output.MapIconKey;
                                        return defaultIconKey;
                                    }
                                }
                            }
                        }
                    }
                }
                #endregion

                #region Check status for Keypad
                if (kind == SPCCommonDefinitions.SPCKeypadKind)
                {
                    // An enabled keypad takes Keyboard_Idle. A disabled one keeps the caller's
                    // defaultIconKey, since no disabled-keypad icon is chosen here.
                    if (item.Enabled)
                        defaultIconKey = SPCCommonDefinitions.Icons.Keyboard_Idle;
                }
                #endregion
            }
            catch (Exception )
            {
                return defaultIconKey;
            }

            return defaultIconKey;
        }

        /// <summary>
        /// Maps PROC_STATE to SPCProcState for Actuated, Tamper and Normal. A missing, non-numeric
        /// or undefined value gives null.
        /// </summary>
        private static SPCProcState? GetProcState(ISPCItemData _value)
        {
            try
            {
                int responseStatus;
                SPCProcState? responseProcState;
                // TryParse and Enum.IsDefined reject missing, non-numeric or out-of-enum values
                // before the switch runs.
                if (_value.Properties.ContainsKey("PROC_STATE") && int.TryParse(_value.Properties["PROC_STATE"], out responseStatus) && Enum.IsDefined(typeof(SPCProcState), responseStatus))
                {
                    switch (responseStatus)
                    {
                        case (int)SPCProcState.Actuated:
                            responseProcState = SPCProcState.Actuated;
                            break;
                        case (int)SPCProcState.Tamper:
                            responseProcState = SPCProcState.Tamper;
                            break;
                        case (int)SPCProcState.Normal:
                            responseProcState = SPCProcState.Normal;
                            break;
                        // A defined SPCProcState other than the three above also gives null.
                        default:
                            return null;
                    }
                }
                else
                {
                    return null;
                }

                return responseProcState;
            }
            catch (Exception ex)
            {
                // The exception is logged as an error through the environment manager. The caller
                // sees only null, which it treats as no accepted state.
                EnvironmentManager.Instance.Log(true, $" > {LOCATION}", $"Exception GetProcState: {ex.GetType()} - {ex.Message}{Environment.NewLine}{ex.StackTrace}");
                return null;
            }
        }

        /// <summary>
        /// True only when LOGIC_INPUT is exactly the string "7"; "07", " 7" or a missing key all
        /// give false. GetIconKeyFromStatus and GetIconFromProcState both use it to force
        /// Zone_Disabled.
        /// </summary>
        private static bool Check_Property_LogicInput(ISPCItemData _value)
        {
            return _value.Properties.ContainsKey("LOGIC_INPUT") && !string.IsNullOrEmpty(_value.Properties["LOGIC_INPUT"]) && _value.Properties["LOGIC_INPUT"].Equals("7");
        }

        /// <summary>
        /// Derives a zone's SPCState. Zone_Disabled (a disabled item, or LOGIC_INPUT 7) is decided first, whatever the status.
        /// Every other result needs a PROC_STATE accepted by GetProcState; without one, the result
        /// is null and the caller keeps its current icon.
        /// </summary>
        private static SPCState? GetIconFromProcState(bool _areaIsArmed, Item _item, ZoneStatusAsGetStatusCommand st, ISPCItemData _value, DetectorTypes _type)
        {
            try
            {
                if (!_item.Enabled)
                    return SPCState.Zone_Disabled;

                if (Check_Property_LogicInput(_value))
                    return SPCState.Zone_Disabled;

                SPCProcState? procState = GetProcState(_value);

                // A missing or rejected PROC_STATE skips the switch and returns null without
                // logging.
                if (procState.HasValue)
                {
                    switch (st)
                    {
                        case ZoneStatusAsGetStatusCommand.Zone_OK:
                            // When the area is armed, a secured zone shows Zone_Set. When it is
                            // disarmed, PROC_STATE selects the state of the same meaning:
                            // Actuated→Open, Tamper→Tamper, Normal→Unset (standby).
                            if (_areaIsArmed)
                                return SPCState.Zone_Set;
                            else
                            {
                                if (procState.HasValue)
                                {
                                    switch (procState.GetValueOrDefault())
                                    {
                                        case SPCProcState.Actuated:
                                            return SPCState.Zone_Open;

                                        case SPCProcState.Tamper:
                                            return SPCState.Zone_Tamper;

                                        case SPCProcState.Normal:
                                            return SPCState.Zone_Unset;
                                    }
                                }
                                return null;
                            }
                        // Once PROC_STATE is accepted, Trouble, Alarm, PostAlarm and Masked map to
                        // fixed states, and neither the area flag nor the PROC_STATE value changes
                        // them. For example, STATUS Zone_Alarm with PROC_STATE Normal gives
                        // Zone_Alarm.
                        case ZoneStatusAsGetStatusCommand.Zone_Trouble:
                            return SPCState.Zone_Trouble;

                        case ZoneStatusAsGetStatusCommand.Zone_Alarm:
                            return SPCState.Zone_Alarm;

                        case ZoneStatusAsGetStatusCommand.Zone_PostAlarm:
                            return SPCState.Zone_Open;

                        case ZoneStatusAsGetStatusCommand.Zone_Masked:
                            return SPCState.Zone_Unknown;
                        default:
                            break;
                    }

                    // Defined statuses not cased above reach this warning and then give null, so
                    // the zone keeps its current icon.
                    Logger.LogWarning(typeof(BGHelper), $"[{LOCATION}]: Zone type {_type} status {st}.");
                }
            }
            catch (Exception)
            {
                return null;
            }

            return null;
        }


        /// <summary>
        /// Save new configuration items given tree structure
        /// </summary>
        /// <param name="newConfigItems">Maps from descendant item index to IDTYPE_x properties</param>
        /// <param name="defaultIconKey">Key of the relevant icon for the item</param>
        public static void SaveNewChildrenItems(Guid parentObjectId, ConcurrentDictionary<int, ISPCItemData> newConfigItems, List<Item> existingItems, Guid kind, Guid defaultIconKey)
        {
            // Create Map with existing items
            Dictionary<string, Item> existingItemsIdMap = new Dictionary<string, Item>();
            // Dictionary.Add throws on a duplicate or null key, so every existing item must carry
            // a distinct, non-null Area_Zone_Output_Id before this method runs.
            foreach (Item existingItem in existingItems)
            {
                existingItemsIdMap.Add(existingItem.GetProperty(SPCSettingsKey.Area_Zone_Output_Id), existingItem);
            }

            foreach (KeyValuePair<int, ISPCItemData> newConfigItem in newConfigItems)
            {
                Item newItem;
                // Check if item already exists
                if (existingItemsIdMap.ContainsKey(newConfigItem.Key.ToString()))
                {
                    newItem = existingItemsIdMap[newConfigItem.Key.ToString()];

                    // Check if name has changed
                    if (!newItem.Name.Equals(newConfigItem.Value.Name))
                    {
                        EnvironmentManager.Instance.Log(false, " > SPCMonitor BG", $"Update item: Kind='{kind}', Parent='{parentObjectId}' Old name'{newItem.Name}' New Name='{newConfigItem.Value.Name}'");
                        newItem.Name = newConfigItem.Value.Name;
                    }
                }
                else
                {
                    // Loop to newConfigItems to create new items
                    newItem = new Item(EnvironmentManager.Instance.MasterSite.ServerId, parentObjectId, Guid.NewGuid(), newConfigItem.Value.Name, FolderType.No, kind);
                    newItem.MapIconKey = defaultIconKey;
                }
                // Properties are merged: received keys overwrite or are added, and keys the item
                // already has but the data lacks stay as they were.
                foreach (KeyValuePair<string, string> pair in newConfigItem.Value.Properties)
                {
                    if (newItem.Properties.ContainsKey(pair.Key))
                    {
                        newItem.Properties[pair.Key] = pair.Value;
                    }
                    else
                    {
                        newItem.Properties.Add(pair.Key, pair.Value);
                    }
                }
                // Runs after the properties are copied, because GetIconKeyFromStatus reads item
                // properties such as DetectorType, AREA_ID and XBusItemOutputDisconnected from the item itself.
                newItem.MapIconKey = GetIconKeyFromStatus(newItem, newConfigItem.Value, defaultIconKey);
                // Every entry, new or existing, is saved and registered on every call, even when
                // nothing about it changed.
                Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, newItem);
                SecurityAccess.RegisterItem(newItem);
            }
        }

        /// <summary>
        /// Update children items given a tree structure
        /// </summary>
        /// <param name="receivedStatus">Maps from Item ordinal number to item status data</param>
        public static void UpdateStatusExistingChildrenItems(ConcurrentDictionary<int, ISPCItemData> receivedStatus, List<Item> existingItems)
        {
            // Create Map with existing items
            Dictionary<int, Item> existingItemsIdMap = new Dictionary<int, Item>();
            foreach (Item existingItem in existingItems)
            {
                // int.Parse throws on a missing or non-numeric id, and Add throws on a duplicate
                // id. Either happens before any item is updated, and nothing here catches it.
                existingItemsIdMap.Add(int.Parse(existingItem.GetProperty(SPCSettingsKey.Area_Zone_Output_Id)), existingItem);
            }

            foreach (KeyValuePair<int, ISPCItemData> statusItem in receivedStatus)
            {
                // Check if item already exists.
                // If it does not exist, it will be created later by BG.
                if (existingItemsIdMap.ContainsKey(statusItem.Key))
                {
                    Item existingItem = existingItemsIdMap[statusItem.Key];

                    // Check if name has changed
                    if (!existingItem.Name.Equals(statusItem.Value.Name))
                    {
                        EnvironmentManager.Instance.Log(false, " > SPCMonitor BG", $"Update item: Kind='{existingItem.FQID.Kind}', Parent='{existingItem.FQID.ParentId}' Old name'{existingItem.Name}' New Name='{statusItem.Value.Name}'");
                        existingItem.Name = statusItem.Value.Name;
                    }

                    // Add all status properties to Item properties
                    foreach (KeyValuePair<string, string> pair in statusItem.Value.Properties)
                    {
                        if (existingItem.Properties.ContainsKey(pair.Key))
                        {
                            existingItem.Properties[pair.Key] = pair.Value;
                        }
                        else
                        {
                            existingItem.Properties.Add(pair.Key, pair.Value);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Enables or disables the area's context menu entries from the received flags. PartialSetA
        /// and PartialSetB need their flag to be "1", and a missing flag disables them. FullSet and
        /// Unset are disabled by the mere presence of NOT_READY_SET or NOT_READY_UNSET, whatever
        /// its value.
        /// </summary>
        public static void CheckAreaMenu(Item it, ISPCItemData data)
        {
            // Only entries whose Command equals one of the four AreaCommands names are touched;
            // other menu entries keep their Enabled state. Each entry is set from the current data
            // alone, so when a NOT_READY flag disappears, FullSet or Unset is enabled again.
            foreach (MapAlarmContextMenu menu in it.ContextMenu)
            {
                if (menu.Command == AreaCommands.PartialSetA.ToString())
                {
                    if (data.Properties.ContainsKey("PARTSETA_ENABLE"))
                    {
                        menu.Enabled = (data.Properties["PARTSETA_ENABLE"] == "1");
                    }
                    else
                    {
                        menu.Enabled = false;
                    }

                }

                if (menu.Command == AreaCommands.PartialSetB.ToString())
                {
                    if (data.Properties.ContainsKey("PARTSETB_ENABLE"))
                    {
                        menu.Enabled = (data.Properties["PARTSETB_ENABLE"] == "1");
                    }
                    else
                    {
                        menu.Enabled = false;
                    }
                }

                if (menu.Command == AreaCommands.FullSet.ToString())
                {
                    if (data.Properties.ContainsKey("NOT_READY_SET"))
                    {
                        menu.Enabled = false;
                    }
                    else
                    {
                        menu.Enabled = true;
                    }
                }

                if (menu.Command == AreaCommands.Unset.ToString())
                {
                    if (data.Properties.ContainsKey("NOT_READY_UNSET"))
                    {
                        menu.Enabled = false;
                    }
                    else
                    {
                        menu.Enabled = true;
                    }
                }
            }
        }


        /// <summary>
        /// Each zone command is enabled only when every flag it needs is present and equal to "1".
        /// Deinhibit and Deisolate also need the zone to be inhibited or isolated at the moment.
        /// </summary>
        public static void CheckZoneMenu(Item it, ISPCItemData data)
        {
            // Entries whose Command is not one of the five ZoneCommands names keep their state.
            foreach (MapAlarmContextMenu menu in it.ContextMenu)
            {
                if (menu.Command == ZoneCommands.Deinhibit.ToString())
                {
                    // For example, INHIBITED "1" with DEINHIBIT_ALLOWED "0" or missing disables
                    // Deinhibit. Any value other than "1", such as "true", counts as not set.
                    if (data.Properties.ContainsKey("INHIBITED") && data.Properties["INHIBITED"] == "1" && data.Properties.ContainsKey("DEINHIBIT_ALLOWED") && data.Properties["DEINHIBIT_ALLOWED"] == "1")
                    {
                        menu.Enabled = true;
                    }
                    else
                    {
                        menu.Enabled = false;
                    }
                }

                if (menu.Command == ZoneCommands.Deisolate.ToString())
                {
                    if (data.Properties.ContainsKey("ISOLATED") && data.Properties["ISOLATED"] == "1" && data.Properties.ContainsKey("DEISOLATE_ALLOWED") && data.Properties["DEISOLATE_ALLOWED"] == "1")
                    {
                        menu.Enabled = true;
                    }
                    else
                    {
                        menu.Enabled = false;
                    }
                }

                if (menu.Command == ZoneCommands.Inhibit.ToString())
                {
                    if (data.Properties.ContainsKey("INHIBIT_ALLOWED") && data.Properties["INHIBIT_ALLOWED"] == "1")
                    {
                        menu.Enabled = true;
                    }
                    else
                    {
                        menu.Enabled = false;
                    }
                }

                if (menu.Command == ZoneCommands.Isolate.ToString())
                {
                    if (data.Properties.ContainsKey("ISOLATE_ALLOWED") && data.Properties["ISOLATE_ALLOWED"] == "1")
                    {
                        menu.Enabled = true;
                    }
                    else
                    {
                        menu.Enabled = false;
                    }
                }
                if (menu.Command == ZoneCommands.Restore.ToString())
                {
                    if (data.Properties.ContainsKey("RESTORE_ALLOWED") && data.Properties["RESTORE_ALLOWED"] == "1")
                    {
                        menu.Enabled = true;
                    }
                    else
                    {
                        menu.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Given a panel configuration, update all icons for all items
        /// </summary>
        public static void UpdateAllIconsFromConfig(PanelConfiguration panelCfg, List<Item> areas, List<Item> zones, List<Item> outputs)
        {
            foreach (KeyValuePair<int, ISPCItemData> area in panelCfg.Areas)
            {
                // An entry with no matching item is skipped. The lambda reads AREA_ID through the
                // indexer, so each item in areas is expected to have that property.
                if (areas.Any(x => x.Properties["AREA_ID"] == area.Key.ToString()))
                {
                    Item areaObject = areas.First(x => x.Properties["AREA_ID"] == area.Key.ToString());

                    // Area_Unknown is the fallback icon when the received MODE cannot be used.
                    areaObject.MapIconKey = GetIconKeyFromStatus(areaObject, area.Value, SPCCommonDefinitions.Icons.Area_Unknown);

                    // The menu is updated before the events are raised, so ItemContextMenuChanged
                    // is sent after the new Enabled flags are set.
                    BGHelper.CheckAreaMenu(areaObject, area.Value);
                    EventServerControl.Instance.ItemContextMenuChanged(areaObject);
                    EventServerControl.Instance.ItemStatusChanged(areaObject);
                }
            }

            foreach (KeyValuePair<int, ISPCItemData> zone in panelCfg.Zones)
            {
                if (zones.Any(x => x.Properties["ZONE_ID"] == zone.Key.ToString()))
                {
                    Item zoneObject = zones.First(x => x.Properties["ZONE_ID"] == zone.Key.ToString());

                    // Update icon sets
                    zoneObject.MapIconKey = GetIconKeyFromStatus(zoneObject, zone.Value, SPCCommonDefinitions.Icons.Zone_Volumetric_Unknown);

                    BGHelper.CheckZoneMenu(zoneObject, zone.Value);
                    EventServerControl.Instance.ItemContextMenuChanged(zoneObject);
                    EventServerControl.Instance.ItemStatusChanged(zoneObject);
                }
            }

            foreach (KeyValuePair<int, ISPCItemData> output in panelCfg.Outputs)
            {
                if (outputs.Any(x => x.Properties["MG_ID"] == output.Key.ToString()))
                {
                    Item outputObject = outputs.First(x => x.Properties["MG_ID"] == output.Key.ToString());

                    // Ensure Output Type property
                    if (!outputObject.Properties.ContainsKey(SPCSettingsKey.XBusItemOutputDisconnected.ToString()))
                        outputObject.Properties[SPCSettingsKey.XBusItemOutputDisconnected.ToString()] = "false";

                    // Update icon sets
                    outputObject.MapIconKey = GetIconKeyFromStatus(outputObject, output.Value, SPCCommonDefinitions.Icons.Output_Clear);

                    // Outputs get no context-menu refresh here, so only a status change is raised.
                    EventServerControl.Instance.ItemStatusChanged(outputObject);
                }
            }

            // Keypads and expanders are fetched with a null parent item instead of being taken
            // from panelCfg. Their icons depend only on their Enabled flag and stored properties.
            List<Item> keypads = Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, null, SPCCommonDefinitions.SPCKeypadKind);
            foreach (Item k in keypads)
            {
                if (k.Enabled)
                    SPCIconManager.ChangeIconStatus(k, SPCState.Keyboard_Idle, SPCItemTypes.Keyboard);
                else
                    SPCIconManager.ChangeIconStatus(k, SPCState.Keyboard_Unknown, SPCItemTypes.Keyboard);
            }

            List<Item> expanders = Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, null, SPCCommonDefinitions.SPCExpanderKind);
            string disconnected = string.Empty;
            foreach (Item k in expanders)
            {
                // The value is reset for each expander so one from the previous item never carries
                // over.
                disconnected = string.Empty;
                // ExpanderDisconnected defaults to "false", so an expander missing the property shows idle.
                // A value other than "true" or "false" leaves the icon unchanged.
                if (!k.Properties.ContainsKey(SPCSettingsKey.ExpanderDisconnected.ToString()))
                    k.Properties[SPCSettingsKey.ExpanderDisconnected.ToString()] = "false";
                // A disabled expander shows Expander_Unknown regardless of the stored property,
                // and so does an enabled one whose value is empty.
                if (k.Enabled)
                {
                    disconnected = k.Properties[SPCSettingsKey.ExpanderDisconnected.ToString()];
                    if (!string.IsNullOrEmpty(disconnected))
                    {
                        switch (disconnected)
                        {
                            case "true":
                                SPCIconManager.ChangeIconStatus(k, SPCState.Expander_Unknown, SPCItemTypes.Expander);
                                break;
                            case "false":
                                SPCIconManager.ChangeIconStatus(k, SPCState.Expander_Idle, SPCItemTypes.Expander);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                        SPCIconManager.ChangeIconStatus(k, SPCState.Expander_Unknown, SPCItemTypes.Expander);

                }
                else
                    SPCIconManager.ChangeIconStatus(k, SPCState.Expander_Unknown, SPCItemTypes.Expander);
            }
        }


        /// <summary>
        /// Checks that the user may run strCommand on item: it first requires GENERIC_READ, then a
        /// permission chosen by the item's kind and command. SecurityAccess.CheckPermission signals
        /// refusal by throwing NotAuthorizedMIPException, which is caught, logged and turned into
        /// false. A null userSID checks the current user; otherwise the check is made for that SID.
        /// </summary>
        public static bool ValidatePermission(Item item, string strCommand, string userSID)
        {
            try
            {
                string strPermission = "GENERIC_READ";

                //check that user has read rights
                if (userSID == null)
                    SecurityAccess.CheckPermission(item, strPermission);
                else
                    SecurityAccess.CheckPermission(item, strPermission, userSID);

                // ======
                if (item.FQID.Kind == SPCCommonDefinitions.SPCPanelKind)
                {
                    PanelCommands panelCommand = (PanelCommands)Enum.Parse(typeof(PanelCommands), strCommand);
                    switch (panelCommand)
                    {
                        case PanelCommands.ClearAllAlerts:
                            strPermission = "GENERIC_WRITE";
                            break;

                        case PanelCommands.SilenceAllBells:
                            strPermission = "GENERIC_WRITE";
                            break;

                        case PanelCommands.DisarmAll:
                            strPermission = "GENERIC_WRITE";
                            break;
                        case PanelCommands.ArmAll:
                            strPermission = "GENERIC_WRITE";
                            break;
                        case PanelCommands.SetDateAndTime:
                            strPermission = "GENERIC_WRITE";
                            break;
                        case PanelCommands.ArmForced:
                            strPermission = "GENERIC_WRITE";
                            break;
                        default:
                            strPermission = null;
                            break;
                    }
                }

                // ======
                if (item.FQID.Kind == SPCCommonDefinitions.SPCAreaKind)
                {
                    AreaCommands areaCommands = (AreaCommands)Enum.Parse(typeof(AreaCommands), strCommand);

                    switch (areaCommands)
                    {
                        case AreaCommands.PartialSetA:
                        case AreaCommands.PartialSetB:
                        case AreaCommands.FullSet:
                            strPermission = "GENERIC_WRITE";
                            break;

                        case AreaCommands.Unset:
                            strPermission = "GENERIC_WRITE";
                            break;

                        case AreaCommands.ArmForced:
                            strPermission = "GENERIC_WRITE";
                            break;

                        default:
                            strPermission = null;
                            break;
                    }
                }

                // ======
                if (item.FQID.Kind == SPCCommonDefinitions.SPCZoneKind)
                {
                    strPermission = "GENERIC_WRITE";
                }

                // ======
                if (item.FQID.Kind == SPCCommonDefinitions.SPCOutputKind)
                {
                    strPermission = "GENERIC_WRITE";
                }

                // ======
                if (strPermission == null)
                {
                    return false;
                }
                else
                {
                    if (userSID == null)
                        SecurityAccess.CheckPermission(item, strPermission);
                    else
                        SecurityAccess.CheckPermission(item, strPermission, userSID);
                    return true;
                }
            }
            catch (NotAuthorizedMIPException)
            {
                // Refusal is logged as an error and reported as false; other exception types are
                // not caught here.
                EnvironmentManager.Instance.Log(true, LOCATION, $"Command {strCommand} not authorized for current user on item {item.Name}");
                return false;
            }
        }

        /// <summary>
        /// This helper creates all the necessary children XBUS items.
        /// </summary>
        /// <param name="numberOfItems">Number of children that belong to parent</param>
        /// <param name="existingItems">Items that exist in SC. If null, no items exist</param>
        public static void UpdateXbusItems(Guid parentObjectId, Guid xBusItemKind, int numberOfItems, List<Item> existingItems)
        {
            try
            {
                string prefix = "XBUS_";
                if (existingItems.Count == numberOfItems)
                {
                    return;
                }
                else if (existingItems.Count > numberOfItems)
                {
                    foreach (Item item in existingItems)
                    {
                        int ordinal = -1;
                        if (int.TryParse(item.GetProperty(SPCSettingsKey.XBusItemInternalOrdinalId), out ordinal))
                        {
                            // Only ordinals above numberOfItems are removed, and the resulting
                            // count is not checked again.
                            if (ordinal > numberOfItems)
                            {
                                Logger.LogInfo(typeof(BGHelper), $"[{LOCATION}]: Deleting item {item.Name} with ordinal {ordinal}");

                                Configuration.Instance.DeleteItemConfiguration(SPCCommonDefinitions.PluginId, item);
                                SecurityAccess.UnregisterItem(item);

                            }
                        }
                        else
                        {
                            // An item with a non-numeric ordinal is logged and kept.
                            Logger.LogError(typeof(BGHelper), $"[SPCMonitor BG]: Could not delete item. Ordinal Id is not numeric: '{item.GetProperty(SPCSettingsKey.XBusItemInternalOrdinalId)}'.");
                        }
                    }
                    return;
                }
                else if (existingItems.Count < numberOfItems)
                {
                    // Only keypad and expander kinds can be created. Any other kind is logged and
                    // nothing is added, so the "XBUS_" prefix never ends up in a created name.
                    if (xBusItemKind == SPCCommonDefinitions.SPCKeypadKind)
                    {
                        prefix = "KP_";
                    }
                    else if (xBusItemKind == SPCCommonDefinitions.SPCExpanderKind)
                    {
                        prefix = "EXP_";
                    }
                    else
                    {
                        Logger.LogError(typeof(BGHelper), $"[{LOCATION}]: Cannot create new items. Item Kind not expected: {xBusItemKind}");
                        return;
                    }


                    for (int i = existingItems.Count + 1; i <= numberOfItems; i++)
                    {
                        // Names use at least three digits: with 2 existing keypads and
                        // numberOfItems 4, this creates "KP_003" and "KP_004", with XBusAddress
                        // and ordinal "3" and "4". An i of 1000 or more gives four digits.
                        Item newItem = new Item(EnvironmentManager.Instance.MasterSite.ServerId, parentObjectId, Guid.NewGuid(), prefix + i.ToString("D3"), FolderType.No, xBusItemKind);
                        newItem.SetProperty(SPCSettingsKey.XBusAddress, i.ToString());
                        newItem.SetProperty(SPCSettingsKey.XBusItemInternalOrdinalId, i.ToString());

                        Logger.LogInfo(typeof(BGHelper), $"[SPCMonitor BG]: Creating item {newItem.Name}...");
                        // Each new item is saved first and then registered with SecurityAccess.
                        Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, newItem);
                        SecurityAccess.RegisterItem(newItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so a partial delete or create can remain
                // and the caller gets no signal.
                Logger.LogException(typeof(BGHelper), LOCATION, ex, false);
            }
        }
    }
}
