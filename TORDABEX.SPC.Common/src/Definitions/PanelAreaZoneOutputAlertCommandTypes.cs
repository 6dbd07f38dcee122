/*
 * One member for each command enum, named after PanelCommands, AreaCommands, ZoneCommands,
 * OutputCommands and AlertCommands.
 */
namespace TORDABEX.SPC.Common.Definitions
{
    public enum PanelAreaZoneOutputAlertCommandTypes
    {
        PanelCommands = 0,
        AreaCommands=1,
        ZoneCommands=2,
        OutputCommands=3,
        AlertCommands=4
    }
}
