/*
 * Holds the panel command codes as nested enums, each family starting at its own hundred (System
 * 100, Intrusion 200, Output 300, Alerts 400) with later members counting up by one, plus
 * zero-based lists of area modes and zone and alert actions.
 */
using TORDABEX.SPC.FleXML;

namespace TORDABEX.SPC.FleXML
{
    public class Commands
    {
        public enum Intrusion
        {
            /// <summary>
            /// Later members follow on from 200, so CMD_AREA_CHANGE_MODE is 202 and
            /// CMD_GET_WIRELESS_LOG is 211; inserting a member shifts every code after it.
            /// </summary>
            CMD_GET_AREA_STATUS = 200,
            CMD_GET_AREA_CHANGE_MODE_STATUS,
            CMD_AREA_CHANGE_MODE,
            CMD_GET_ALERT_STATUS,
            CMD_ALERT_CONTROL,
            CMD_SILENCE_ALL_BELLS,
            CMD_GET_ZONE_STATUS,
            CMD_GET_ZONE_CONFIG,
            CMD_ZONE_CONTROL,
            CMD_GET_SYSTEM_LOG,
            CMD_GET_ZONE_LOG,
            CMD_GET_WIRELESS_LOG
        }

        public enum AreaModes
        {
            /// <summary>
            /// Unset is 0 and FullSet is 3.
            /// </summary>
            Unset,
            PartSetA,
            PartSetB,
            FullSet
        }

        public enum Output
        {
            CMD_GET_MG_STATUS = 300,
            CMD_MG_CONTROL,
        }

        public enum Alerts
        {
            /// <summary>
            /// This shares its name with Intrusion's CMD_GET_ALERT_STATUS (203) but has the value
            /// 400, so the enum type chosen decides which code is used.
            /// </summary>
            CMD_GET_ALERT_STATUS = 400,
            CMD_ALERT_CONTROL,
        }

        public enum System
        {
            CMD_GET_PANEL_SUMMARY = 100,
            CMD_SET_CLOCK,
            CMD_GRANT_ENGINEER_ACCESS,
            CMD_GRANT_MANU_ACCESS,
            CMD_CLEAR_ALL_ALERTS
        }


        public enum ZoneActions
        {
            Inhibit,
            DeInhibit,
            Isolate,
            DeIsolate,
            Restore,
        }

        public enum AlertActions
        {
            Inhibit,
            DeInhibit,
            Isolate,
            DeIsolate,
            Restore,
        }

    }
}
