/*
 * Exercises a Panel end to end over a loopback TCP connection against a PanelDevice that keeps its
 * areas, zones, outputs and alerts in memory. Each test builds a new panel on a free port and a
 * device seeded in the constructor with two areas, two zones and one output. Connect starts the
 * panel through PanelTestHelper.StartBehindCheck, links the device and polls it once. Assertions
 * read three places: the device's state and recorded commands under StateLock, the panel's return
 * values and internal dictionaries, and the notifications queued on QueueSender. Counters fed by
 * panel events let the tests wait on asynchronous steps with WaitUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using PanelDeviceStub;
using TORDABEX.SPC.FlexC;
using TORDABEX.SPC.FlexC.Connection;
using TORDABEX.SPC.Common.Commands;
using TORDABEX.SPC.Common.Config;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Entities;
using Xunit;
using static PanelDeviceStub.PanelDevice;

namespace TORDABEX.SPC.Tests
{
    /// <summary>Panel over 127.0.0.1 with the panel device stand-in, begun behind the licence check.</summary>
    [Collection("VMS host")] // timing-bound like the plug-in tests: not run beside them
    public class PanelTests : IDisposable
    {
        /// <summary>
        /// Given to both the Panel and the PanelDevice, so the two ends of the connection are built
        /// with the same value.
        /// </summary>
        const string Key = "00112233445566778899AABBCCDDEEFF0123456789ABCDEFFEDCBA9876543210";

        readonly Panel panel;
        /// <summary>
        /// The device's credentials match the "mgr"/"pw" passed to the Panel; the refused-config
        /// test changes User so that the two differ.
        /// </summary>
        readonly PanelDevice device = new PanelDevice(Key) { User = "mgr", Password = "pw" };
        /// <summary>
        /// Collects what the panel queues once it is started with this sender; after a refused
        /// Start its Queue stays null.
        /// </summary>
        readonly QueueSender sender = new QueueSender();
        /// <summary>
        /// Filled inside a lock in the SendMessageToLog handler, and read by the tests.
        /// </summary>
        readonly List<string> logs = new List<string>();
        /// <summary>
        /// established counts ConnectionEstablished and updates counts UpdateConfiguration; both
        /// change through Interlocked while the tests poll them.
        /// </summary>
        int established, updates;

        // The FlexC listener keeps pool threads blocked for each connection; give the pool room.
        static PanelTests() { ThreadPool.SetMinThreads(64, 64); }

        /// <summary>
        /// Handlers are attached before any start, so the first events are counted. The seed data
        /// is what later tests check: area 2 fully set, zone 2 in area 2 in alarm, and output 1 on.
        /// </summary>
        public PanelTests()
        {
            panel = new Panel("P1", "127.0.0.1", PanelTestHelper.FreePort(), "mgr", "pw", Key);
            panel.SendMessageToLog += (err, msg) => { lock (logs) logs.Add(msg); };
            panel.ConnectionEstablished += id => Interlocked.Increment(ref established);
            panel.UpdateConfiguration += id => Interlocked.Increment(ref updates);
            device.Areas.Add(new DeviceArea { Id = 1, Name = "Office" });
            device.Areas.Add(new DeviceArea { Id = 2, Name = "Store", Mode = AreaStatus.Area_FullySet });
            device.Zones.Add(new DeviceZone { Id = 1, Name = "Door", AreaId = 1 });
            // InhibitAllowed false makes inhibiting zone 2 end in SPCReplyErrors.No_Rights in the
            // ActZone test.
            device.Zones.Add(new DeviceZone { Id = 2, Name = "Window", AreaId = 2, Status = ZoneStatusAsGetStatusCommand.Zone_Alarm, InhibitAllowed = false });
            device.Outputs.Add(new DeviceOutput { Id = 1, Name = "Siren", State = 1 });
        }

        public void Dispose()
        {
            // Stop closes the listener (the first test checks this), and the device is disposed
            // after the panel.
            panel.Stop();
            device.Dispose();
        }

        /// <summary>
        /// The order every connected test relies on: the panel listens, the device connects to
        /// panel.ListeningPort, one Poll, then ConnectionEstablished fires exactly once. Whether a
        /// later Poll raises ConnectionEstablished again or UpdateConfiguration depends on whether
        /// GetConfig has run (see the GetConfig and event tests).
        /// </summary>
        void Connect()
        {
            PanelTestHelper.StartBehindCheck(panel, sender);
            Assert.True(device.Connect(panel.ListeningPort));
            Assert.True(device.Poll());
            Assert.True(WaitUntil(() => established == 1));
        }

        /// <summary>
        /// sender.Queue is null until the panel has started with sender, so this is used only after
        /// Connect; ToList takes a snapshot.
        /// </summary>
        List<T> Queued<T>() where T : ISPCNotification { return sender.Queue.OfType<T>().ToList(); }

        /// <summary>
        /// A recorded command's first root child is named after the command, for example
        /// CMD_AREA_CHANGE_MODE. The list is read under StateLock, as all device state is here.
        /// </summary>
        int Sent(string command)
        {
            lock (device.StateLock)
                return device.Commands.Count(c => c.Root.Elements().First().Name.LocalName == command);
        }

        static bool Listening(int port)
        {
            try { using (var c = new TcpClient()) { c.Connect("127.0.0.1", port); return true; } }
            catch (SocketException) { return false; }
        }

        [Fact]
        public void Start_IsRefusedByTheLicenceCheck_StopClosesTheListener()
        {
            // A plain Start is refused: the refusal is logged, no port opens, and nothing is
            // attached to sender.
            panel.Start(sender);
            Assert.Contains(logs, m => m.Contains("Could not activate FlexEncryptionDll"));
            Assert.False(Listening(panel.ListeningPort));
            Assert.Null(sender.Queue);

            // A fresh QueueSender is used here, so the refused sender above stays untouched.
            PanelTestHelper.StartBehindCheck(panel, new QueueSender());
            Assert.True(Listening(panel.ListeningPort));
            panel.Stop();
            Assert.False(Listening(panel.ListeningPort));
        }

        [Fact]
        public void GetConfig_ReadsTheDevice_ThenOnlyUpdatesStatus()
        {
            PanelConfiguration obtained = null;
            panel.ConfigurationObtained += c => obtained = c;
            Connect();
            // Connecting alone raises no UpdateConfiguration before the first GetConfig.
            Assert.Equal(0, updates);

            // The first call is a full read: OnlyUpdateStatus is false, and ConfigurationObtained
            // receives the same object that is returned.
            PanelConfiguration cfg = panel.GetConfig();
            Assert.NotNull(cfg);
            Assert.Same(cfg, obtained);
            Assert.False(cfg.OnlyUpdateStatus);
            Assert.True(panel.IsConfigured);
            Assert.Equal(new[] { "Office", "Store" }, cfg.Areas.OrderBy(a => a.Key).Select(a => a.Value.Name));
            // MODE holds the area mode as a number. The fully set area 2 reads "3" here, and area
            // 1 reads "2" after it is changed to Area_SetB below.
            Assert.Equal("3", cfg.Areas[2].Properties["MODE"]);
            Assert.Equal("Window", cfg.Zones[2].Name);
            Assert.Equal("2", cfg.Zones[2].Properties["AREA_ID"]);
            Assert.Equal(((int)ZoneStatusAsGetStatusCommand.Zone_Alarm).ToString(), cfg.Zones[2].Properties["STATUS"]);
            // Area_Zone_Output_Id carries the device's own zone id ("2" for Window).
            Assert.Equal("2", cfg.Zones[2].Properties["Area_Zone_Output_Id"]);
            Assert.Equal("Siren", cfg.Outputs[1].Name);
            Assert.Equal("1", cfg.Outputs[1].Properties["STATE"]);

            // Once the panel is configured, another Poll raises UpdateConfiguration (updates
            // becomes 1) instead of a second ConnectionEstablished (established stays 1).
            Assert.True(device.Poll());
            Assert.True(WaitUntil(() => updates == 1));
            Assert.Equal(1, established);
            lock (device.StateLock)
                device.Areas[0].Mode = AreaStatus.Area_SetB;
            // Later calls only refresh status (OnlyUpdateStatus true) but still pick up the
            // changed mode and reuse the event.
            cfg = panel.GetConfig();
            Assert.True(cfg.OnlyUpdateStatus);
            Assert.Same(cfg, obtained);
            Assert.Equal("2", cfg.Areas[1].Properties["MODE"]);
        }

        [Fact]
        public void GetConfig_RefusedFirstTime_ReturnsNullAndQueuesTheError()
        {
            // A user the device rejects, so its first reply carries
            // SPCReplyErrors.Invalid_Username.
            device.User = "other";
            Connect();
            Assert.Null(panel.GetConfig());
            Assert.False(panel.IsConfigured);
            // No zone status request follows the refused reply, and IsConfigured stays false.
            Assert.Equal(0, Sent("CMD_GET_ZONE_STATUS"));
            SPCErrorNotification error = Queued<SPCErrorNotification>().Single();
            Assert.Equal((int)SPCReplyErrors.Invalid_Username, error.ErrorCode);
            // CustomTag is "ERROR: " followed by the enum name of the reply error.
            Assert.Equal("ERROR: Invalid_Username", error.CustomTag);
        }

        [Fact]
        public void ActPanel_ArmsAndDisarmsByMode_AndSendsSystemCommands()
        {
            Connect();
            panel.GetConfig();
            string id = panel.PanelId;

            // ArmAll goes out as one CMD_AREA_CHANGE_MODE. The result is keyed by area id, and
            // area 1's entry is "0".
            Dictionary<string, string> result = panel.ActPanel(PanelCommands.ArmAll, id, "", "", "CMD_AREA_CHANGE_MODE");
            Assert.Equal(AreaStatus.Area_FullySet, device.Areas[0].Mode);
            Assert.Equal(1, Sent("CMD_AREA_CHANGE_MODE"));
            Assert.Equal("0", result["1"]);

            // The panel still holds area 1 as unset (no new GetConfig), so only area 2 is unset.
            panel.ActPanel(PanelCommands.DisarmAll, id, "", "", "CMD_AREA_CHANGE_MODE");
            Assert.Equal(AreaStatus.Area_Unset, device.Areas[1].Mode);
            Assert.Equal(AreaStatus.Area_FullySet, device.Areas[0].Mode);
            // DisarmAll added exactly one more command, which brings the total to 2.
            Assert.Equal(2, Sent("CMD_AREA_CHANGE_MODE"));

            // Bells sounding, a clock in the year 2000 and one alert give each of the three system
            // commands something visible to change.
            lock (device.StateLock)
            {
                device.BellsSounding = true;
                device.Clock = new DateTime(2000, 1, 1);
                device.Alerts.Add(new DeviceAlert { Id = 1 });
            }
            panel.ActPanel(PanelCommands.SilenceAllBells, id, "", "", "CMD_SILENCE_ALL_BELLS");
            panel.ActPanel(PanelCommands.SetDateAndTime, id, "", "", "CMD_SET_CLOCK");
            panel.ActPanel(PanelCommands.ClearAllAlerts, id, "", "", "CMD_CLEAR_ALL_ALERTS");
            // The test waits for the reply to the last command sent; after that, all three effects
            // can be checked.
            Assert.True(WaitUntil(() => { lock (device.StateLock) return device.Replies.Count(r => r.Root.Elements().First().Name.LocalName == "REPLY_CLEAR_ALL_ALERTS") == 1; }));
            Assert.False(device.BellsSounding);
            // SetDateAndTime sets the device clock to the local time, within a minute.
            Assert.True(Math.Abs((device.Clock - DateTime.Now).TotalMinutes) < 1);
            Assert.Empty(device.Alerts);
            // Only the total of three UpdateConfiguration events is required by this point, not
            // which command raised each one.
            Assert.True(WaitUntil(() => updates == 3));
        }

        [Fact]
        public void ActPanel_ArmForced_InhibitsBlockingZones_ReportsOtherReasons()
        {
            // Zone 1 in alarm blocks arming area 1 and has to be inhibited. Area 2 has a clear
            // zone but an extra Authorization reason, so it stays unset.
            lock (device.StateLock)
            {
                device.Areas[1].Mode = AreaStatus.Area_Unset;
                device.Zones[1].Status = ZoneStatusAsGetStatusCommand.Zone_OK;
                device.Zones[0].Status = ZoneStatusAsGetStatusCommand.Zone_Alarm;
                device.Areas[1].ExtraReasons.Add((int)SPCReasons.Authorization);
                device.Alerts.Add(new DeviceAlert { Id = 4 });
            }
            Connect();
            // GetAlerts first, so the panel knows alert 4 and can inhibit it during the forced
            // arm.
            panel.GetAlerts();

            Dictionary<string, string> result = panel.ActPanel(PanelCommands.ArmForced, panel.PanelId, "", "", "CMD_GET_AREA_CHANGE_MODE_STATUS");

            Assert.True(device.Zones[0].Inhibited);
            Assert.True(device.Alerts[0].Inhibited);
            Assert.Equal(AreaStatus.Area_FullySet, device.Areas[0].Mode);
            Assert.Equal(AreaStatus.Area_Unset, device.Areas[1].Mode);
            // The refusal for area 2 comes back as the string "10001:MSG_REASON_0_AUTHORIZATION;",
            // keyed "2".
            Assert.Equal("10001:MSG_REASON_0_AUTHORIZATION;", result.Single(r => r.Key == "2").Value);
        }

        [Fact]
        public void ActArea_ActZone_ActOutput_ChangeTheDevice_ErrorsAreMapped()
        {
            Connect();
            // Each area command is paired with the mode the device must show after it; area 1 runs
            // from set A to fully set to unset.
            foreach (var step in new[] { Tuple.Create(AreaCommands.PartialSetA, AreaStatus.Area_SetA), Tuple.Create(AreaCommands.FullSet, AreaStatus.Area_FullySet), Tuple.Create(AreaCommands.Unset, AreaStatus.Area_Unset) })
            {
                panel.ActArea(1, step.Item1, "", "", "CMD_AREA_CHANGE_MODE");
                Assert.Equal(step.Item2, device.Areas[0].Mode);
            }
            device.Areas[1].PartSetAEnabled = false;
            panel.ActArea(2, AreaCommands.PartialSetA, "", "", "CMD_AREA_CHANGE_MODE");
            // The refused PartialSetA is stored per area as the reply error code, and area 1's
            // successful commands leave 0 in its entry.
            Assert.Equal((int)SPCReplyErrors.Invalid_Data, panel._areasErrorCommands[2]);
            Assert.Equal(0, panel._areasErrorCommands[1]);

            DeviceZone zone = device.Zones[0];
            var zoneSteps = new Dictionary<ZoneCommands, Func<bool>>
            {
                { ZoneCommands.Inhibit, () => zone.Inhibited }, { ZoneCommands.Deinhibit, () => !zone.Inhibited },
                { ZoneCommands.Isolate, () => zone.Isolated }, { ZoneCommands.Deisolate, () => !zone.Isolated },
                { ZoneCommands.Restore, () => zone.Status == ZoneStatusAsGetStatusCommand.Zone_OK },
            };
            // Tamper gives Restore something to clear back to Zone_OK.
            zone.Status = ZoneStatusAsGetStatusCommand.Zone_Tamper;
            foreach (var step in zoneSteps)
            {
                panel.ActZone(1, step.Key, "", "", "CMD_ZONE_CONTROL");
                // Zone commands are applied asynchronously, so each step waits for its check; the
                // command name is the failure message.
                Assert.True(WaitUntil(step.Value), step.Key.ToString());
            }
            panel.ActZone(2, ZoneCommands.Inhibit, "", "", "CMD_ZONE_CONTROL");
            // The error for zone 2 arrives later, so the test waits until _zoneErrorCommands holds
            // No_Rights before reading it directly.
            Assert.True(WaitUntil(() => panel._zoneErrorCommands.TryGetValue(2, out int error) && error == (int)SPCReplyErrors.No_Rights));
            Assert.Equal((int)SPCReplyErrors.No_Rights, panel._zoneErrorCommands[2]);
            Assert.Equal(0, panel._zoneErrorCommands[1]);

            // Clear drives output 1 to State 0 and Set drives it back to 1.
            panel.ActOutput(1, OutputCommands.Clear, "", "", "CMD_MG_CONTROL");
            Assert.True(WaitUntil(() => device.Outputs[0].State == 0));
            panel.ActOutput(1, OutputCommands.Set, "", "", "CMD_MG_CONTROL");
            Assert.True(WaitUntil(() => device.Outputs[0].State == 1));
        }

        [Fact]
        public void GetAlerts_ReturnsThePreviousList_KeepsTheNewOne_ActAlertChangesIt()
        {
            Assert.Null(panel.GetAlerts()); // never connected: no reply
            Connect();
            lock (device.StateLock)
                device.Alerts.Add(new DeviceAlert { Id = 4, GroupType = AlertGroupType.Zone, GroupId = 2 });
            PanelAlerts updated = null;
            panel.AlertsUpdated += a => updated = a;

            // GetAlerts returns the list held before this call, which is empty here, while the
            // device's new alert goes into _alerts. AlertsUpdated receives the same object.
            PanelAlerts first = panel.GetAlerts();
            Assert.Same(first, updated);
            Assert.Equal(panel.PanelId, first.PanelId);
            Assert.Empty(first.Alerts);
            SPCAlert alert = panel._alerts.Values.Single();
            Assert.Equal(4, alert.AlertId);
            Assert.Equal(AlertGroupType.Zone, alert.GroupType);
            Assert.Equal(panel.PanelId, alert.PanelId);

            // Same AlertId 4 but a different GroupId, and _alerts then holds two entries, so the
            // key is more than the AlertId.
            lock (device.StateLock)
                device.Alerts.Add(new DeviceAlert { Id = 4, GroupType = AlertGroupType.Zone, GroupId = 3 });
            PanelAlerts second = panel.GetAlerts();
            // The list returned now is the previous one, which holds only the first alert's
            // UniqueID.
            Assert.Equal(alert.UniqueID, second.Alerts.Keys.Single());
            Assert.Equal(2, panel._alerts.Count);

            // Only the device alert matching the first entry becomes isolated; the next GetAlerts
            // copies that into _alerts.
            panel.ActAlert(alert, AlertCommands.Isolate, "", "", "CMD_ALERT_CONTROL");
            Assert.True(WaitUntil(() => device.Alerts[0].Isolated));
            Assert.False(device.Alerts[1].Isolated);
            panel.GetAlerts();
            Assert.True(panel._alerts[alert.UniqueID].Isolated);
        }

        [Fact]
        public void EventsAndConnectionLossAndResume_ReachTheSenderQueueOnce()
        {
            Connect();
            Func<uint, int> count = id => Queued<SPCEvent>().Count(e => e.EV_ID == id);
            // A second Poll without GetConfig raises ConnectionEstablished again (count 2) and
            // queues one SPCEvent with EV_ID 10001.
            Assert.True(device.Poll());
            Assert.True(WaitUntil(() => established == 2));
            Assert.Equal(1, count(10001));

            // A device event is queued once as an SPCEvent with its EV_ID, 1000.
            Assert.True(device.SendEvent("<EVENT EV_ID=\"1000\" EV_DESC=\"Zone alarm\" AREA_ID=\"1\" ZONE_ID=\"1\"/>"));
            Assert.True(WaitUntil(() => count(1000) == 1));

            // When the watchdog fires, it queues one EV_ID 10000 event and Connected turns false.
            panel._timerConnection.Interval = 100; // the watchdog's time, shortened
            Assert.True(WaitUntil(() => count(10000) == 1));
            Assert.True(WaitUntil(() => !panel.Connected));
            // A second elapse while disconnected adds no 10000 event; the count stays 1 after 300
            // ms.
            panel._timerConnection.Interval = 100; // elapses again while lost
            Thread.Sleep(300);
            Assert.Equal(1, count(10000));
            // The next Poll resumes the connection and queues a second 10001.
            Assert.True(device.Poll());
            Assert.True(WaitUntil(() => count(10001) == 2));

            // The panel closes its connection.
            device.Dispose();
            // The closed socket alone produces the second 10000, and nothing else is added
            // afterwards.
            Assert.True(WaitUntil(() => count(10000) == 2));
            Thread.Sleep(300);
            Assert.Equal(2, count(10000));
            Assert.Equal(2, count(10001));
            Assert.Equal(1, count(1000));
        }
    }
}
