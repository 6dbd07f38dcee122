// Stand-in for the VMS host's SDK (VideoOS.Platform.Background, .Data, .RuleAction): server-side
// plug-ins, item status notices, events and rule actions. Only the members the plug-in calls;
// status notices are printed.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using VideoOS.Platform.Data;

namespace VideoOS.Platform.Background
{
    public abstract class BackgroundPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract void Init();
        public abstract void Close();
        public virtual List<EnvironmentType> TargetEnvironments { get { return new List<EnvironmentType> { EnvironmentType.Service }; } }
    }

    public class EventServerControl
    {
        public static EventServerControl Instance { get; } = new EventServerControl();

        /// <summary>
        /// Only prints the item's name and map icon key, whereas the host's own version passes the
        /// changed status on to its event server so that clients showing the item are updated; here
        /// nothing leaves the process.
        /// </summary>
        public void ItemStatusChanged(Item item)
        {
            Console.WriteLine($"[VMS] ItemStatusChanged '{item.Name}' icon {item.MapIconKey}");
        }

        public void ItemContextMenuChanged(Item item)
        {
            Console.WriteLine($"[VMS] ItemContextMenuChanged '{item.Name}'");
        }
    }
}

namespace VideoOS.Platform.Data
{
    public class EventSource
    {
        public FQID FQID { get; set; }
        public string Name { get; set; }
    }

    public class EventHeader
    {
        public Guid ID { get; set; }
        public DateTime Timestamp { get; set; }
        public string Type { get; set; }
        public string Class { get; set; }
        public string Name { get; set; }
        public string Message { get; set; }
        public string CustomTag { get; set; }
        public EventSource Source { get; set; }
    }

    public class BaseEvent
    {
        public EventHeader EventHeader { get; set; }
    }

    public class AnalyticsEvent : BaseEvent
    {
    }
}

namespace VideoOS.Platform.RuleAction
{
    public class ActionElement
    {
        public string DefaultText { get; set; }
        public Collection<Guid> ItemKinds { get; set; }
    }

    public class ActionDefinition
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string SelectionText { get; set; }
        public string DescriptionText { get; set; }
        public ActionElement ActionItemKind { get; set; }
    }

    /// <summary>The rule actions a plug-in offers; the host runs ExecuteAction when a rule fires.</summary>
    public abstract class ActionManager
    {
        public abstract Collection<ActionDefinition> GetActionDefinitions();
        public abstract void ExecuteAction(Guid actionId, Collection<FQID> actionItems, BaseEvent sourceEvent);
    }
}
