/*
 * Panel-wide operations numbered 0–5; every value is explicit, so reordering the members does not
 * renumber them.
 */
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Config;

namespace TORDABEX.SPC.Common.Commands
{
    public enum PanelCommands
    {
        SilenceAllBells=0,
        ArmAll=1,
        DisarmAll=2,
        SetDateAndTime=3,
        ClearAllAlerts=4,
        ArmForced=5
    }
}
