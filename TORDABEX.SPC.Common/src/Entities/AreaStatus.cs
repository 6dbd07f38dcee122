/*
 * Area set states 0–4, numbered like the same-named AreaCommands members.
 */
namespace TORDABEX.SPC.Common.Entities
{
    public enum AreaStatus
    {
        Area_Unset = 0,
        Area_SetA = 1,
        Area_SetB = 2,
        Area_FullySet = 3,
        Area_ArmForced = 4
    }
}
