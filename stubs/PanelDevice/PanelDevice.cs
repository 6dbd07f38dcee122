// Stand-in for the alarm panel device. It plays the panel over loopback TCP: connects to the
// listening port, sends CONNECT, POLL and EVENT messages, and answers each FLEXML_CMD with the
// FLEXML_REPLY computed from its own areas, zones, outputs and alerts: one REPLY_x element with RESULT and flat children.
// It sends one message and waits for its acknowledgement before the next.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using TORDABEX.SPC.Common;
using TORDABEX.SPC.Common.Commands;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Entities;
using TORDABEX.SPC.FlexC;
using TORDABEX.SPC.FleXML;

namespace PanelDeviceStub
{
    public class PanelDevice : IDisposable
    {
        public readonly object StateLock = new object();
        public readonly List<DeviceArea> Areas = new List<DeviceArea>();
        public readonly List<DeviceZone> Zones = new List<DeviceZone>();
        public readonly List<DeviceOutput> Outputs = new List<DeviceOutput>();
        public readonly List<DeviceAlert> Alerts = new List<DeviceAlert>();
        public bool BellsSounding;
        public DateTime Clock = DateTime.Now;
        /// <summary>Credentials the commands must carry; null accepts any.</summary>
        public string User, Password;

        /// <summary>Text sent in CONNECT.</summary>
        public string Identification = "PANEL-STANDIN SN=10000001 FW=1.0";
        public uint AccountCode, RctIdentifier = 1;
        /// <summary>Bytes per DATA block of a reply (a multiple of 16); 0 sends each reply in one block.</summary>
        public int ReplyBlockSize;
        /// <summary>When set, the next reply carries this RESULT (SPCReplyErrors number), changes nothing, and it is cleared.</summary>
        public int? NextErrorResult;
        public TimeSpan AckTimeout = TimeSpan.FromSeconds(5);

        /// <summary>Command documents received (FLEXML_CMD), reply documents sent, and every message received.</summary>
        public readonly List<XDocument> Commands = new List<XDocument>();
        public readonly List<XDocument> Replies = new List<XDocument>();
        public readonly List<FlexCMessage> Received = new List<FlexCMessage>();
        public uint SessionId { get; private set; }

        private readonly FlexCConnection keyHolder; // holds the key for FlexCMessage; never started
        private TcpClient client;
        private NetworkStream stream;
        private readonly BlockingCollection<Action> outbox = new BlockingCollection<Action>();
        private readonly AutoResetEvent ackReceived = new AutoResetEvent(false);
        private FlexCMessage lastAck;
        private uint sequence, rctSequence;
        private byte[] incoming;

        public PanelDevice(string encryptionKeyHex)
        {
            keyHolder = new FlexCConnection("127.0.0.1", 0, encryptionKeyHex);
        }

        /// <summary>Connects to 127.0.0.1:port and sends CONNECT; true when CONNECT_ACK comes back.</summary>
        public bool Connect(int port)
        {
            client = new TcpClient();
            client.Connect("127.0.0.1", port);
            stream = client.GetStream();
            new Thread(ReadLoop) { IsBackground = true }.Start();
            new Thread(() => { foreach (Action a in outbox.GetConsumingEnumerable()) a(); }) { IsBackground = true }.Start();
            FlexCMessage ack = SendMessage(MessageTypes.CONNECT_CMD, Identification);
            if (ack == null || ack.MessageId != MessageTypes.CONNECT_ACK)
                return false;
            SessionId = ack.ConnectionID;
            return true;
        }

        public bool Poll() { return SendMessage(MessageTypes.POLL_CMD)?.MessageId == MessageTypes.POLL_ACK; }

        public bool SendEvent(string xml) { return SendMessage(MessageTypes.EVENT_CMD, xml)?.MessageId == MessageTypes.EVENT_ACK; }

        /// <summary>Sends one message with the text as data and returns the answer (null after AckTimeout).</summary>
        public FlexCMessage SendMessage(MessageTypes type, string text = null)
        {
            byte[] data = text == null ? new byte[0] : Tools.Get16MultipleArray(Encoding.ASCII.GetBytes(text));
            return OnSender(() => SendAndWait(Build(type, data, new byte[8])));
        }

