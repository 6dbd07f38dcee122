// Stand-in for the VMS host's SDK (VideoOS.Platform): items, item configuration, environment,
// security. Only the members the plug-in calls. Item configuration is kept in memory and in one
// XML file (Configuration.FilePath, from the environment variable VIDEOOS_CONFIG_FILE by default).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.RuleAction;

namespace VideoOS.Platform
{
    /// <summary>
    /// Keeps each item as an XElement keyed by its id attribute and tagged with the saving
    /// plug-in's id. Every read rebuilds fresh Item objects through FromXml and filters them, and
    /// it filters by plug-in only when an id is given, so GetParent and GetChildren search across
    /// all plug-ins. Saving replaces any element with the same object id, whatever its plug-in, and
    /// deleting removes it; both do so under one lock before the file is rewritten.
    /// EnvironmentManager calls each receiver whose filter has the message's id synchronously on
    /// the sending thread and returns their results in order. SecurityAccess passes only when
    /// Rights lists the permission for the SID and otherwise throws NotAuthorizedMIPException,
    /// while RegisterItem and UnregisterItem only print.
    /// </summary>
    public enum FolderType { No }

    public enum EnvironmentType { Service, Administration, SmartClient }

    public class ServerId
    {
        public ServerId(Guid id) { Id = id; }
        public Guid Id { get; }
    }

    public class FQID
    {
        public FQID() { }
        public FQID(ServerId serverId, Guid parentId, Guid objectId, FolderType folderType, Guid kind)
        {
            ServerId = serverId; ParentId = parentId; ObjectId = objectId; FolderType = folderType; Kind = kind;
        }
        public ServerId ServerId { get; set; }
        public Guid ParentId { get; set; }
        public Guid ObjectId { get; set; }
        public FolderType FolderType { get; set; }
        public Guid Kind { get; set; }
        /// <summary>An id that is no Guid, e.g. a user's SID.</summary>
        public string ObjectIdString { get; set; }
    }

    /// <summary>Kinds of built-in objects.</summary>
    public static class Kind
    {
        public static readonly Guid User = new Guid("00000000-0000-0000-0000-0000000000f1");
    }

    public class MapAlarmContextMenu
    {
        public MapAlarmContextMenu() { Enabled = true; }
        public MapAlarmContextMenu(string displayName, string command, Icon icon)
        {
            DisplayName = displayName; Command = command; Enabled = true;
        }
        public string DisplayName { get; set; }
        public string Command { get; set; }
        public bool Enabled { get; set; }
    }

    public class Item
    {
        public Item(FQID fqid, string name) { FQID = fqid; Name = name; }
        public Item(ServerId serverId, Guid parentId, Guid objectId, string name, FolderType folderType, Guid kind)
            : this(new FQID(serverId, parentId, objectId, folderType, kind), name) { }

        public FQID FQID { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
        public Guid MapIconKey { get; set; }
        public Collection<MapAlarmContextMenu> ContextMenu { get; set; } = new Collection<MapAlarmContextMenu>();

        /// <summary>The stored item whose ObjectId is this item's ParentId, or null.</summary>
        public Item GetParent() { return Configuration.Instance.Find(i => i.FQID.ObjectId == FQID.ParentId).FirstOrDefault(); }

        /// <summary>The stored items whose ParentId is this item's ObjectId.</summary>
        public List<Item> GetChildren() { return Configuration.Instance.Find(i => i.FQID.ParentId == FQID.ObjectId); }
    }

    /// <summary>
    /// Item configuration per plug-in. Every read hands out new Item objects, as the host does, so a
    /// change counts only after SaveItemConfiguration. Each save or delete rewrites the XML file.
    /// </summary>
    public class Configuration
    {
        private static string filePath = Environment.GetEnvironmentVariable("VIDEOOS_CONFIG_FILE");
        private readonly List<XElement> items = new List<XElement>();
        private readonly object sync = new object();

        public static Configuration Instance { get; } = new Configuration();

        private Configuration() { Load(); }

