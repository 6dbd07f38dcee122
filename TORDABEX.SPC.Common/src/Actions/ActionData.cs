/*
 * Plain record for one action: an id Guid, a name stored as ActionName, a kind Guid and a command
 * string, all set by the constructor and writable afterwards.
 */
using System;

namespace TORDABEX.SPC.Common.Actions
{
    public class ActionData
    {
        public ActionData(Guid actionId, string name, Guid kind, string command )
        {
            ActionId = actionId;
            ActionName = name;
            Kind = kind;
            Command = command;
        }

        public Guid ActionId { get; set; }
        public string ActionName { get; set; }
        public Guid Kind { get; set; }
        public string Command { get; set; }
    }
}
