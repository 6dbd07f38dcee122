/*
 * Turns the notifications of one panel into VMS events. The Panel hands Init its queue and its
 * wake-up event. Start then launches a background thread that drains the queue each time it is
 * woken. Each notification becomes an AnalyticsEvent whose source is the zone or area item named
 * in the notification's XML, or else the panel item. Stop clears the running flag and wakes the
 * thread so that it can end.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.Messaging;

using TORDABEX.Utils;
using TORDABEX.SPC.Common.Communications;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Entities;
using TORDABEX.SPC.FlexC;

namespace SPCMonitor.Background
{
    /// <summary>
    /// The sender a Panel is started with: a thread takes the panel's notifications off the shared
    /// queue and raises each one as a VMS event, with the zone, area or panel item as its source.
    /// </summary>
    internal class SPCMonitorEventSender : IToOtherSystemSender
    {
        private readonly Item _panelItem;
        /// <summary>
        /// Both are set by Init, so Init must be called before Start, because Run uses them
        /// directly.
        /// </summary>
        private ConcurrentQueue<ISPCNotification> _queue;
        private AutoResetEvent _are;
        private Thread _thread;
        /// <summary>
        /// The field is volatile so the loop sees the change Stop makes on another thread.
        /// </summary>
        private volatile bool _running;

        public SPCMonitorEventSender(Item panelItem)
        {
            _panelItem = panelItem;
        }

        public void Init(SPCSettings settings, ConcurrentQueue<ISPCNotification> sharedQueue, AutoResetEvent sharedARE)
        {
            _queue = sharedQueue;
            _are = sharedARE;
        }

        public void Start()
        {
            _running = true;
            // A background thread does not keep the service process alive when it shuts down.
            _thread = new Thread(Run) { IsBackground = true, Name = "SPC events " + _panelItem.Name };
            _thread.Start();
        }

        public void Stop()
        {
            _running = false;
            // Setting the event wakes a waiting Run at once rather than after its timeout. The
            // Join waits at most 2 seconds, so Stop returns even while an event is still being
            // raised.
            _are?.Set();
            _thread?.Join(2000);
        }

        private void Run()
        {
            while (_running)
            {
                // The 1 second timeout bounds how long a missed signal can delay queued
                // notifications, and it lets the loop check _running again.
                _are.WaitOne(1000);
                ISPCNotification notification;
                // _running is checked before each item, so Stop ends the drain early and leaves
                // the rest queued. A failing notification is logged and skipped.
                while (_running && _queue.TryDequeue(out notification))
                {
                    try
                    {
                        RaiseEvent(notification);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(GetType(), "SPCMonitorEventSender", ex, true);
                    }
                }
            }
        }

        private void RaiseEvent(ISPCNotification notification)
        {
            // The panel item stays the source for errors, for other notifications and for events
            // whose child cannot be found.
            Item source = _panelItem;
            string text;
            SPCEvent spcEvent = notification as SPCEvent;
            SPCErrorNotification error = notification as SPCErrorNotification;
            if (spcEvent != null)
            {
                text = spcEvent.EV_DESC;
                // The panel's own events (connection lost/resumed) carry no XML and stay on the panel.
                XElement el = string.IsNullOrEmpty(spcEvent.FullContent) ? null : XElement.Parse(spcEvent.FullContent);
                switch (SPCEventHelper.GetEventSource(spcEvent.EV_ID))
                {
                    case SPCEventSource.Zone:
                        // A missing ZONE_ID gives null through el?, FindChild then returns null,
                        // and the panel stays the source.
                        source = FindChild(SPCCommonDefinitions.SPCZoneKind, (string)el?.Attribute("ZONE_ID")) ?? source;
                        break;
                    case SPCEventSource.Area:
                        source = FindChild(SPCCommonDefinitions.SPCAreaKind, (string)el?.Attribute("AREA_ID")) ?? source;
                        break;
                }
            }
            else if (error != null)
                text = error.MessageId + " " + error.CustomTag;
            else
                text = notification.FullContent;

            // Message and Name both carry the text, while CustomTag keeps the notification's full
            // content.
            EventHeader eventHeader = new EventHeader()
            {
                ID = Guid.NewGuid(),
                Class = "Operational",
                Type = SPCCommonDefinitions.EVENT_HEADER_TYPE,
                Timestamp = DateTime.Now,
                Message = text,
                Name = text,
                Source = new EventSource { FQID = source.FQID, Name = source.Name },
                CustomTag = notification.FullContent
            };
            EnvironmentManager.Instance.SendMessage(new Message(MessageId.Server.NewEventCommand) { Data = new AnalyticsEvent { EventHeader = eventHeader } });
        }

        private Item FindChild(Guid kind, string id)
        {
            if (string.IsNullOrEmpty(id))
                return null;
            // The match is on the stored Area_Zone_Output_Id text, so the id "5" finds a child
            // whose property is exactly "5". The first match wins.
            return Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, _panelItem, kind)
                .FirstOrDefault(i => i.GetProperty(SPCSettingsKey.Area_Zone_Output_Id) == id);
        }
    }
}
