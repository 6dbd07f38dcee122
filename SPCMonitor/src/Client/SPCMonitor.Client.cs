/*
 * Adds a side panel to the XProtect Smart Client live workspace and shows text messages addressed
 * to the user who is logged in. Init starts message communication with the master site server and
 * registers a filter for one communication id. Each matching message is handled by
 * ClientMessageReceiver, which checks the payload and the user SID before ShowMessage posts it as
 * a Smart Client notification. The stored filter token is shared with Close, which uses it to
 * unregister, so Init must run before Close has any effect.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Runtime.InteropServices;

using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Login;
using VideoOS.Platform.Messaging;


using TORDABEX.Utils;

namespace SPCMonitor.Client
{
    public class SPCMonitorSidePanelPlugin : SidePanelPlugin
    {
        /// <summary>
        /// Set in InitReceivers and read in Close; it stays null when the manager for the master
        /// site returns nothing.
        /// </summary>
        VideoOS.Platform.Messaging.MessageCommunication _messageCommunication;
        List<SidePanelPlaceDefinition> _sidePanelPlaceDefinitions;

        public override System.Guid Id
        {
            get { return SPCMonitorDefinition.SPCMonitorSidePanel; }
        }

        public override string Name
        {
            get { return "SPCMonitor Side panel"; }
        }
				
		/// <summary>
		/// Builds a new list on each read, with one placement: the built-in Live workspace in its
		/// Normal state only.
		/// </summary>
		public override List<SidePanelPlaceDefinition> SidePanelPlaceDefinitions 
		{
		  get
		  {
            return new List<SidePanelPlaceDefinition> { 
                new SidePanelPlaceDefinition
                {
                    WorkSpaceId = ClientControl.LiveBuildInWorkSpaceId
                  , WorkSpaceStates = new List<WorkSpaceState>{ WorkSpaceState.Normal }
                }            
                };
		  }      
		}

        public override void Init()
        {
            InitReceivers();
        }

        /// <summary>
        /// Clearing the token after unregistering means a second Close call does nothing.
        /// </summary>
        public override void Close()
        {
            if (_clientMessageReceiverFilter != null && _messageCommunication != null)
            {
                _messageCommunication.UnRegisterCommunicationFilter(_clientMessageReceiverFilter);
                _clientMessageReceiverFilter = null;
            }
        }

        public override SidePanelWpfUserControl GenerateWpfUserControl()
        {
            return new SPCMonitorSidePanelWpfUserControl();
        }

        /// <summary>
        /// Token from RegisterCommunicationFilter, kept only so Close can unregister the same
        /// filter.
        /// </summary>
        private object _clientMessageReceiverFilter;
        private void InitReceivers()
        {
            Logger.LogInfo(this.GetType(), "Initializing MessageCommunication receivers...");
            // Tracing is switched on only while the manager starts and the filter registers, then
            // switched off again below.
            VideoOS.Platform.EnvironmentManager.Instance.TraceMessageCommunication = true;
            // Start must come before Get, so that Get can return the communication object for the
            // master site server.
            VideoOS.Platform.Messaging.MessageCommunicationManager.Start(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);
            _messageCommunication = VideoOS.Platform.Messaging.MessageCommunicationManager.Get(VideoOS.Platform.EnvironmentManager.Instance.MasterSite.ServerId);
            if (_messageCommunication != null)
            {
                _clientMessageReceiverFilter = _messageCommunication.RegisterCommunicationFilter(new MessageReceiver(ClientMessageReceiver), new CommunicationIdFilter("TORDABEX.SPCMonitor.MessageForClient"));
            }
            VideoOS.Platform.EnvironmentManager.Instance.TraceMessageCommunication = false;
            Logger.LogInfo(this.GetType(), "MessageCommunication receivers initialized");
        }

        /// <summary>
        /// Returns null on every path, because the handler only shows text and sends nothing back.
        /// </summary>
        private object ClientMessageReceiver(Message message, FQID destination, FQID sender)
        {
            if (message.Data == null)
            {
                Logger.LogError(this.GetType(), "ClientMessage received error. Message.Data received is null");
                return null;
            }

            if (!(message.Data is Dictionary<string, object>))
            {
                Logger.LogError(this.GetType(), "ClientMessage received error. Message.Data received is not of the expected type Dic(text, object)");
                return null;
            }

            LoginSettings loginSettings = LoginSettingsCache.GetLoginSettings(VideoOS.Platform.EnvironmentManager.Instance.MasterSite);

            var data = message.Data as Dictionary<string, object>;
            // A payload with no SID is dropped without a log entry, unlike a payload of the wrong
            // type.
            if (!data.ContainsKey("ClientMessageUserSID"))
            {
                return null;
            }
            string ClientMessageUserSID = (string)data["ClientMessageUserSID"];
            // Uses ordinal string equality, so a payload SID of "A" against a logged-in identity
            // of "B" is only logged at debug level and dropped.
            if (loginSettings.UserIdentity != ClientMessageUserSID)
            {
                Logger.LogDebug(this.GetType(), "Message for " + ClientMessageUserSID + " is not for user " + loginSettings.Name + " (" + loginSettings.UserIdentity + ").");
                return null;
            }

            string text = (string)data["ClientMessageText"];
            ShowMessage( text );

            return null;
        }

        private void ShowMessage(string text)
        {
            // A new object as MessageId keeps each notification distinct from every earlier one.
            SmartClientMessageData smartClientMessage = new SmartClientMessageData
            {
                IsClosable = true,
                Message = text,
                MessageId = new object(),
                Priority = SmartClientMessageDataPriority.High,
                MessageType = SmartClientMessageDataType.ExecuteActionPostpone
            };

            VideoOS.Platform.Messaging.Message message = new VideoOS.Platform.Messaging.Message(VideoOS.Platform.Messaging.MessageId.SmartClient.SmartClientMessageCommand, smartClientMessage);

            EnvironmentManager.Instance.SendMessage(message);
        }

    }
}
