using System.Xml.XPath;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Config.Settings;
using static System.Net.Mime.MediaTypeNames;
using TORDABEX.SPC.Common.Config;

namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>
    /// Area event codes received from the panel. They are uint values to match the event number.
    /// </summary>
    public enum AreaEvent:uint
    {
        // Unset events
        Area_Unset = 3501,
        // Part Set A events
        Area_SetA = 3502,
        // Part Set B events
        Area_SetB = 3503,
        // Full Set events
        Area_SetFull = 3504,
        // Failed Set to "Other" events
        Area_FailedSet = 3511,
        // Entry Timout events
        Area_EntryTimeout = 3512,
        // Late to Set events
        Area_LateSet = 3513,
        // Late to unset
        Area_LateUnset = 3515,
        // Early to Set events
        Area_EarlySet = 3516,
        // Early to Unset events
        Area_EarlyUnset = 3517,
        //General events
        Area_AlarmConfirmed = 3500,
        //Force set event
        Area_ArmForced = 100
    }
}
