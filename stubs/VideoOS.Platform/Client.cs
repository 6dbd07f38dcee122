// Stand-in for the VMS host's SDK (VideoOS.Platform.Client, .Login, .Messaging): the operator's
// side panel, login settings and message communication. Only the members the plug-in calls.
// Transmitted messages reach the filters registered in this process and are recorded.
using System;
using System.Collections.Generic;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform.Client
{
    public enum WorkSpaceState { Normal }

    public static class ClientControl
    {
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("00000000-0000-0000-0000-00000000000a");
    }

    public class SidePanelPlaceDefinition
    {
        public Guid WorkSpaceId { get; set; }
        public List<WorkSpaceState> WorkSpaceStates { get; set; }
    }

    /// <summary>WPF control of a side panel (built here, not run under Mono).</summary>
    public class SidePanelWpfUserControl : System.Windows.Controls.UserControl
    {
        public virtual void Init() { }
        public virtual void Close() { }
    }

    public abstract class SidePanelPlugin
    {
        public abstract Guid Id { get; }
        public abstract string Name { get; }
        public abstract List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions { get; }
        public abstract void Init();
        public abstract void Close();
        public abstract SidePanelWpfUserControl GenerateWpfUserControl();
    }
}

namespace VideoOS.Platform.Login
{
    public class LoginSettings
    {
        public string Name { get; set; }
        public string UserIdentity { get; set; }
    }

    public static class LoginSettingsCache
    {
        /// <summary>The logged-in operator.</summary>
        public static LoginSettings Current { get; set; } = new LoginSettings { Name = "", UserIdentity = "" };

        /// <summary>
        /// The site argument is ignored, so every call gives the one Current settings, unlike the
        /// SDK, which looks up the login settings of the given site's server.
        /// </summary>
        public static LoginSettings GetLoginSettings(FQID site) { return Current; }
    }
}

namespace VideoOS.Platform.Messaging
{
    public static class MessageId
    {
        public static class SmartClient { public const string SmartClientMessageCommand = "SmartClient.SmartClientMessageCommand"; }
        public static class Server { public const string NewEventCommand = "Server.NewEventCommand"; }
        public static class Control { public const string TriggerCommand = "Control.TriggerCommand"; }
    }

    public class Message
    {
        public Message(string messageId) { MessageId = messageId; }
        public Message(string messageId, object data) { MessageId = messageId; Data = data; }
        public string MessageId { get; set; }
        public object Data { get; set; }
    }

    public enum SmartClientMessageDataPriority { High }

    public enum SmartClientMessageDataType { ExecuteActionPostpone }

    public class SmartClientMessageData
    {
        public bool IsClosable { get; set; }
        public string Message { get; set; }
        public object MessageId { get; set; }
        public SmartClientMessageDataPriority Priority { get; set; }
        public SmartClientMessageDataType MessageType { get; set; }
        public override string ToString() { return Message; }
    }

    public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

    public class MessageIdFilter
    {
        public MessageIdFilter(string messageId) { MessageId = messageId; }
        public string MessageId { get; }
    }

    public class CommunicationIdFilter
    {
        public CommunicationIdFilter(string id) { Id = id; }
        public string Id { get; }
    }

    public class MessageCommunication
    {
        private readonly List<Tuple<MessageReceiver, CommunicationIdFilter>> filters = new List<Tuple<MessageReceiver, CommunicationIdFilter>>();

        public List<Message> TransmittedMessages { get; } = new List<Message>();

        public object RegisterCommunicationFilter(MessageReceiver receiver, CommunicationIdFilter filter)
        {
            var handle = Tuple.Create(receiver, filter);
            lock (filters) filters.Add(handle);
            return handle;
        }

        public void UnRegisterCommunicationFilter(object handle) { lock (filters) filters.Remove((Tuple<MessageReceiver, CommunicationIdFilter>)handle); }

        /// <summary>Records the message and hands it to every receiver registered for its id.</summary>
        public void TransmitMessage(Message message, FQID destinationEndpoint, FQID destinationObject, FQID sender)
        {
            lock (TransmittedMessages) TransmittedMessages.Add(message);
            Console.WriteLine($"[VMS] TransmitMessage {message.MessageId}");
            List<Tuple<MessageReceiver, CommunicationIdFilter>> targets;
            lock (filters) targets = filters.FindAll(f => f.Item2.Id == message.MessageId);
            foreach (var f in targets)
                f.Item1(message, destinationObject, sender);
        }
    }

    public static class MessageCommunicationManager
    {
        private static readonly Dictionary<Guid, MessageCommunication> started = new Dictionary<Guid, MessageCommunication>();

        public static void Start(ServerId serverId)
        {
            lock (started) if (!started.ContainsKey(serverId.Id)) started[serverId.Id] = new MessageCommunication();
        }

        /// <summary>The communication started for the server, or null before Start.</summary>
        public static MessageCommunication Get(ServerId serverId)
        {
            lock (started) return started.TryGetValue(serverId.Id, out var mc) ? mc : null;
        }
    }
}