        /// <summary>The XML file the configuration is kept in (null: memory only). Setting it loads that file.</summary>
        public static string FilePath { get { return filePath; } set { filePath = value; Instance.Load(); } }

        /// <summary>Forgets what is in memory and reads the file again, as the host does on its next start.</summary>
        public void Load()
        {
            lock (sync)
            {
                items.Clear();
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                    items.AddRange(XDocument.Load(filePath).Root.Elements("Item"));
            }
        }

        public List<Item> GetItemConfigurations(Guid pluginId, Item parentItem, Guid kind)
        {
            return Find(i => i.FQID.Kind == kind && (parentItem == null || i.FQID.ParentId == parentItem.FQID.ObjectId), pluginId);
        }

        public Item GetItemConfiguration(Guid pluginId, Guid kind, Guid objectId)
        {
            return Find(i => i.FQID.Kind == kind && i.FQID.ObjectId == objectId, pluginId).FirstOrDefault();
        }

        public List<Item> GetItemsByKind(Guid kind) { return Find(i => i.FQID.Kind == kind); }

        public void SaveItemConfiguration(Guid pluginId, Item item)
        {
            lock (sync)
            {
                items.RemoveAll(e => (Guid)e.Attribute("id") == item.FQID.ObjectId);
                items.Add(ToXml(pluginId, item));
                Write();
            }
            Console.WriteLine($"[VMS] SaveItemConfiguration '{item.Name}' ({item.FQID.ObjectId})");
        }

        public void DeleteItemConfiguration(Guid pluginId, Item item)
        {
            lock (sync)
            {
                items.RemoveAll(e => (Guid)e.Attribute("id") == item.FQID.ObjectId);
                Write();
            }
            Console.WriteLine($"[VMS] DeleteItemConfiguration '{item.Name}' ({item.FQID.ObjectId})");
        }

        internal List<Item> Find(Func<Item, bool> match, Guid? pluginId = null)
        {
            lock (sync)
                return items.Where(e => pluginId == null || (Guid)e.Attribute("plugin") == pluginId).Select(FromXml).Where(match).ToList();
        }

        private void Write()
        {
            if (!string.IsNullOrEmpty(filePath))
                new XDocument(new XElement("Configuration", items)).Save(filePath);
        }

        private static XElement ToXml(Guid pluginId, Item item)
        {
            return new XElement("Item",
                new XAttribute("plugin", pluginId), new XAttribute("server", item.FQID.ServerId?.Id ?? Guid.Empty),
                new XAttribute("parent", item.FQID.ParentId), new XAttribute("id", item.FQID.ObjectId),
                new XAttribute("kind", item.FQID.Kind), new XAttribute("folder", item.FQID.FolderType),
                new XAttribute("name", item.Name ?? ""), new XAttribute("enabled", item.Enabled), new XAttribute("icon", item.MapIconKey),
                item.Properties.Select(p => new XElement("Property", new XAttribute("key", p.Key), new XAttribute("value", p.Value ?? ""))),
                item.ContextMenu.Select(m => new XElement("Menu", new XAttribute("text", m.DisplayName ?? ""), new XAttribute("command", m.Command ?? ""), new XAttribute("enabled", m.Enabled))));
        }

        private static Item FromXml(XElement e)
        {
            var item = new Item(new ServerId((Guid)e.Attribute("server")), (Guid)e.Attribute("parent"), (Guid)e.Attribute("id"),
                (string)e.Attribute("name"), (FolderType)Enum.Parse(typeof(FolderType), (string)e.Attribute("folder")), (Guid)e.Attribute("kind"))
            {
                Enabled = (bool)e.Attribute("enabled"),
                MapIconKey = (Guid)e.Attribute("icon")
            };
            foreach (var p in e.Elements("Property"))
                item.Properties[(string)p.Attribute("key")] = (string)p.Attribute("value");
            foreach (var m in e.Elements("Menu"))
                item.ContextMenu.Add(new MapAlarmContextMenu((string)m.Attribute("text"), (string)m.Attribute("command"), null) { Enabled = (bool)m.Attribute("enabled") });
            return item;
        }
    }

