/*
 * Area arming operations 0–4; ArmForced here is 4, while in PanelCommands it is 5.
 */
namespace TORDABEX.SPC.Common.Commands
{
    public enum AreaCommands
    {
        Unset=0,
        PartialSetA=1,
        PartialSetB=2,
        FullSet=3,
        ArmForced=4
    }
}
