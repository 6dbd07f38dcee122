/*
 * Alert operations numbered 0–4, with the same names and numbers as ZoneCommands.
 */
namespace TORDABEX.SPC.Common.Commands
{
    public enum AlertCommands
    {
        Inhibit=0,
        Deinhibit=1,
        Isolate=2,
        Deisolate=3,
        Restore=4
    }
}