    /// <summary>The host environment: logs and messages are recorded in public lists and printed.</summary>
    public class EnvironmentManager
    {
        public static EnvironmentManager Instance { get; } = new EnvironmentManager();

        public EnvironmentType EnvironmentType { get; set; } = EnvironmentType.Service;
        public FQID MasterSite { get; set; } = new FQID(new ServerId(Guid.NewGuid()), Guid.Empty, Guid.NewGuid(), FolderType.No, Guid.Empty);
        public bool TraceMessageCommunication { get; set; }

        public List<string> Logs { get; } = new List<string>();
        public List<Message> SentMessages { get; } = new List<Message>();

        public void Log(bool error, string location, string text)
        {
            string line = $"{(error ? "ERROR" : "INFO")} {location}: {text}";
            lock (Logs) Logs.Add(line);
            Console.WriteLine("[VMS] Log " + line);
        }

        private readonly List<Tuple<MessageReceiver, MessageIdFilter>> receivers = new List<Tuple<MessageReceiver, MessageIdFilter>>();

        public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
        {
            var handle = Tuple.Create(receiver, filter);
            lock (receivers) receivers.Add(handle);
            return handle;
        }

        public void UnRegisterReceiver(object handle) { lock (receivers) receivers.Remove((Tuple<MessageReceiver, MessageIdFilter>)handle); }

        public Collection<object> SendMessage(Message message) { return SendMessage(message, null, null); }

        /// <summary>Records the message and hands it to every receiver registered for its id.</summary>
        public Collection<object> SendMessage(Message message, FQID destination, FQID sender)
        {
            lock (SentMessages) SentMessages.Add(message);
            Console.WriteLine($"[VMS] SendMessage {message.MessageId}: {message.Data}");
            List<Tuple<MessageReceiver, MessageIdFilter>> targets;
            lock (receivers) targets = receivers.FindAll(r => r.Item2.MessageId == message.MessageId);
            var results = new Collection<object>();
            foreach (var r in targets)
                results.Add(r.Item1(message, destination, sender));
            return results;
        }
    }

    public class NotAuthorizedMIPException : Exception
    {
        public NotAuthorizedMIPException(string message) : base(message) { }
    }

    /// <summary>
    /// Rights come from Rights (user SID -> permissions, e.g. "GENERIC_READ"), set by a test or an
    /// example; the calls without a SID check CurrentUserSID.
    /// </summary>
    public static class SecurityAccess
    {
        public static Dictionary<string, HashSet<string>> Rights { get; } = new Dictionary<string, HashSet<string>>();
        public static string CurrentUserSID { get; set; } = "";

        public static void CheckPermission(Item item, string permission) { CheckPermission(item, permission, CurrentUserSID); }

        public static void CheckPermission(Item item, string permission, string userSID)
        {
            lock (Rights)
                if (Rights.TryGetValue(userSID ?? "", out var held) && held.Contains(permission))
                    return;
            throw new NotAuthorizedMIPException($"User {userSID} lacks {permission} on {item?.Name}");
        }

        public static void RegisterItem(Item item) { Console.WriteLine($"[VMS] RegisterItem '{item.Name}'"); }

        public static void UnregisterItem(Item item) { Console.WriteLine($"[VMS] UnregisterItem '{item.Name}'"); }
    }

    /// <summary>The plug-in's start, as the host loads it.</summary>
    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public virtual Image Icon { get { return null; } }
        public abstract void Init();
        public abstract void Close();
        public virtual List<ItemNode> ItemNodes { get { return new List<ItemNode>(); } }
        public virtual List<BackgroundPlugin> BackgroundPlugins { get { return new List<BackgroundPlugin>(); } }
        public virtual List<SidePanelPlugin> SidePanelPlugins { get { return new List<SidePanelPlugin>(); } }
        public virtual ActionManager ActionManager { get { return null; } }
    }
}
