/*
 * Declares zone event codes and two int status codings whose numbers disagree for the same
 * condition.
 */
namespace TORDABEX.SPC.Common.Entities
{
    public enum ZoneEvents : uint
    {
        Z_Alarm_Begin = 1000,
        Z_Alarm_End = 1100,
        Z_Tamper_Begin=1200,
        Z_Tamper_End=1300,
        Z_Inhibit_Begin=1400,
        Z_Inhibit_End=1500,
        Z_Isolate_Begin=1600,
        Z_Isolate_End=1700,
        Z_Trouble_Begin=1800,
        Z_Trouble_End=1900,
        /// <summary>
        /// Open codes step by 1, not by 100 like the pairs above.
        /// </summary>
        Z_Open_Begin=2100,
        Z_Open_End=2101
    }

    public enum ZoneStatus :int
    {
       Zone_OK=0,
       Zone_Alarmed=1,
       Zone_Inhibited=2,
       Zone_Isolated=3,
       Zone_Tampered=4,
       Zone_Trouble=5
    }

    /// <summary>
    /// Numbered implicitly from 0, so Zone_Alarm is 5 here but Zone_Alarmed is 1 above, and no
    /// direct cast maps one to the other.
    /// </summary>
    public enum ZoneStatusAsGetStatusCommand:int
    {
        Zone_OK = 0,
        Zone_Inhibit,
        Zone_Isolate,
        Zone_Soak,
        Zone_Tamper,
        Zone_Alarm,
        Zone_OKNotUsedRecently,
        Zone_Trouble,
        Zone_Masked,
        Zone_PostAlarm
    }

}
