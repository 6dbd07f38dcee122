/*
 * Event codes the panel reports, plus the notification contract. SPCEvents names numeric codes
 * with explicit values, listed out of numeric order. Most alarms have a restoral partner; in the
 * 1000 block the restoral is the alarm plus 100, so BurglaryAlarm_Instant 1000 pairs with
 * BurglaryRestoral_Instant 1100. ISPCNotification pairs the raw text with a Parse method that
 * returns a notification object.
 */
using System;
using System.Xml.XPath;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Config;

namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>
    /// SPC Events
    /// </summary>
    /// <remarks>Defined for Zones and Areas</remarks>

    public enum SPCEvents
    {
        AlarmConfirmed=3500,
        BurglaryAlarm_Instant = 1000, //T=Active, R = Clear
        BurglaryAlarm_EntranceExit = 1001,  //T=Active, R = Clear
        BurglaryAlarm_EndExit = 1002,   //T=Active, R = Clear
        BurglaryAlarm_EmergencyExit = 1004,
        ZoneAlarm_KeyAD = 1011,
        ZoneAlarm_NotUsed = 1012,
        ZoneAlarm_Shunt = 1013,
        ZoneAlarm_XShunt = 1014,
        ZoneAlarm_Trouble = 1015,
        ZoneAlarm_Doorlock = 1016,
        BurglaryAlarm_Seismic = 1017,   //T=Active, R = Clear
        ZoneAlarm_ArmAuth = 1021,
        BurglaryAlarm_BlockElement = 1022,  //T=Active, R = Clear
        ZoneAlarm_GlassBreak = 1023,    //T=Active, R = Clear
        PATSuspicious = 4204,
        UserTamperCode = 7001,
        Alert_OpenAlert = 7007,
        Alert_XBus=7009,
        SystemTamperCode = 7010,
        /// <summary>
        /// Each 10xx alarm listed above has its restoral at 11xx here; ZoneRestoral_Line 1105 and
        /// ZoneRestoral_Technical 1109 have no alarm partner.
        /// </summary>
        BurglaryRestoral_Instant = 1100,    //T=Active, R = Clear
        BurglaryRestoral_EntranceExit = 1101,
        BurglaryRestoral_EndExit = 1102,
        BurglaryRestoral_EmergencyExit = 1104,  //T=Active, R = Clear
        ZoneRestoral_Line = 1105,
        ZoneRestoral_Technical = 1109,  //T=Active, R = Clear
        ZoneRestoral_KeyAD = 1111,
        ZoneRestoral_NotUsed = 1112,
        ZoneRestoral_Shunt = 1113,
        ZoneRestoral_XShunt = 1114,
        ZoneRestoral_Trouble = 1115,
        ZoneRestoral_DoorLock = 1116,
        BurglaryRestoral_Seismic = 1117,    //T=Active, R = Clear
        ZoneRestoral_ArmAuth = 1121,
        BurglaryRestoral_BlockElement = 1122,  //T=Active, R = Clear
        ZoneRestoral_GlassBreak = 1123,    //T=Active, R = Clear
        PostAlarmDisarm=3515,
        PartitionAlarmAborted=3518,
        PATSuspicious_Restoral = 4205,
        /// <summary>
        /// The alert pairs run downward: closed 7006 sits below open 7007, and XBus restoral 7008
        /// sits below XBus alert 7009.
        /// </summary>
        Alert_ClosedAlert = 7006,
        Alert_XBus_Restoral = 7008,
        ZoneAlarm_Panic=1006,    //T=Active, R = Clear
        ZoneAlarm_Holdup=1007,    //T=Active, R = Clear
        ZoneRestoral_Panic=1106,
        ZoneRestoral_Holdup=1107,
        /// <summary>
        /// User pairs are not all adjacent: UserPanic_Alarm 4002 restores as 4008, while duress and
        /// holdup restore at the alarm code plus 1.
        /// </summary>
        UserDuress_Alarm=4000,
        UserDuress_Restoral=4001,
        UserPanic_Alarm=4002,
        UserPanic_Restoral=4008,
        UserHoldup_Alarm=4011,
        UserHoldup_Restoral=4012,
        /// <summary>
        /// HCD codes list three alarms at 4100–4102, their restorals at 4103–4105 in the same
        /// order, then a tamper at 4106.
        /// </summary>
        HCDPanic_Alarm = 4100,
        HCDTilt_Alarm = 4101,
        HCDBelt_Alarm = 4102,
        HCDPanic_Restoral = 4103,
        HCDTilt_Restoral = 4104,
        HCDBelt_Restoral = 4105,
        HCDTamper = 4106,
        PATPanic_Alarm=4200,
        PATPanic_Restoral=4201,
        PATHoldup_Alarm=4202,
        PATHoldup_Restoral=4203,
        XBusPanic_Alarm=5348,
        XBusPanic_Restoral=5349,
        ZoneAlarm_Fire=1003,
        ZoneRestoral_Fire=1103,
        XBusFire_Alarm=5350,
        XBusFire_Restoral=5351
    }

    /// <summary>
    /// Parse takes an XML string and returns an ISPCNotification; FullContent has a public setter,
    /// so it can be set apart from parsing.
    /// </summary>
    public interface ISPCNotification
    {
        string FullContent { get; set; }
        ISPCNotification Parse(String XMLNotification);
    }
}
