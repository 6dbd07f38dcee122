using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using PanelDeviceStub;
using TORDABEX.SPC.Common;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Entities;
using TORDABEX.SPC.FlexC;
using TORDABEX.SPC.FleXML;
using Xunit;

namespace TORDABEX.SPC.Tests
{
    /// <summary>FlexC transport over 127.0.0.1 with the panel device stand-in and a non-default key.</summary>
    public class FlexCTests : IDisposable
    {
        /// <summary>
        /// The same key goes to the connection and to every device that is meant to be answered.
        /// PanelWithAnotherKey_GetsNoAnswer uses a different one.
        /// </summary>
        const string Key = "00112233445566778899AABBCCDDEEFF0123456789ABCDEFFEDCBA9876543210";

        readonly int port;
        readonly FlexCConnection conn;
        readonly PanelDevice device = new PanelDevice(Key);
        readonly ConcurrentQueue<SPCConnectionInfo> connections = new ConcurrentQueue<SPCConnectionInfo>();
        readonly ConcurrentQueue<ISPCNotification> events = new ConcurrentQueue<ISPCNotification>();
        readonly ConcurrentQueue<XDocument> replies = new ConcurrentQueue<XDocument>();
        /// <summary>
        /// Counts ConnectionConfirmed raises and is written only through Interlocked from the
        /// connection's thread.
        /// </summary>
        int confirmations;

        public FlexCTests()
        {
            // Binding to port 0 lets the OS pick a free port. The listener is stopped straight
            // away so FlexCConnection can listen on that port itself.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            conn = new FlexCConnection("127.0.0.1", port, Key);
            // The handlers are attached before StartConnection so that nothing the device sends is
            // missed.
            conn.NewConnectionEstablished += (c, info, text) => connections.Enqueue(info);
            conn.NewEventReceived += (e, text) => events.Enqueue(e);
            conn.NewXMLMessageReceived += x => replies.Enqueue(x);
            conn.ConnectionConfirmed += () => Interlocked.Increment(ref confirmations);
            conn.StartConnection();
            // Each test starts with exactly one completed CONNECT, which the tests below rely on
            // (connections.Count == 1).
            Assert.True(device.Connect(port));
        }

        public void Dispose()
        {
            // The device is disposed first, closing its socket, and the listening connection is
            // stopped after it.
            device.Dispose();
            conn.StopConnection();
        }

        /// <summary>
        /// Received is filled from the device's receive thread, so it is read under StateLock.
        /// </summary>
        int Count(MessageTypes type)
        {
            lock (device.StateLock)
                return device.Received.Count(m => m.MessageId == type);
        }

        [Fact]
        public void Connect_IsAnsweredWithSessionIdAndReportsIdentification()
        {
            Assert.True(device.SessionId >= 2000000000u);
            Assert.True(PanelDevice.WaitUntil(() => connections.Count == 1));
            // The identification the device sent in CONNECT reaches the NewConnectionEstablished
            // handler unchanged.
            Assert.Equal(device.Identification, connections.Single().Identification);
            Assert.True(conn.Connected);
        }

        [Fact]
        public void Poll_IsAcknowledgedAndConfirms_ReconnectGetsNack()
        {
            Assert.True(device.Poll());
            // An acknowledged poll raises ConnectionConfirmed exactly once.
            Assert.True(PanelDevice.WaitUntil(() => confirmations == 1));

            // An unsupported key update fails in its handler; the next message is still read and answered.
            device.AckTimeout = TimeSpan.FromMilliseconds(500);
            // The short AckTimeout makes the unanswered key update return null quickly. The
            // timeout is restored before the next step so the following poll is not cut short.
            Assert.Null(device.SendMessage(MessageTypes.ENCRYPTION_KEY_UPDATE_CMD));
            device.AckTimeout = TimeSpan.FromSeconds(5);
            Assert.True(device.Poll());

            // RECONNECT_CMD is answered with NACK, and afterwards the connection reports itself as
            // not connected.
            Assert.Equal(MessageTypes.NACK, device.SendMessage(MessageTypes.RECONNECT_CMD).MessageId);
            Assert.False(conn.Connected);
        }

