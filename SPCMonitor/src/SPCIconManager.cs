/*
 * Keeps six static lookup tables that map Guid icon keys from SPCCommonDefinitions.Icons to
 * embedded Icon resources: one each for panels, areas, zones, outputs, keyboards and expanders.
 * Each Get...Dictionary method fills its table on the first call that finds it empty, then returns
 * that same instance, so every caller shares one cache per kind. The ChangeIconStatus overloads go
 * the other way. They ask SPCCommonDefinitions.GetIconKey for the Guid that fits a state plus a
 * detector or item type, store it on the item, and then tell the event server the item's status
 * changed. A key only resolves to an image here if it is one of the Guids these tables were filled
 * with.
 */
using System.Collections.Generic;
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Background;

using TORDABEX.SPC.Common.Definitions;

namespace SPCMonitor
{
    /// <summary>
    /// Declared with no access modifier, so the class is internal to its assembly; every member is
    /// static and there is no instance state.
    /// </summary>
    class SPCIconManager
    {
        /// <summary>
        /// Returns the panel table, building it on demand. The result is the live cached
        /// dictionary, not a copy. Anything a caller adds or removes is seen by every later caller,
        /// and if a caller clears it, the next call fills it again.
        /// </summary>
        internal static Dictionary<System.Guid, Icon> GetPanelDictionary()
        {
            // Emptiness is the only sign that the table was built; there is no separate flag. Add
            // throws ArgumentException on a key already present, so every Guid added below has to
            // be distinct. A clash would stop the fill part way, the table would then be
            // non-empty, and the entries after the clash would never be added on later calls.
            if (panelIcons.Count == 0)
            {
                // The disabled, enabled and connected panel keys all map to the same SPCPanel1
                // image, so these three states look alike. Only the unknown and alert keys get
                // pictures of their own.
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_Disabled, Properties.Resources.SPCPanel1);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_Enabled, Properties.Resources.SPCPanel1);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_Connected, Properties.Resources.SPCPanel1);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_Unknown, Properties.Resources.SPCPanel_Unknown);
                // Nine numbered alert keys, One through Nine, each have their own image, and A_Lot
                // follows Nine; with the four keys above, the panel table holds 14 entries in all.
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_One, Properties.Resources.SPCPanel_WithAlerts_One);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_Two, Properties.Resources.SPCPanel_WithAlerts_Two);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_Three, Properties.Resources.SPCPanel_WithAlerts_Three);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_Four, Properties.Resources.SPCPanel_WithAlerts_Four);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_Five, Properties.Resources.SPCPanel_WithAlerts_Five);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_Six, Properties.Resources.SPCPanel_WithAlerts_Six);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_Seven, Properties.Resources.SPCPanel_WithAlerts_Seven);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_Eight, Properties.Resources.SPCPanel_WithAlerts_Eight);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_Nine, Properties.Resources.SPCPanel_WithAlerts_Nine);
                panelIcons.Add(SPCCommonDefinitions.Icons.Panel_WithAlerts_A_Lot, Properties.Resources.SPCPanel_WithAlerts_A_Lot);
            }

            // Returned whether it was filled just now or earlier; callers get the same object
            // every time.
            return panelIcons;
        }

        /// <summary>
        /// Returns the six-entry area table, built on first use by the same empty-check rule as the
        /// panel table.
        /// </summary>
        internal static Dictionary<System.Guid, Icon> GetAreaDictionary()
        {
            if (areaIcons.Count == 0)
            {
                areaIcons.Add(SPCCommonDefinitions.Icons.Area_Disabled, Properties.Resources.Icon_Program_Disabled);
                // Full set and both part-set keys share the armed image, so the map does not show
                // which set mode an area is in. Unset maps to the disarmed image, while Disabled
                // and Unknown each have an image of their own.
                areaIcons.Add(SPCCommonDefinitions.Icons.Area_Fullset, Properties.Resources.Icon_Program_Armed);
                areaIcons.Add(SPCCommonDefinitions.Icons.Area_Partset_A, Properties.Resources.Icon_Program_Armed);
                areaIcons.Add(SPCCommonDefinitions.Icons.Area_Partset_B, Properties.Resources.Icon_Program_Armed);
                areaIcons.Add(SPCCommonDefinitions.Icons.Area_Unknown, Properties.Resources.Icon_Program_Unknown);
                areaIcons.Add(SPCCommonDefinitions.Icons.Area_Unset, Properties.Resources.Icon_Program_Disarmed);
            }
            return areaIcons;
        }

        /// <summary>
        /// Returns the zone table, the largest one. It holds a single Unknown entry plus nine state
        /// keys for each of the twelve detector families below, so 1 + 12 × 9 = 109 entries once
        /// built.
        /// </summary>
        internal static Dictionary<System.Guid, Icon> GetZoneDictionary()
        {
            if (zoneIcons.Count == 0)
            {
                // This key stands apart from the per-family Unknown keys and is paired with the
                // standalone Unknown resource.
                zoneIcons.Add(SPCCommonDefinitions.Icons.Unknown, Properties.Resources.Unknown);

                // Every family below follows the same nine-state order: Alarm, Armed, Bypassed,
                // Disabled, Standby, Tamper, Trouble, Unknown, Open. When adding a family, add all
                // nine keys so that no state of it is left without an image in this table.
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Alarm, Properties.Resources.volumetrico_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Armed, Properties.Resources.volumetrico_armed);
                // Some resource names in this family have an accented letter and mixed case. They
                // must be written exactly as the generated Properties.Resources class names them,
                // or the code will not compile.
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Bypassed, Properties.Resources.Volumétrico_Bypass);
                // In every family the Disabled key reuses that family's unknown image, so a
                // disabled zone and a zone of unknown state are drawn the same.
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Disabled, Properties.Resources.Volumetrico_unknown);
                // For this family the Standby key uses the resource named volumetrico_OK; the
                // other families use a resource ending in standby.
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Standby, Properties.Resources.volumetrico_OK);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Tamper, Properties.Resources.Volumétrico_Tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Trouble, Properties.Resources.Volumétrico_Trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Unknown, Properties.Resources.Volumetrico_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Volumetric_Open, Properties.Resources.Volumetrico_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Alarm, Properties.Resources.Seismic_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Armed, Properties.Resources.Seismic_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Bypassed, Properties.Resources.Seismic_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Disabled, Properties.Resources.Seismic_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Standby, Properties.Resources.Seismic_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Tamper, Properties.Resources.Seismic_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Trouble, Properties.Resources.Seismic_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Unknown, Properties.Resources.Seismic_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Seismic_Open, Properties.Resources.Seismic_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Alarm, Properties.Resources.GlassBreak_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Armed, Properties.Resources.GlassBreak_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Bypassed, Properties.Resources.GlassBreak_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Disabled, Properties.Resources.GlassBreak_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Standby, Properties.Resources.GlassBreak_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Tamper, Properties.Resources.GlassBreak_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Trouble, Properties.Resources.GlassBreak_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Unknown, Properties.Resources.GlassBreak_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_GlassBreak_Open, Properties.Resources.GlassBreak_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Alarm, Properties.Resources.Magnetic_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Armed, Properties.Resources.Magnetic_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Bypassed, Properties.Resources.Magnetic_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Disabled, Properties.Resources.Magnetic_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Standby, Properties.Resources.Magnetic_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Tamper, Properties.Resources.Magnetic_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Trouble, Properties.Resources.Magnetic_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Unknown, Properties.Resources.Magnetic_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Magnetic_Open, Properties.Resources.Magnetic_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Alarm, Properties.Resources.PanicButton_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Armed, Properties.Resources.PanicButton_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Bypassed, Properties.Resources.PanicButton_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Disabled, Properties.Resources.PanicButton_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Standby, Properties.Resources.PanicButton_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Tamper, Properties.Resources.PanicButton_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Trouble, Properties.Resources.PanicButton_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Unknown, Properties.Resources.PanicButton_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_PanicButton_Open, Properties.Resources.PanicButton_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Alarm, Properties.Resources.Fire_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Armed, Properties.Resources.Fire_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Bypassed, Properties.Resources.Fire_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Disabled, Properties.Resources.Fire_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Standby, Properties.Resources.Fire_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Tamper, Properties.Resources.Fire_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Trouble, Properties.Resources.Fire_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Unknown, Properties.Resources.Fire_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Fire_Open, Properties.Resources.Fire_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Alarm, Properties.Resources.Gas_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Armed, Properties.Resources.Gas_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Bypassed, Properties.Resources.Gas_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Disabled, Properties.Resources.Gas_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Standby, Properties.Resources.Gas_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Tamper, Properties.Resources.Gas_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Trouble, Properties.Resources.Gas_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Unknown, Properties.Resources.Gas_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Gas_Open, Properties.Resources.Gas_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Alarm, Properties.Resources.Generic_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Armed, Properties.Resources.Generic_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Bypassed, Properties.Resources.Generic_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Disabled, Properties.Resources.Generic_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Standby, Properties.Resources.Generic_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Tamper, Properties.Resources.Generic_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Trouble, Properties.Resources.Generic_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Unknown, Properties.Resources.Generic_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Generic_Open, Properties.Resources.Generic_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Alarm, Properties.Resources.Liquid_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Armed, Properties.Resources.Liquid_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Bypassed, Properties.Resources.Liquid_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Disabled, Properties.Resources.Liquid_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Standby, Properties.Resources.Liquid_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Tamper, Properties.Resources.Liquid_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Trouble, Properties.Resources.Liquid_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Unknown, Properties.Resources.Liquid_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Liquid_Open, Properties.Resources.Liquid_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Alarm, Properties.Resources.P2P_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Armed, Properties.Resources.P2P_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Bypassed, Properties.Resources.P2P_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Disabled, Properties.Resources.P2P_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Standby, Properties.Resources.P2P_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Tamper, Properties.Resources.P2P_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Trouble, Properties.Resources.P2P_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Unknown, Properties.Resources.P2P_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_P2P_Open, Properties.Resources.P2P_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Alarm, Properties.Resources.Technical_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Armed, Properties.Resources.Technical_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Bypassed, Properties.Resources.Technical_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Disabled, Properties.Resources.Technical_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Standby, Properties.Resources.Technical_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Tamper, Properties.Resources.Technical_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Trouble, Properties.Resources.Technical_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Unknown, Properties.Resources.Technical_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Technical_Open, Properties.Resources.Technical_open);

                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Alarm, Properties.Resources.Temperature_alarm);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Armed, Properties.Resources.Temperature_armed);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Bypassed, Properties.Resources.Temperature_bypass);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Disabled, Properties.Resources.Temperature_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Standby, Properties.Resources.Temperature_standby);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Tamper, Properties.Resources.Temperature_tamper);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Trouble, Properties.Resources.Temperature_trouble);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Unknown, Properties.Resources.Temperature_unknown);
                zoneIcons.Add(SPCCommonDefinitions.Icons.Zone_Temperature_Open, Properties.Resources.Temperature_open);
            }
            // Same shared instance on every call; mutation and refill behave as described for the
            // panel getter.
            return zoneIcons;
        }

        /// <summary>
        /// Returns the three-entry output table, filled on first use.
        /// </summary>
        internal static Dictionary<System.Guid, Icon> GetOutputDictionary()
        {
            if (outputIcons.Count == 0)
            {
                // Clear pairs with the resource named Icon_Output_Open and Set with
                // Icon_Output_Closed. Keep this pairing when replacing the images.
                outputIcons.Add(SPCCommonDefinitions.Icons.Output_Clear, Properties.Resources.Icon_Output_Open);
                outputIcons.Add(SPCCommonDefinitions.Icons.Output_Set, Properties.Resources.Icon_Output_Closed);
                outputIcons.Add(SPCCommonDefinitions.Icons.Output_Unknown, Properties.Resources.Icon_Output_Unknown);
            }

            return outputIcons;
        }

        /// <summary>
        /// Returns the two-entry keyboard table, which holds only idle and unknown; any other
        /// keyboard key has no image here.
        /// </summary>
        internal static Dictionary<System.Guid, Icon> GetKeyboardDictionary()
        {
            if (keyboardIcons.Count == 0)
            {
                keyboardIcons.Add(SPCCommonDefinitions.Icons.Keyboard_Idle, Properties.Resources.Keypad1);
                keyboardIcons.Add(SPCCommonDefinitions.Icons.Keyboard_Unknown, Properties.Resources.Keypad_Unknown);
            }
            return keyboardIcons;
        }

        /// <summary>
        /// Returns the two-entry expander table, idle and unknown, filled on first use like the
        /// others.
        /// </summary>
        internal static Dictionary<System.Guid, Icon> GetExpanderDictionary()
        {
            if (expanderIcons.Count == 0)
            {
                expanderIcons.Add(SPCCommonDefinitions.Icons.Expander_Idle, Properties.Resources.Expander1);
                expanderIcons.Add(SPCCommonDefinitions.Icons.Expander_Unknown, Properties.Resources.Expander_Unknown);
            }
            return expanderIcons;
        }
        /// <summary>
        /// Zone overload: the icon key comes from the zone's state together with its detector type,
        /// so the same state can give a different key for each detector family.
        /// </summary>
        internal static void ChangeIconStatus(Item zoneitem, SPCState state, DetectorTypes detectorType)
        {
            // The key is set before the notification below so that the event server is told of the
            // change only once the item already carries its new key.
            zoneitem.MapIconKey = SPCCommonDefinitions.GetIconKey(state, detectorType);
            // Reports the changed item through the EventServerControl singleton. Nothing here
            // compares the new key with the old one, so every call sends a notification, even if
            // the key is unchanged.
            EventServerControl.Instance.ItemStatusChanged(zoneitem);
        }
        /// <summary>
        /// Overload for other item kinds: the key comes from the state and the SPCItemTypes value
        /// instead of a detector type. It sets the key and then notifies, in the same order as the
        /// zone overload.
        /// </summary>
        internal static void ChangeIconStatus(Item item, SPCState state, SPCItemTypes itemType)
        {
            item.MapIconKey = SPCCommonDefinitions.GetIconKey(state, itemType);
            EventServerControl.Instance.ItemStatusChanged(item);
        }

        /// <summary>
        /// Static readonly fixes only the reference; the contents start empty and are filled by the
        /// matching getter. Static field initializers run before any static member of the class is
        /// first used, so the getters never see a null field even though these fields are declared
        /// after them.
        /// </summary>
        private static readonly Dictionary<System.Guid, Icon> panelIcons = new Dictionary<System.Guid, Icon>();
        private static readonly Dictionary<System.Guid, Icon> areaIcons = new Dictionary<System.Guid, Icon>();
        private static readonly Dictionary<System.Guid, Icon> zoneIcons = new Dictionary<System.Guid, Icon>();
        /// <summary>
        /// The tables are independent: each getter touches only its own, so building one table does
        /// not build any of the others.
        /// </summary>
        private static readonly Dictionary<System.Guid, Icon> outputIcons = new Dictionary<System.Guid, Icon>();
        private static readonly Dictionary<System.Guid, Icon> expanderIcons = new Dictionary<System.Guid, Icon>();
        private static readonly Dictionary<System.Guid, Icon> keyboardIcons = new Dictionary<System.Guid, Icon>();
    }
}
