/*
 * Defines the fixed Guids for this SPC integration: plugin, item kinds, UI parts, actions and
 * icons. Every Guid shares the first three groups in GUID_AB and carries a four-digit category
 * code in the fourth group. Most keys are built by string concatenation in static field
 * initializers, so a malformed piece surfaces as a TypeInitializationException the first time the
 * owning class is touched. ActionsManager pairs each action Guid with an item kind and a command
 * name and looks actions up by Guid. Icon keys pack item type, an optional detector type and a
 * state into the last group, and GetIconKey rebuilds the same keys from values at run time.
 */
using TORDABEX.SPC.Common.Actions;
using TORDABEX.SPC.Common.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TORDABEX.SPC.Common.Definitions
{
    /// <summary>
    /// Holds only constants, static fields and nested classes, so every member is reached through
    /// the type name and no instance state exists.
    /// </summary>
    public class SPCCommonDefinitions
    {
        public const string EVENT_HEADER_TYPE = "SPC event";
        /// <summary>
        /// Supplies the first three groups (8-4-4 hex digits) of every Guid below. Each key appends
        /// a four-digit category and a twelve-digit last group to complete the 8-4-4-4-12 form that
        /// the Guid string constructor accepts.
        /// </summary>
        internal const string GUID_AB = "00000016-2020-0006";

        /// <summary>
        /// Category codes fill the fourth group and must stay exactly four hex digits. Distinct
        /// codes keep keys with the same last group apart, for example the item-kind Guid ending
        /// 000000000001 and the UI Guid with that ending.
        /// </summary>
        private const string GUID_C_GENERAL = "0000";
        private const string GUID_C_ITEMS_KINDS = "0001";
        private const string GUID_C_UI = "0002";
        private const string GUID_C_ACTIONS = "0003";
        private const string GUID_C_ICONS = "0004";
        /// <summary>
        /// These codes are internal rather than private, so other code in the assembly can read
        /// them to build keys in those ranges.
        /// </summary>
        internal const string GUID_C_STATES = "0005";
        internal const string GUID_C_SYSTEMALERTS = "0006";
        internal const string GUID_C_XBUS_KEYPADALERTS = "0007";
        internal const string GUID_C_XBUS_EXPANDERALERTS = "0008";
        #region General Definitions

        /// <summary>
        /// Fixed identifiers built from the shared prefix and the general code; PluginId, for
        /// instance, reads 00000016-2020-0006-0000-000000000001.
        /// </summary>
        public static readonly Guid PluginId = new Guid(GUID_AB + "-" + GUID_C_GENERAL + "-000000000001");
        public static readonly Guid BackgroundPlugin = new Guid(GUID_AB + "-" + GUID_C_GENERAL + "-000000000002");
        public static readonly Guid EventGroupId = new Guid(GUID_AB + "-" + GUID_C_GENERAL + "-000000000003");
        public const string MessageForClientId = "TORDABEX.SPCMonitor.MessageForClient";

        #endregion

        #region ItemsKinds definition

        /// <summary>
        /// Item kinds differ only in their final digit. ActionsManager passes these to each
        /// ActionData to tie an action to the kind of item it applies to.
        /// </summary>
        public static readonly Guid SPCPanelKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000001");
        public static readonly Guid SPCAreaKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000002");
        public static readonly Guid SPCZoneKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000003");
        public static readonly Guid SPCOutputKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000004");
        public static readonly Guid SPCDoorKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000005");
        public static readonly Guid SPCExpanderKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000006");
        public static readonly Guid SPCKeypadKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000007");
        #endregion

        #region UI Guids
        /// <summary>
        /// UI identifiers use their own category with a serial last group, so they cannot equal an
        /// item-kind or general Guid that has the same serial.
        /// </summary>
        public static readonly Guid UI_SidePanel = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000001");
        public static readonly Guid UI_ViewItemPlugin = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000002");
        public static readonly Guid UI_SettingsPanel = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000003");
        public static readonly Guid UI_WorkSpacePluginId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000004");
        public static readonly Guid UI_WorkSpaceViewItemPluginId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000005");
        public static readonly Guid UI_ViewLayoutId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000006");
        public static readonly Guid UI_WorkSpaceToolbarPluginId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000007");
        public static readonly Guid UI_ViewItemToolbarPluginId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000008");
        #endregion

        #region Actions Guids
        /// <summary>
        /// Builds action Guids from a per-kind base plus a command's numeric value and lists them
        /// with their command names. Its static strings and Guids are initialized the first time
        /// the nested class is used, separately from the outer class.
        /// </summary>
        public class ActionsManager
        {
            /// <summary>
            /// Gets the action data for the action with ID "actionId". If not found, returns null
            /// </summary>
            /// <param name="actionId"></param>
            /// <returns></returns>
            public static ActionData GetActionData(Guid actionId)
            {
                // Scans a freshly built list on every call. SingleOrDefault returns null when
                // nothing matches and throws InvalidOperationException if two entries share the
                // Guid, so action Guids must stay unique across all kinds.
                return GetActions().Where(t => t.ActionId == actionId).SingleOrDefault();
            }

            /// <summary>
            /// Returns a new collection on every call, so a caller that adds or removes entries
            /// does not change what the next call returns. It holds eighteen entries, one for each
            /// public action Guid declared below.
            /// </summary>
            public static Collection<ActionData> GetActions()
            {
                // Each entry pairs an action Guid with a name string, the item kind it targets and
                // the command's enum name from ToString. The Guid and the command name come from
                // the same enum member, so they stay matched when a value is renumbered.
                return new Collection<ActionData>() 
                {
                    new ActionData(Action_Panel_Set, "Action_Panel_Set", SPCCommonDefinitions.SPCPanelKind, PanelCommands.ArmAll.ToString()),
                    new ActionData(Action_Panel_SilenceBells, "Action_Panel_SilenceBells", SPCCommonDefinitions.SPCPanelKind, PanelCommands.SilenceAllBells.ToString()),
                    new ActionData(Action_Panel_Unset, "Action_Panel_Unset", SPCCommonDefinitions.SPCPanelKind, PanelCommands.DisarmAll.ToString()),
                    new ActionData(Action_Panel_SetDateAndTime, "Action_Panel_SetDateAndTime", SPCCommonDefinitions.SPCPanelKind, PanelCommands.SetDateAndTime.ToString()),
                    new ActionData(Action_Panel_ClearAllAlerts, "Action_Panel_ClearAllAlerts", SPCCommonDefinitions.SPCPanelKind, PanelCommands.ClearAllAlerts.ToString()),
                    new ActionData(Action_Panel_ArmForced, "Action_Panel_ArmForced", SPCCommonDefinitions.SPCPanelKind, PanelCommands.ArmForced.ToString()),
                    new ActionData(Action_Area_FullSet, "Action_Area_FullSet", SPCCommonDefinitions.SPCAreaKind, AreaCommands.FullSet.ToString()),
                    new ActionData(Action_Area_PartSetA, "Action_Area_PartSetA", SPCCommonDefinitions.SPCAreaKind, AreaCommands.PartialSetA.ToString()),
                    new ActionData(Action_Area_PartSetB, "Action_Area_PartSetB", SPCCommonDefinitions.SPCAreaKind, AreaCommands.PartialSetB.ToString()),
                    new ActionData(Action_Area_Unset, "Action_Area_Unset", SPCCommonDefinitions.SPCAreaKind, AreaCommands.Unset.ToString()),
                    new ActionData(Action_Area_ArmForced, "Action_Area_ArmForced", SPCCommonDefinitions.SPCAreaKind, AreaCommands.ArmForced.ToString()),
                    new ActionData(Action_Output_Clear, "Action_Output_Clear", SPCCommonDefinitions.SPCOutputKind, OutputCommands.Clear.ToString()),
                    new ActionData(Action_Output_Set, "Action_Output_Set", SPCCommonDefinitions.SPCOutputKind, OutputCommands.Set.ToString()),
                    new ActionData(Action_Zone_Inhibit, "Action_Zone_Inhibit", SPCCommonDefinitions.SPCZoneKind, ZoneCommands.Inhibit.ToString()),
                    new ActionData(Action_Zone_Deinhibit, "Action_Zone_Deinhibit", SPCCommonDefinitions.SPCZoneKind, ZoneCommands.Deinhibit.ToString()),
                    new ActionData(Action_Zone_Isolate, "Action_Zone_Isolate", SPCCommonDefinitions.SPCZoneKind, ZoneCommands.Isolate.ToString()),
                    new ActionData(Action_Zone_Deisolate, "Action_Zone_Deisolate", SPCCommonDefinitions.SPCZoneKind, ZoneCommands.Deisolate.ToString()),
                    new ActionData(Action_Zone_Restore,"Action_Zone_Restore", SPCCommonDefinitions.SPCZoneKind, ZoneCommands.Restore.ToString())
                };
            }

            /// <summary>
            /// Static field initializers run in declaration order, so this base must stay above the
            /// per-kind bases that read it. If it were moved below them, it would still be null
            /// when they read it. Concatenation would then yield a string too short to parse, and
            /// the Guid constructor would throw.
            /// </summary>
            private static string Action_Base = GUID_AB + "-" + GUID_C_ACTIONS;

            #region Action GUID's related with Whole Panel
            /// <summary>
            /// The last group here already has eleven digits, so the appended command value must be
            /// a single digit (0–9) for the group to reach the required twelve. A value of 10 or
            /// more, or a negative value, gives a string that new Guid rejects with
            /// FormatException. The leading 1 sets panel actions apart from area (2), output (3)
            /// and zone (4) actions. A command value of 5 would give the last group 100000000005.
            /// </summary>
            private static string Action_Panel_Base = Action_Base + "-10000000000";
            /// <summary>
            /// Action_Panel_Set is keyed on PanelCommands.ArmAll and Action_Panel_Unset on
            /// DisarmAll. GetActions pairs each Guid with the same command, so the field names and
            /// command names differ only in wording.
            /// </summary>
            public static readonly Guid Action_Panel_Set = new Guid(Action_Panel_Base + ((int)PanelCommands.ArmAll).ToString());
            public static readonly Guid Action_Panel_Unset = new Guid(Action_Panel_Base + ((int)PanelCommands.DisarmAll).ToString());
            public static readonly Guid Action_Panel_SilenceBells = new Guid(Action_Panel_Base + ((int)PanelCommands.SilenceAllBells).ToString());
            public static readonly Guid Action_Panel_SetDateAndTime = new Guid(Action_Panel_Base + ((int)PanelCommands.SetDateAndTime).ToString());
            public static readonly Guid Action_Panel_ClearAllAlerts = new Guid(Action_Panel_Base + ((int)PanelCommands.ClearAllAlerts).ToString());
            public static readonly Guid Action_Panel_ArmForced = new Guid(Action_Panel_Base + ((int)PanelCommands.ArmForced).ToString());
            #endregion

            #region Action GUID's related with Areas
            /// <summary>
            /// Same scheme with a leading 2, so an area command and a panel command that share a
            /// numeric value still get different Guids. Declaration order differs from GetActions,
            /// which is harmless because lookup compares values.
            /// </summary>
            private static string Action_Area_Base = Action_Base + "-20000000000";
            public static readonly Guid Action_Area_Unset = new Guid(Action_Area_Base + ((int)AreaCommands.Unset).ToString());
            public static readonly Guid Action_Area_PartSetA = new Guid(Action_Area_Base + ((int)AreaCommands.PartialSetA).ToString());
            public static readonly Guid Action_Area_PartSetB = new Guid(Action_Area_Base + ((int)AreaCommands.PartialSetB).ToString());
            public static readonly Guid Action_Area_FullSet = new Guid(Action_Area_Base + ((int)AreaCommands.FullSet).ToString());
            public static readonly Guid Action_Area_ArmForced = new Guid(Action_Area_Base + ((int)AreaCommands.ArmForced).ToString());
            #endregion

            #region Action GUID's related with Outputs
            /// <summary>
            /// Output actions use a leading 3 and the same single-digit rule for the OutputCommands
            /// values.
            /// </summary>
            private static string Action_Output_Base = Action_Base + "-30000000000";
            public static readonly Guid Action_Output_Clear = new Guid(Action_Output_Base + ((int)OutputCommands.Clear).ToString());
            public static readonly Guid Action_Output_Set = new Guid(Action_Output_Base + ((int)OutputCommands.Set).ToString());
            #endregion

            #region Action GUID's related with Zone
            /// <summary>
            /// Zone actions use a leading 4. Five ZoneCommands values must each be 0–9 and distinct
            /// from one another, or a Guid fails to parse or duplicates another.
            /// </summary>
            private static string Action_Zone_Base = Action_Base + "-40000000000";
            public static readonly Guid Action_Zone_Inhibit = new Guid(Action_Zone_Base + ((int)ZoneCommands.Inhibit).ToString());
            public static readonly Guid Action_Zone_Deinhibit = new Guid(Action_Zone_Base + ((int)ZoneCommands.Deinhibit).ToString());
            public static readonly Guid Action_Zone_Isolate = new Guid(Action_Zone_Base + ((int)ZoneCommands.Isolate).ToString());
            public static readonly Guid Action_Zone_Deisolate = new Guid(Action_Zone_Base + ((int)ZoneCommands.Deisolate).ToString());
            public static readonly Guid Action_Zone_Restore = new Guid(Action_Zone_Base + ((int)ZoneCommands.Restore).ToString());

            #endregion
        }

        #endregion

        #region Icon Guids

        /// <summary>
        /// For Panel, Area, Output, Keyboard and Expander, the result equals the matching Icons
        /// field, because those fields are built from the same type digit, nine zeros and two-digit
        /// state. A Zone item type without a detector follows the same nine-zero pattern.
        /// </summary>
        public static Guid GetIconKey(SPCState state, SPCItemTypes itemType)
        {
            // Builds the icon key from item type and state, using one digit for the item type,
            // nine zeros, then the state as two digits. The final group of a Guid must be exactly
            // 12 hex digits, so this only parses when itemType is 0–9 and state is 0–99; a
            // larger value makes the Guid constructor throw FormatException. For example, item
            // type 2 with state 7 gives the last group "200000000007".
            return new Guid($"{GUID_AB}-{GUID_C_ICONS}-{(int)itemType:0}000000000{(int)state:00}");
        }

        /// <summary>
        /// Builds a detector-specific zone key: the Zone type digit, seven zeros, two digits of
        /// detector type, then two digits of state, for twelve digits in all. It parses only when
        /// the Zone value is 0–9 and the detector type and state are each 0–99. It yields the same
        /// Guid as the Icons.Zone_* field for that detector and state, so run-time state lookups
        /// can be matched against those fields.
        /// </summary>
        public static Guid GetIconKey(SPCState state, DetectorTypes detectorType)
        {
            // With a Zone value of 3, detector type 4 and state 12, the last group is
            // 300000000412. A detector type of 0 gives the same key as the other overload called
            // with SPCItemTypes.Zone.
            return new Guid($"{GUID_AB}-{GUID_C_ICONS}-{(int)SPCItemTypes.Zone:0}0000000{(int)detectorType:00}{(int)state:00}");
        }

        /// <summary>
        /// Named icon keys laid out in the same digit pattern that GetIconKey produces. All members
        /// are static and initialized in declaration order, so every base string must appear above
        /// the fields that read it.
        /// </summary>
        public class Icons
        {
            /// <summary>
            /// The constructor does nothing, and all members are static, so an instance carries no
            /// data.
            /// </summary>
            public Icons()
            {
            }

            /// <summary>
            /// Ends with the hyphen before the last group, so each base only appends the
            /// twelve-digit part.
            /// </summary>
            private static string Guid_Base = $"{GUID_AB}-{GUID_C_ICONS}-";
            /// <summary>
            /// A fallback key whose last group contains no run of zeros. Neither GetIconKey
            /// overload can produce it, so it never collides with a state icon.
            /// </summary>
            public static readonly Guid Unknown = new Guid(Guid_Base + "999999999999");
            /// <summary>
            /// Nine zeros sit between a single-digit item type and a two-digit state to fill the
            /// twelve-digit group. Zone keys instead use seven zeros to leave room for the detector
            /// digits.
            /// </summary>
            private static string NueveCeros       = $"000000000";
            #region Panel icons Guids

            /// <summary>
            /// Appends the item-type number without a format, unlike the :0 format in GetIconKey.
            /// The two agree for values 0–9. A value of 10 or more would add a digit and break the
            /// Guid here, just as it does in GetIconKey.
            /// </summary>
            private static string Panel_Base = $"{Guid_Base}{(int)SPCItemTypes.Panel}{NueveCeros}";
            /// <summary>
            /// The :00 format pads each state to two digits, so a state value of 3 gives a last
            /// group ending 03. Two panel states with the same numeric value would produce equal
            /// Guids.
            /// </summary>
            public static readonly Guid Panel_Disabled        = new Guid($"{Panel_Base}{(int)SPCState.Panel_Disable      :00}");
            public static readonly Guid Panel_Enabled         = new Guid($"{Panel_Base}{(int)SPCState.Panel_Enable       :00}");
            public static readonly Guid Panel_Unknown         = new Guid($"{Panel_Base}{(int)SPCState.Panel_Unknown       :00}");
            public static readonly Guid Panel_WithAlerts_One  = new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_One :00}");
            public static readonly Guid Panel_WithAlerts_Two  = new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_Two :00}");
            public static readonly Guid Panel_WithAlerts_Three= new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_Three:00}");
            public static readonly Guid Panel_WithAlerts_Four = new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_Four :00}");
            public static readonly Guid Panel_WithAlerts_Five = new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_Five :00}");
            public static readonly Guid Panel_WithAlerts_Six  = new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_Six  :00}");
            public static readonly Guid Panel_WithAlerts_Seven= new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_Seven:00}");
            public static readonly Guid Panel_WithAlerts_Eight= new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_Eight:00}");
            public static readonly Guid Panel_WithAlerts_Nine = new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_Nine :00}");
            public static readonly Guid Panel_WithAlerts_A_Lot= new Guid($"{Panel_Base}{(int)SPCState.Panel_WithAlerts_A_Lot :00}");
            public static readonly Guid Panel_Connected       = new Guid($"{Panel_Base}{(int)SPCState.Panel_Connected     :00}");
            #endregion

            #region Area icons Guids
            /// <summary>
            /// Area keys use the Area type digit with the same nine-zero padding, so
            /// GetIconKey(state, SPCItemTypes.Area) returns these fields for the listed states.
            /// </summary>
            private static string Area_Base = $"{Guid_Base}{(int)SPCItemTypes.Area}{NueveCeros}";
            public static readonly Guid Area_Unknown    = new Guid($"{Area_Base}{(int)SPCState.Area_Unknown      :00}");
            public static readonly Guid Area_Unset      = new Guid($"{Area_Base}{(int)SPCState.Area_Unset        :00}");
            public static readonly Guid Area_Fullset    = new Guid($"{Area_Base}{(int)SPCState.Area_FullSet      :00}");
            public static readonly Guid Area_Partset_A  = new Guid($"{Area_Base}{(int)SPCState.Area_PartSetA     :00}");
            public static readonly Guid Area_Partset_B  = new Guid($"{Area_Base}{(int)SPCState.Area_PartSetB     :00}");
            public static readonly Guid Area_Disabled   = new Guid($"{Area_Base}{(int)SPCState.Area_Disabled     :00}");
            #endregion 

            #region Detector icons Guids
            /// <summary>
            /// Two-digit state strings indexed 0–8 by every Zone_* field below. The fields rely on
            /// this exact order: index 1 is Zone_Unset, which the fields name Standby. Index 2 is
            /// Zone_Set, named Armed, and index 6 is Zone_Bypass, named Bypassed. The list must
            /// stay above those fields so it is filled before they read it. It is public and
            /// mutable, but the Guids are computed once at type initialization, so later edits to
            /// the list do not change them.
            /// </summary>
            public static List<string> _SPCZoneStates = new List<string>()
            {
                $"{(int)SPCState.Zone_Unknown  :00}",
                $"{(int)SPCState.Zone_Unset  :00}",
                $"{(int)SPCState.Zone_Set    :00}",
                $"{(int)SPCState.Zone_Alarm    :00}",
                $"{(int)SPCState.Zone_Trouble  :00}",
                $"{(int)SPCState.Zone_Tamper   :00}",
                $"{(int)SPCState.Zone_Bypass :00}",
                $"{(int)SPCState.Zone_Disabled :00}",
                $"{(int)SPCState.Zone_Open     :00}"
            };
            /// <summary>
            /// Zone keys reserve two digits for the detector type after seven zeros. Together with
            /// the two state digits, this fills exactly twelve digits, the same layout as
            /// GetIconKey(state, detectorType).
            /// </summary>
            private static string Zone_Base = $"{Guid_Base}{(int)SPCItemTypes.Zone}0000000";
            /// <summary>
            /// Each detector base fixes the first ten digits of the group. Two detector types with
            /// the same numeric value would give identical bases and identical Guids.
            /// </summary>
            private static string Zone_Volumetric_Base   = $"{Zone_Base}{(int)DetectorTypes.Volumetric  :00}";
            private static string Zone_Seismic_Base      = $"{Zone_Base}{(int)DetectorTypes.Seismic     :00}";
            private static string Zone_GlassBreak_Base   = $"{Zone_Base}{(int)DetectorTypes.GlassBreak  :00}";
            private static string Zone_Magnetic_Base     = $"{Zone_Base}{(int)DetectorTypes.MagneticContact    :00}";
            private static string Zone_PanicButton_Base  = $"{Zone_Base}{(int)DetectorTypes.PanicButton :00}";
            private static string Zone_Fire_Base         = $"{Zone_Base}{(int)DetectorTypes.Fire        :00}";
            private static string Zone_Gas_Base          = $"{Zone_Base}{(int)DetectorTypes.Gas         :00}";
            private static string Zone_Generic_Base      = $"{Zone_Base}{(int)DetectorTypes.Generic     :00}";
            private static string Zone_Liquid_Base       = $"{Zone_Base}{(int)DetectorTypes.Liquid      :00}";
            private static string Zone_P2P_Base          = $"{Zone_Base}{(int)DetectorTypes.P2P         :00}";
            private static string Zone_Technical_Base    = $"{Zone_Base}{(int)DetectorTypes.Technical   :00}";
            private static string Zone_Temperature_Base  = $"{Zone_Base}{(int)DetectorTypes.Temperature :00}";

            /// <summary>
            /// Each detector block builds nine keys from its base and the nine state strings, so
            /// each detector gets one Guid per zone state. For example, Zone_Volumetric_Alarm
            /// equals GetIconKey(SPCState.Zone_Alarm, DetectorTypes.Volumetric).
            /// </summary>
            public static readonly Guid Zone_Volumetric_Unknown      = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Volumetric_Standby      = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Volumetric_Armed        = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Volumetric_Alarm        = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Volumetric_Trouble      = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Volumetric_Tamper       = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Volumetric_Bypassed     = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Volumetric_Disabled     = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Volumetric_Open         = new Guid($"{Zone_Volumetric_Base}{_SPCZoneStates[8]}");

            /// <summary>
            /// Same nine states in the same index order as the volumetric block; only the detector
            /// digits in the base differ.
            /// </summary>
            public static readonly Guid Zone_Seismic_Unknown         = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Seismic_Standby         = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Seismic_Armed           = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Seismic_Alarm           = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Seismic_Trouble         = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Seismic_Tamper          = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Seismic_Bypassed        = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Seismic_Disabled        = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Seismic_Open            = new Guid($"{Zone_Seismic_Base}{_SPCZoneStates[8]}");

            public static readonly Guid Zone_GlassBreak_Unknown      = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_GlassBreak_Standby      = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_GlassBreak_Armed        = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_GlassBreak_Alarm        = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_GlassBreak_Trouble      = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_GlassBreak_Tamper       = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_GlassBreak_Bypassed     = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_GlassBreak_Disabled     = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_GlassBreak_Open         = new Guid($"{Zone_GlassBreak_Base}{_SPCZoneStates[8]}");

            public static readonly Guid Zone_Magnetic_Unknown        = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Magnetic_Standby        = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Magnetic_Armed          = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Magnetic_Alarm          = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Magnetic_Trouble        = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Magnetic_Tamper         = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Magnetic_Bypassed       = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Magnetic_Disabled       = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Magnetic_Open           = new Guid($"{Zone_Magnetic_Base}{_SPCZoneStates[8]}");

            public static readonly Guid Zone_PanicButton_Unknown     = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_PanicButton_Standby     = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_PanicButton_Armed       = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_PanicButton_Alarm       = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_PanicButton_Trouble     = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_PanicButton_Tamper      = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_PanicButton_Bypassed    = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_PanicButton_Disabled    = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_PanicButton_Open        = new Guid($"{Zone_PanicButton_Base}{_SPCZoneStates[8]}");

            /// <summary>
            /// Fire keys follow the same pattern, so GetIconKey(SPCState.Zone_Tamper,
            /// DetectorTypes.Fire) returns Zone_Fire_Tamper.
            /// </summary>
            public static readonly Guid Zone_Fire_Unknown            = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Fire_Standby            = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Fire_Armed              = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Fire_Alarm              = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Fire_Trouble            = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Fire_Tamper             = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Fire_Bypassed           = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Fire_Disabled           = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Fire_Open               = new Guid($"{Zone_Fire_Base}{_SPCZoneStates[8]}");

            public static readonly Guid Zone_Gas_Unknown             = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Gas_Standby             = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Gas_Armed               = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Gas_Alarm               = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Gas_Trouble             = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Gas_Tamper              = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Gas_Bypassed            = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Gas_Disabled            = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Gas_Open                = new Guid($"{Zone_Gas_Base}{_SPCZoneStates[8]}");

            public static readonly Guid Zone_Generic_Unknown         = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Generic_Standby         = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Generic_Armed           = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Generic_Alarm           = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Generic_Trouble         = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Generic_Tamper          = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Generic_Bypassed        = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Generic_Disabled        = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Generic_Open            = new Guid($"{Zone_Generic_Base}{_SPCZoneStates[8]}");

            public static readonly Guid Zone_Liquid_Unknown          = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Liquid_Standby          = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Liquid_Armed            = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Liquid_Alarm            = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Liquid_Trouble          = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Liquid_Tamper           = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Liquid_Bypassed         = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Liquid_Disabled         = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Liquid_Open             = new Guid($"{Zone_Liquid_Base}{_SPCZoneStates[8]}");

            /// <summary>
            /// P2P keys use the P2P detector digits with the same nine state strings.
            /// </summary>
            public static readonly Guid Zone_P2P_Unknown             = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_P2P_Standby             = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_P2P_Armed               = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_P2P_Alarm               = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_P2P_Trouble             = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_P2P_Tamper              = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_P2P_Bypassed            = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_P2P_Disabled            = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_P2P_Open                = new Guid($"{Zone_P2P_Base}{_SPCZoneStates[8]}");

            public static readonly Guid Zone_Technical_Unknown       = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Technical_Standby       = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Technical_Armed         = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Technical_Alarm         = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Technical_Trouble       = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Technical_Tamper        = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Technical_Bypassed      = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Technical_Disabled      = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Technical_Open          = new Guid($"{Zone_Technical_Base}{_SPCZoneStates[8]}");

            /// <summary>
            /// The temperature block is the last detector block; a new detector type needs its own
            /// base and nine fields in the same index order to stay in step with GetIconKey.
            /// </summary>
            public static readonly Guid Zone_Temperature_Unknown     = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[0]}");
            public static readonly Guid Zone_Temperature_Standby     = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[1]}");
            public static readonly Guid Zone_Temperature_Armed       = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[2]}");
            public static readonly Guid Zone_Temperature_Alarm       = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[3]}");
            public static readonly Guid Zone_Temperature_Trouble     = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[4]}");
            public static readonly Guid Zone_Temperature_Tamper      = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[5]}");
            public static readonly Guid Zone_Temperature_Bypassed    = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[6]}");
            public static readonly Guid Zone_Temperature_Disabled    = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[7]}");
            public static readonly Guid Zone_Temperature_Open        = new Guid($"{Zone_Temperature_Base}{_SPCZoneStates[8]}");
            #endregion

            #region Output icons Guids
            /// <summary>
            /// Output keys follow the panel pattern with the Output type digit, so
            /// GetIconKey(state, SPCItemTypes.Output) matches these three fields.
            /// </summary>
            private static string Output_Base = $"{Guid_Base}{(int)SPCItemTypes.Output}{NueveCeros}";
            public static readonly Guid Output_Clear    = new Guid($"{Output_Base}{(int)SPCState.Output_Clear  :00}");
            public static readonly Guid Output_Set      = new Guid($"{Output_Base}{(int)SPCState.Output_Set    :00}");
            public static readonly Guid Output_Unknown  = new Guid($"{Output_Base}{(int)SPCState.Output_Unknown:00}");
            #endregion

            #region Keyboards icons Guids
            /// <summary>
            /// The Keyboard fields use SPCItemTypes.Keyboard, so their keys agree with
            /// GetIconKey(state, SPCItemTypes.Keyboard).
            /// </summary>
            private static string Keyboard_Base = $"{Guid_Base}{(int)SPCItemTypes.Keyboard}{NueveCeros}";
            /// <summary>
            /// Only two keyboard states have named keys. Any other keyboard state still gets a key
            /// from GetIconKey, but no field here equals it.
            /// </summary>
            public static readonly Guid Keyboard_Idle    = new Guid($"{Keyboard_Base}{(int)SPCState.Keyboard_Idle         :00}");
            public static readonly Guid Keyboard_Unknown = new Guid($"{Keyboard_Base}{(int)SPCState.Keyboard_Unknown      :00}");
            #endregion

            #region Expanders icons Guids
            /// <summary>
            /// Expander keys use the Expander type digit with nine zeros, the same layout as the
            /// panel, area, output and keyboard icons.
            /// </summary>
            private static string Expander_Base = $"{Guid_Base}{(int)SPCItemTypes.Expander}{NueveCeros}";
            /// <summary>
            /// Like the keyboard, only idle and unknown expander states have named keys; other
            /// states reach GetIconKey without a matching field.
            /// </summary>
            public static readonly Guid Expander_Idle    = new Guid($"{Expander_Base}{(int)SPCState.Expander_Idle       :00}");
            public static readonly Guid Expander_Unknown = new Guid($"{Expander_Base}{(int)SPCState.Expander_Unknown    :00}");
            #endregion
        }

        #endregion        
    }
}