        [Fact]
        public void Event_IsParsedAndAcknowledged()
        {
            // SendEvent returns true only once the event has been acknowledged.
            Assert.True(device.SendEvent("<EVENT EV_ID=\"1203\" EV_DESC=\"Zone tamper\" AREA_ID=\"1\" ZONE_ID=\"3\"/>"));

            Assert.True(PanelDevice.WaitUntil(() => events.Count == 1));
            var ev = Assert.IsType<SPCEvent>(events.Single());
            Assert.Equal(1203u, ev.EV_ID);
            Assert.Equal("Zone tamper", ev.EV_DESC);
        }

        [Fact]
        public void Command_ReachesDevice_AndReplyInSeveralBlocksIsReassembledOnce()
        {
            // A 48-byte block size forces the reply to be sent in several DATA frames.
            device.ReplyBlockSize = 48;
            device.Zones.Add(new DeviceZone { Id = 1, Name = "Front door", AreaId = 1 });
            device.Zones.Add(new DeviceZone { Id = 2, Name = "Hall", AreaId = 1, Status = ZoneStatusAsGetStatusCommand.Zone_Alarm });
            var command = new FleXMLMessage("CMD_GET_ZONE_STATUS", "installer", "1234");
            // With ZONE_ID 0 the device answers with every zone added above.
            command.AddCommandAttribute("ZONE_ID", 0);

            conn.SendCommand(command, command.User, command.Password);

            Assert.True(PanelDevice.WaitUntil(() => replies.Count == 1));
            // The command arrives at the device exactly as FleXMLMessage built it.
            Assert.Equal(command.XMLString, device.Commands.Single().ToString());
            int length = new FleXMLMessage(device.Replies.Single()).BytesToBeSent.Length;
            // This is ceiling division. For a framed reply of 130 bytes, (130 + 47) / 48 gives 3
            // blocks.
            int blocks = (length + 47) / 48;
            Assert.True(blocks > 1);
            Assert.True(PanelDevice.WaitUntil(() => Count(MessageTypes.DATA_ACK) == blocks));
            // Each acknowledgement tells how many bytes have arrived so far.
            var acked = device.Received.Where(m => m.MessageId == MessageTypes.DATA_ACK).Select(m => (int)Tools.GetUInt32(m.dataHeader, 0));
            // Each DATA_ACK carries the running byte count, capped at the total. For a length of
            // 130 that gives 48, 96 and 130.
            Assert.Equal(Enumerable.Range(1, blocks).Select(i => Math.Min(i * 48, length)), acked);

            XDocument reply = replies.Single();
            // The reply is raised once, as a whole document equal to what the device sent, not
            // once per block.
            Assert.Equal(device.Replies.Single().ToString(), reply.ToString());
            Assert.Equal(new[] { "1", "2" }, reply.Descendants("ZONE").Select(z => (string)z.Attribute("ZONE_ID")));
            Assert.Equal(((int)ZoneStatusAsGetStatusCommand.Zone_Alarm).ToString(), (string)reply.Descendants("ZONE").Last().Attribute("STATUS"));
        }

        [Fact]
        public void FrameNotStartingWithF_IsDroppedWithoutEvent()
        {
            byte[] frame = device.BuildFrame(MessageTypes.EVENT_CMD, "<EVENT EV_ID=\"1000\" EV_DESC=\"Dropped\"/>");
            // Only the first byte changes, so the frame no longer starts with F while the rest
            // stays valid.
            frame[0] = 0x47;
            device.SendRaw(frame);
            Thread.Sleep(300); // the listener gives no sign of a drop; the next frame must not share its read
            Assert.Empty(events);
            Assert.Equal(0, Count(MessageTypes.EVENT_ACK));

            // The next valid event is still parsed, which shows that the dropped frame did not
            // stall the listener.
            Assert.True(device.SendEvent("<EVENT EV_ID=\"1100\" EV_DESC=\"Kept\"/>"));
            Assert.True(PanelDevice.WaitUntil(() => events.Count == 1));
            Assert.Equal(1100u, ((SPCEvent)events.Single()).EV_ID);
        }

