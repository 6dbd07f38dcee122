namespace TORDABEX.SPC.Common.Definitions
{
    /// <summary>
    /// Reasons a set or unset did not happen. The values 100, 1000 and 2000 mark where each range
    /// of area, zone and alert reasons starts. Values from 10000 on are other reasons.
    /// </summary>
    public enum SPCReasons
    {
        No_Issue=0,             // Normal
        Interlocked=1,          // Cannot unset due to interlock
        Time_Locked=2,          // Cannot unset due to time lock
        Area=100,               // Area reason values range
        Zone=1000,              // Zone reason values range
        Alert=2000,             // Alert reason values range
        Unknown=10000,          // All other reasons
        Authorization=10001,    // Authorization needed
        Configuration=10002,    // Configuration Needed
        FOB=10003,              // Fob is necessary to set/unset the system
        Time_locked_Area=10004,    // Area Is Time Locked
        Interlocked_Area=10005, // Area Is Interlocked
        Engineer_on_Site=10006, // Interlock - Engineer On Site
        No_Rights=10007,        // Auto_Setting - No Rights
        /// <summary>
        /// This has the same value as No_Rights, so converting 10007 back to a name gives only one
        /// of the two.
        /// </summary>
        WPA_Alarm=10007
    }
}
