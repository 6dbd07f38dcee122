/*
 * Process state of an item: 0 is normal, 1 is actuated and 2 is tamper.
 */
namespace TORDABEX.SPC.Common.Definitions
{
    public enum SPCProcState
    {
        Normal=0,
        Actuated=1,
        Tamper=2
    }
}
