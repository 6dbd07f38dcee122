/*
 * Output operations: Clear is 0 and Set is 1, the same numbers as OutputState.
 */
namespace TORDABEX.SPC.Common.Commands
{
    public enum OutputCommands
    {
        Clear=0,
        Set=1
    }
}
