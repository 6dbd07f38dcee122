using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Timers;
using TORDABEX.SPC.Common.Communications;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Entities;
using TORDABEX.SPC.FlexC;

namespace TORDABEX.SPC.Tests
{
    /// <summary>The sender Panel.Start is handed: keeps the shared queue so tests can read it.</summary>
    public class QueueSender : IToOtherSystemSender
    {
        /// <summary>
        /// This stays null until Init runs, which StartBehindCheck does.
        /// </summary>
        public ConcurrentQueue<ISPCNotification> Queue;
        /// <summary>
        /// Settings and the AutoResetEvent are ignored; only the queue is kept.
        /// </summary>
        public void Init(SPCSettings settings, ConcurrentQueue<ISPCNotification> sharedQueue, AutoResetEvent sharedARE) { Queue = sharedQueue; }
        public void Start() { }
        public void Stop() { }
    }

    /// <summary>
    /// Test code only: does what Panel.Start does after its licence check (which always refuses
    /// here), on 127.0.0.1 only.
    /// </summary>
    public static class PanelTestHelper
    {
        const BindingFlags Priv = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// The port is released before it is returned, so the Panel can listen on it.
        /// </summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// Reads a private instance field by name. A wrong name makes GetField return null, and the
        /// call then throws NullReferenceException.
        /// </summary>
        public static T Get<T>(object o, string field) { return (T)o.GetType().GetField(field, Priv).GetValue(o); }

        static TDel Handler<TDel>(Panel panel, string method) where TDel : Delegate
        {
            // The private Panel method must match the delegate's signature, or CreateDelegate
            // throws.
            return (TDel)Delegate.CreateDelegate(typeof(TDel), panel, typeof(Panel).GetMethod(method, Priv));
        }

        public static void StartBehindCheck(Panel panel, IToOtherSystemSender sender)
        {
            var queue = new ConcurrentQueue<ISPCNotification>();
            // The Panel and the sender must share one queue, so it is stored in the Panel before
            // sender.Init receives it.
            typeof(Panel).GetField("messagesToMilestone", Priv).SetValue(panel, queue);
            panel.eventsARE = new AutoResetEvent(false);
            var conn = new FlexCConnection("127.0.0.1", panel.ListeningPort, panel.EncryptionKey);
            conn.NewConnectionEstablished += Handler<FlexCConnection.NewConnection>(panel, "_connection_NewConnectionEstablished");
            conn.NewEventReceived += Handler<FlexCConnection.NewEvent>(panel, "_connection_NewEventReceived");
            conn.NewMessageReceived += Handler<FlexCConnection.NewMessageBytes>(panel, "_connection_NewMessageReceived");
            conn.NewXMLMessageReceived += Handler<FlexCConnection.NewMessageXML>(panel, "_connection_NewXMLMessageReceived");
            conn.ConnectionConfirmed += Handler<FlexCConnection.DelConnectionConfirmed>(panel, "_connection_ConnectionConfirmed");
            conn.ConnectionClosed += Handler<FlexCConnection.DelConnectionClosed>(panel, "_connection_ConnectionClosed");
            // The handlers are attached first so that no connection or event is missed.
            conn.StartConnection();
            Get<List<FlexCConnection>>(panel, "_listeningConnections").Add(conn);
            panel._eventSender = sender;
            sender.Init(null, queue, panel.eventsARE);
            sender.Start();
            // With AutoReset false the timer fires at most once per start.
            panel._timerConnection.AutoReset = false;
            panel._timerConnection.Elapsed += Handler<ElapsedEventHandler>(panel, "_timerConnection_Elapsed");
        }
    }
}
