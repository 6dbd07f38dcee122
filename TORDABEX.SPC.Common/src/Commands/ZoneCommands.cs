/*
 * Zone operations 0–4, with the same names and numbers as AlertCommands.
 */
namespace TORDABEX.SPC.Common.Commands
{
    public enum ZoneCommands
    {
        Inhibit=0,
        Deinhibit=1,
        Isolate=2,
        Deisolate=3,
        Restore=4
    }
}
