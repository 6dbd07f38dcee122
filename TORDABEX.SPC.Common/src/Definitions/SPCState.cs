namespace TORDABEX.SPC.Common.Definitions
{
    /// <summary>
    /// States of the panel, areas, zones, outputs, keyboards and expanders in one number space.
    /// Each value is unique across all item kinds.
    /// </summary>
    public enum SPCState
    {
        // State - Panel
        Panel_Enable = 0,       // Panel is enabled
        Panel_Disable = 1,      // Panel is disabled
        Panel_Connected = 2,    // Panel is connected
        Panel_Disconnected = 3,  // Panel is disconnected
        /// <summary>
        /// The panel and zone groups are not contiguous: Panel_Unknown is 24 and Zone_Open is 23.
        /// </summary>
        Panel_Unknown=24,

        // State - Area
        Area_Unset = 4,
        Area_PartSetA = 5,
        Area_PartSetB = 6,
        Area_FullSet = 7,
        Area_Alarmed = 8,
        Area_Unknown=9,
        Area_Disabled = 10,

        // State - Zone
        Zone_Set = 11,
        Zone_Alarm=12,
        Zone_Trouble=13,
        Zone_Tamper=14,
        Zone_Bypass=15,
        Zone_Unset=16,
        Zone_Unknown=17,
        Zone_Disabled = 18,
        Zone_Open=23,   // for panic zones and possibly smoke detectors

        // State - PGM (Output)
        Output_Clear=19,
        Output_Set=20,
        Output_Unknown=21,
        Output_Disabled=22,

        Keyboard_Idle=25,
        Keyboard_Unknown=26,
        Expander_Idle=27,
        Expander_Unknown=28,

        /// <summary>
        /// The alert count states run from one to nine alerts, 29 to 37. Ten or more alerts fall
        /// into Panel_WithAlerts_A_Lot.
        /// </summary>
        Panel_WithAlerts_One=29,
        Panel_WithAlerts_Two=30,
        Panel_WithAlerts_Three=31,
        Panel_WithAlerts_Four=32,
        Panel_WithAlerts_Five=33,
        Panel_WithAlerts_Six=34,
        Panel_WithAlerts_Seven=35,
        Panel_WithAlerts_Eight=36,
        Panel_WithAlerts_Nine=37,
        Panel_WithAlerts_A_Lot=38,

        /// <summary>
        /// The arm-forced states were added after the keyboard and expander states, so they sit at
        /// the end.
        /// </summary>
        Panel_ArmForced = 39,
        Area_ArmForced = 40
    }
}