        [Fact]
        public void Reconnect_WhileTheOldSocketIsOpen_NewSessionIsAnswered()
        {
            var sessions = new System.Collections.Generic.List<PanelDevice>();
            try
            {
                PanelDevice open = device;
                for (int round = 0; round < 10; round++)
                {
                    Assert.True(open.Poll(), $"round {round}: first connection");
                    // A 2-second AckTimeout makes a missing answer fail the round quickly. Each
                    // new device is kept in sessions so it is disposed even when an assertion
                    // throws.
                    open = new PanelDevice(Key) { AckTimeout = TimeSpan.FromSeconds(2) };
                    sessions.Add(open);
                    Assert.True(open.Connect(port), $"round {round}: CONNECT");
                    for (int poll = 0; poll < 3; poll++)
                        Assert.True(open.Poll(), $"round {round}: POLL {poll}");
                }
            }
            finally
            {
                sessions.ForEach(s => s.Dispose());
            }
        }

        [Fact]
        public void SendCutShortByANewConnection_LaterMessagesAreStillSent()
        {
            // A peer that reads nothing keeps a large command's send pending until the next
            // connection closes that socket.
            using (var stalled = new TcpClient { ReceiveBufferSize = 1024 })
            {
                stalled.Connect(IPAddress.Loopback, port);
                Thread.Sleep(300);
                var command = new FleXMLMessage("CMD_GET_ZONE_STATUS", "installer", "1234");
                // An attribute of 8 << 20 (8,388,608) zeros makes the command far larger than the
                // stalled peer's 1024-byte receive buffer, so the send cannot finish.
                command.AddCommandAttribute("ZONE_ID", new string('0', 8 << 20));
                conn.SendCommand(command, command.User, command.Password);
                // The pause lets the send start and block before the next connection arrives.
                Thread.Sleep(1000);
                using (var next = new PanelDevice(Key))
                    Assert.True(next.Connect(port));
            }
        }

        [Fact]
        public void PanelWithAnotherKey_GetsNoAnswer()
        {
            // The key of 64 '1' characters differs from Key, and the 500 ms timeout keeps the
            // failed Connect short.
            using (var other = new PanelDevice(new string('1', 64)) { AckTimeout = TimeSpan.FromMilliseconds(500) })
                Assert.False(other.Connect(port));
            // Only the fixture's own connection was ever reported.
            Assert.Single(connections);
        }
    }

    public class FlexCEventHelperTests
    {
        [Theory]
        [InlineData(1203u, SPCEventSource.Zone, SPCState.Zone_Tamper)]
        [InlineData(3504u, SPCEventSource.Area, SPCState.Area_FullSet)]
        [InlineData(10001u, SPCEventSource.Panel, SPCState.Panel_Connected)]
        [InlineData(5306u, SPCEventSource.Expander, SPCState.Expander_Unknown)]
        public void EventHelper_GivesSourceAndState(uint id, SPCEventSource source, SPCState state)
        {
            SPCState? found;
            Assert.Equal(source, SPCEventHelper.GetEventSource(id));
            Assert.True(SPCEventHelper.TryGetStateFromEventId(id, out found));
            Assert.Equal(state, found);
        }

        [Fact]
        public void EventHelper_RefusesIdsNoSourceTakes()
        {
            SPCState? found;
            Assert.Equal(SPCEventSource.Unknown, SPCEventHelper.GetEventSource(500));
            Assert.False(SPCEventHelper.TryGetStateFromEventId(500, out found));
            Assert.False(SPCEventHelper.TryGetStateFromEventId(3000, out found)); // a door event is not considered
            // A false result leaves found null rather than keeping an earlier value.
            Assert.Null(found);
        }
    }
}
