using TORDABEX.SPC.Common.Definitions;

namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>Readable names for the events the Panel raises itself.</summary>
    public static class SPCEventTranslator
    {
        public static string GetEventName(SPCState state)
        {
            return state.ToString().Replace('_', ' ');
        }
    }
}