        /// <summary>Writes the bytes as they are, waiting for nothing.</summary>
        public void SendRaw(byte[] frame)
        {
            OnSender(() => { stream.Write(frame, 0, frame.Length); return true; });
        }

        /// <summary>A frame of this device, encrypted with its key, for tests that alter it before SendRaw.</summary>
        public byte[] BuildFrame(MessageTypes type, string text)
        {
            return Build(type, Tools.Get16MultipleArray(Encoding.ASCII.GetBytes(text)), new byte[8]).ToEncryptedByteArray();
        }

        public static bool WaitUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.Now > end)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }

        public void Dispose()
        {
            outbox.CompleteAdding();
            client?.Close();
        }

        private T OnSender<T>(Func<T> work)
        {
            var done = new TaskCompletionSource<T>();
            outbox.Add(() => { try { done.SetResult(work()); } catch (Exception ex) { done.SetException(ex); } });
            return done.Task.Result;
        }

        private FlexCMessage Build(MessageTypes type, byte[] data, byte[] header)
        {
            return new FlexCMessage(keyHolder)
            {
                ProtocolID = 0x46, FrameVersionMajor = 0, FrameVersionMinor = 1,
                DataLength = data.Length, ConnectionID = SessionId,
                SptSequence = ++sequence, RctSequence = rctSequence,
                SptAccountCode = AccountCode, RctIdentifier = RctIdentifier,
                MessageId = type, dataHeader = header, data = data,
            };
        }

        private FlexCMessage SendAndWait(FlexCMessage msg)
        {
            ackReceived.Reset();
            byte[] frame = msg.ToEncryptedByteArray();
            stream.Write(frame, 0, frame.Length);
            return ackReceived.WaitOne(AckTimeout) ? lastAck : null;
        }

        private void ReadLoop()
        {
            try
            {
                while (true)
                {
                    byte[] head = ReadExactly(16);
                    if (head == null)
                        return;
                    byte[] rest = ReadExactly(48 + Parser.GetDataLength(head));
                    if (rest == null)
                        return;
                    FlexCMessage msg = new FlexCMessage(keyHolder, head.Concat(rest).ToArray());
                    lock (StateLock)
                        Received.Add(msg);
                    rctSequence = msg.RctSequence;
                    if (msg.MessageId == MessageTypes.NACK || ((byte)msg.MessageId & 1) == 1)
                    {
                        lastAck = msg;
                        ackReceived.Set();
                    }
                    else if (msg.MessageId == MessageTypes.DATA_CMD)
                        ReceiveDataBlock(msg);
                }
            }
            catch (Exception ex) // connection closed
            {
                Console.WriteLine("[PanelDevice] reading stopped: " + ex.Message);
            }
        }

        private byte[] ReadExactly(int count)
        {
            byte[] buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) <= 0)
                    return null;
            return buffer;
        }

        private void ReceiveDataBlock(FlexCMessage msg)
        {
            int offset = 0;
            if (msg.isNewApplicationMessage)
                incoming = new byte[(msg.ApplicationOffset + 15) / 16 * 16];
            else
                offset = msg.ApplicationOffset;
            Buffer.BlockCopy(msg.data, 0, incoming, offset, msg.DataLength);
            if (offset + msg.DataLength != incoming.Length)
                return;
            XDocument command = keyHolder.GetXML(incoming);
            lock (StateLock)
                Commands.Add(command);
            outbox.Add(() =>
            {
                try { SendReply(command); }
                catch (Exception ex) { Console.WriteLine("[PanelDevice] reply not sent: " + ex); }
            });
        }

        private void SendReply(XDocument command)
        {
            XDocument reply;
            lock (StateLock)
            {
                reply = new XDocument(new XElement("FLEXML_REPLY", Answer(command.Root)));
                Replies.Add(reply);
            }
            byte[] bytes = new FleXMLMessage(reply).BytesToBeSent;
            int block = ReplyBlockSize > 0 ? ReplyBlockSize : bytes.Length;
            for (int offset = 0; offset < bytes.Length; offset += block)
            {
                byte[] header = new byte[8];
                Tools.SetUInt32(ref header, (uint)(offset == 0 ? bytes.Length : offset), 0);
                header[4] = (byte)(offset == 0 ? 1 : 0);
                byte[] part = bytes.Skip(offset).Take(block).ToArray();
                FlexCMessage ack = SendAndWait(Build(MessageTypes.DATA_CMD, part, header));
                if (ack == null || ack.MessageId != MessageTypes.DATA_ACK)
                    return;
            }
        }

        // ---- the replies: REPLY_x with RESULT (and CMD_RESULT for a control command), flat children ----

        private static int Attr(XElement el, string name, int otherwise = 0)
        {
            int value;
            return int.TryParse((string)el.Attribute(name), out value) ? value : otherwise;
        }

        private static string Flag(bool value) { return value ? "1" : "0"; }

        private XElement Answer(XElement root)
        {
            XElement cmd = root?.Elements().FirstOrDefault();
            string name = cmd?.Name.LocalName ?? "CMD_NONE";
            var reply = new XElement(name.StartsWith("CMD_") ? "REPLY_" + name.Substring(4) : "REPLY_" + name);
            bool control = !name.StartsWith("CMD_GET_");
            int result = 0;
            if (NextErrorResult.HasValue)
            {
                result = NextErrorResult.Value;
                NextErrorResult = null;
            }
            else if (User != null && (string)root.Attribute("PANEL_USERNAME") != User)
                result = (int)SPCReplyErrors.Invalid_Username;
            else if (Password != null && (string)root.Attribute("PANEL_PASSWORD") != Password)
                result = (int)SPCReplyErrors.Invalid_Password;
            else
                result = Execute(name, cmd, reply);
            reply.SetAttributeValue("RESULT", result);
            if (control)
                reply.SetAttributeValue("CMD_RESULT", result < 10 ? "OK" : "ERROR");
            return reply;
        }

        private static List<T> Select<T>(List<T> items, Func<T, int> id, int wanted)
        {
            return items.Where(i => wanted == 0 || id(i) == wanted).ToList();
        }

        /// <summary>Carries out one command on the state, adds the reply children, and gives the RESULT.</summary>
        private int Execute(string name, XElement cmd, XElement reply)
        {
            const int invalidId = (int)SPCReplyErrors.Invalid_ID;
            switch (name)
            {
                case "CMD_GET_AREA_STATUS":
                    {
                        var areas = Select(Areas, a => a.Id, Attr(cmd, "AREA_ID"));
                        foreach (var a in areas)
                        {
                            var el = new XElement("AREA", new XAttribute("AREA_ID", a.Id), new XAttribute("AREA_NAME", a.Name),
                                new XAttribute("MODE", (int)a.Mode), new XAttribute("PARTSETA_ENABLE", Flag(a.PartSetAEnabled)),
                                new XAttribute("PARTSETB_ENABLE", Flag(a.PartSetBEnabled)));
                            if (Reasons(a, 3).Count > 0)
                                el.Add(new XAttribute("NOT_READY_SET", "1"));
                            if (a.UnsetLocked)
                                el.Add(new XAttribute("NOT_READY_UNSET", "1"));
                            reply.Add(el);
                        }
                        return areas.Count > 0 || Areas.Count == 0 ? 0 : invalidId;
                    }
                case "CMD_GET_ZONE_STATUS":
                    {
                        var zones = Select(Zones, z => z.Id, Attr(cmd, "ZONE_ID"));
                        foreach (var z in zones)
                            reply.Add(new XElement("ZONE", new XAttribute("ZONE_ID", z.Id), new XAttribute("ZONE_NAME", z.Name),
                                new XAttribute("AREA_ID", z.AreaId), new XAttribute("STATUS", (int)z.Reported),
                                new XAttribute("PROC_STATE", z.ProcState), new XAttribute("INHIBIT_ALLOWED", Flag(z.InhibitAllowed)),
                                new XAttribute("ISOLATE_ALLOWED", Flag(z.IsolateAllowed)), new XAttribute("RESTORE_ALLOWED", Flag(z.RestoreAllowed))));
                        return zones.Count > 0 || Zones.Count == 0 ? 0 : invalidId;
                    }
                case "CMD_GET_MG_STATUS":
                    {
                        var outputs = Select(Outputs, o => o.Id, Attr(cmd, "MG_ID"));
                        foreach (var o in outputs)
                            reply.Add(new XElement("MG", new XAttribute("MG_ID", o.Id), new XAttribute("MG_NAME", o.Name), new XAttribute("STATE", o.State)));
                        return outputs.Count > 0 || Outputs.Count == 0 ? 0 : invalidId;
                    }
                case "CMD_GET_ALERT_STATUS":
                    foreach (var al in Alerts)
                        reply.Add(new XElement("ALERT", new XAttribute("ALERT_ID", al.Id), new XAttribute("ALERT_GROUP_TYPE", (int)al.GroupType),
                            new XAttribute("ALERT_GROUP_ID", al.GroupId), new XAttribute("ALERT_NAME", al.Name),
                            new XAttribute("INHIBITED", Flag(al.Inhibited)), new XAttribute("ISOLATED", Flag(al.Isolated))));
                    return 0;
                case "CMD_GET_AREA_CHANGE_MODE_STATUS":
                    {
                        int mode = Attr(cmd, "MODE", 3);
                        var areas = Select(Areas, a => a.Id, Attr(cmd, "AREA_ID"));
                        foreach (var a in areas)
                        {
                            var el = new XElement("AREA", new XAttribute("AREA_ID", a.Id), new XAttribute("MODE", mode));
                            List<int> reasons = Reasons(a, mode);
                            if (reasons.Count == 0)
                                reasons.Add((int)SPCReasons.No_Issue);
                            for (int i = 0; i < reasons.Count; i++)
                                el.Add(new XAttribute("REASON_" + i, reasons[i]));
                            reply.Add(el);
                        }
                        return areas.Count > 0 ? 0 : invalidId;
                    }
                case "CMD_AREA_CHANGE_MODE":
                    {
                        int mode = Attr(cmd, "MODE", -1);
                        var areas = Select(Areas, a => a.Id, Attr(cmd, "AREA_ID"));
                        int first = 0;
                        foreach (var a in areas)
                        {
                            int r = ChangeMode(a, mode);
                            reply.Add(new XElement("AREA", new XAttribute("AREA_ID", a.Id), new XAttribute("RESULT", r)));
                            first = first == 0 ? r : first;
                        }
                        return areas.Count > 0 ? first : invalidId;
                    }
                case "CMD_ZONE_CONTROL":
                    {
                        DeviceZone z = Zones.FirstOrDefault(x => x.Id == Attr(cmd, "ZONE_ID"));
                        if (z == null)
                            return invalidId;
                        int r = ZoneAction(z, Attr(cmd, "ACTION", -1));
                        reply.Add(new XElement("ZONE", new XAttribute("ZONE_ID", z.Id), new XAttribute("RESULT", r)));
                        return r;
                    }
                case "CMD_MG_CONTROL":
                    {
                        DeviceOutput o = Outputs.FirstOrDefault(x => x.Id == Attr(cmd, "MG_ID"));
                        int action = Attr(cmd, "ACTION", -1);
                        if (o == null)
                            return invalidId;
                        if (!Enum.IsDefined(typeof(OutputCommands), action))
                            return (int)SPCReplyErrors.Invalid_Data;
                        o.State = action;
                        return 0;
                    }
                case "CMD_ALERT_CONTROL":
                    {
                        DeviceAlert al = Alerts.FirstOrDefault(x => x.Id == Attr(cmd, "ALERT_ID")
                            && (cmd.Attribute("ALERT_GROUP_TYPE") == null || (int)x.GroupType == Attr(cmd, "ALERT_GROUP_TYPE"))
                            && (cmd.Attribute("ALERT_GROUP_ID") == null || x.GroupId == Attr(cmd, "ALERT_GROUP_ID")));
                        int r = al == null ? invalidId : AlertAction(al, Attr(cmd, "ACTION", -1));
                        reply.Add(new XElement("ALERT", new XAttribute("ALERT_ID", Attr(cmd, "ALERT_ID")), new XAttribute("RESULT", r)));
                        return r;
                    }
                case "CMD_SILENCE_ALL_BELLS":
                    BellsSounding = false;
                    return 0;
                case "CMD_SET_CLOCK":
                    {
                        DateTime time;
                        if (!DateTime.TryParseExact((string)cmd.Attribute("TIME"), "HHmmssddMMyyyy", null, System.Globalization.DateTimeStyles.None, out time))
                            return (int)SPCReplyErrors.Invalid_Data;
                        Clock = time;
                        return 0;
                    }
                case "CMD_CLEAR_ALL_ALERTS":
                    Alerts.Clear();
                    return 0;
                default:
                    return (int)SPCReplyErrors.XML_Unknown_Tag;
            }
        }

        /// <summary>What keeps the area from going to the mode: 1000+zone for an unsealed zone of
        /// the area, 2000+alert for an alert not inhibited or isolated, and the area's own reasons.</summary>
        private List<int> Reasons(DeviceArea a, int mode)
        {
            var reasons = new List<int>();
            if (mode == (int)AreaStatus.Area_Unset)
            {
                if (a.UnsetLocked)
                    reasons.Add((int)SPCReasons.Interlocked);
                return reasons;
            }
            reasons.AddRange(Zones.Where(z => z.AreaId == a.Id && z.Reported != ZoneStatusAsGetStatusCommand.Zone_OK
                && z.Reported != ZoneStatusAsGetStatusCommand.Zone_Inhibit && z.Reported != ZoneStatusAsGetStatusCommand.Zone_Isolate)
                .Select(z => (int)SPCReasons.Zone + z.Id));
            reasons.AddRange(Alerts.Where(al => !al.Inhibited && !al.Isolated).Select(al => (int)SPCReasons.Alert + al.Id));
            reasons.AddRange(a.ExtraReasons);
            return reasons;
        }

        private int ChangeMode(DeviceArea a, int mode)
        {
            if (mode < (int)AreaStatus.Area_Unset || mode > (int)AreaStatus.Area_FullySet
                || (mode == (int)AreaStatus.Area_SetA && !a.PartSetAEnabled) || (mode == (int)AreaStatus.Area_SetB && !a.PartSetBEnabled))
                return (int)SPCReplyErrors.Invalid_Data;
            if (Reasons(a, mode).Count > 0)
                return (int)SPCReplyErrors.Not_ready;
            a.Mode = (AreaStatus)mode;
            return 0;
        }

        private static int ZoneAction(DeviceZone z, int action)
        {
            switch (action)
            {
                case (int)ZoneCommands.Inhibit:
                    return !z.InhibitAllowed ? (int)SPCReplyErrors.No_Rights : Toggle(ref z.Inhibited, true);
                case (int)ZoneCommands.Deinhibit:
                    return Toggle(ref z.Inhibited, false);
                case (int)ZoneCommands.Isolate:
                    return !z.IsolateAllowed ? (int)SPCReplyErrors.No_Rights : Toggle(ref z.Isolated, true);
                case (int)ZoneCommands.Deisolate:
                    return Toggle(ref z.Isolated, false);
                case (int)ZoneCommands.Restore:
                    if (!z.RestoreAllowed)
                        return (int)SPCReplyErrors.No_Rights;
                    z.Status = ZoneStatusAsGetStatusCommand.Zone_OK;
                    return 0;
                default:
                    return (int)SPCReplyErrors.Invalid_Data;
            }
        }

        private int AlertAction(DeviceAlert al, int action)
        {
            switch (action)
            {
                case (int)AlertCommands.Inhibit: return Toggle(ref al.Inhibited, true);
                case (int)AlertCommands.Deinhibit: return Toggle(ref al.Inhibited, false);
                case (int)AlertCommands.Isolate: return Toggle(ref al.Isolated, true);
                case (int)AlertCommands.Deisolate: return Toggle(ref al.Isolated, false);
                case (int)AlertCommands.Restore:
                    Alerts.Remove(al);
                    return 0;
                default:
                    return (int)SPCReplyErrors.Invalid_Data;
            }
        }

        /// <summary>Sets the flag; Active or Inactive when it already had that value.</summary>
        private static int Toggle(ref bool flag, bool value)
        {
            if (flag == value)
                return (int)(value ? SPCReplyErrors.Active : SPCReplyErrors.Inactive);
            flag = value;
            return 0;
        }
    }
}
