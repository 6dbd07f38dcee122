/*
 * Serves one FlexC link from an SPC panel. An AsyncSocketServer owns the socket and raises events.
 * DataReceived turns each frame into a FlexCMessage, checks its protocol byte and dispatches on
 * the message id to Process* handlers, which reply with acknowledgements built from the incoming
 * message and raise this class's events. Session state (RCT_ID, account code, both sequence
 * numbers, SessionId) is captured from the panel's CONNECT and then stamped onto commands built by
 * SendCommand; handshakingLocker serializes receive handling and sending so that state stays
 * consistent. Callers construct the object, subscribe to its events, then call StartConnection.
 */
using TORDABEX.SPC.Common;
using TORDABEX.SPC.Common.Entities;
using TORDABEX.SPC.FlexC.Connection;
using TORDABEX.SPC.FleXML;
using TORDABEX.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using TORDABEX.SPC.Common.Definitions;

namespace TORDABEX.SPC.FlexC
{
    public class FlexCConnection
    {
        #region "Constants and Properties"
        const string LOCATION = "FlexCConnection";

        /// <summary>
        /// Taken from the RctIdentifier of the panel's CONNECT and copied into every outgoing
        /// command.
        /// </summary>
        private UInt32 RCT_ID; // Id The SPC panel
        /// <summary>
        /// Set to 1234 during CONNECT; a nonzero account code carried by the panel's message
        /// replaces it.
        /// </summary>
        private UInt32 SPT_AccountCode;
        private string ATP_Identifier;
        private TimeSpan PollInterval;
        /// <summary>
        /// Last SptSequence seen from the panel; updated after every validated frame and echoed as
        /// SptSequence in commands.
        /// </summary>
        private UInt32 PanelSeqNumber;
        /// <summary>
        /// Seeded with a random non-negative Int32 on CONNECT and pre-incremented per command, so
        /// the first command after a seed of 500 carries RctSequence 501.
        /// </summary>
        private UInt32 MySeqNumber;
        /// <summary>
        /// ConnectionID chosen in ProcessConnectCommand; every outgoing command reuses it.
        /// </summary>
        private UInt32 SessionId;
        string ConnectionInfo;
        /// <summary>
        /// Held by both SendCommand overloads and DataReceived, so building a command never
        /// interleaves with a received frame updating the sequence numbers.
        /// </summary>
        object handshakingLocker = new object();
        DateTime LastPollReceived = DateTime.MinValue;
        FlexCMessage LastEventMessage;

        /// <summary>
        /// Only the initializer assigns it, so ProcessConnectCommand's key reset never runs in this
        /// code.
        /// </summary>
        public bool FixedEncryption { get; private set; } = true;
        /// <summary>
        /// 32-byte key that FlexCMessage uses to decrypt received frames and encrypt replies;
        /// filled once by the constructor.
        /// </summary>
        public byte[] EncryptionKey = new byte[32];

        /// <summary>
        /// The last fully reassembled FleXML application message, replaced each time a DATA_CMD
        /// sequence completes.
        /// </summary>
        public FleXMLMessage currentAppMessage;
        /// <summary>
        /// Reassembly buffer sized to the total application length rounded up to 16; it persists
        /// across DATA_CMD chunks until the next new-message chunk.
        /// </summary>
        byte[] currentAppMessageBuffer;
        int AppDataOffset;
        int AppDataLength;

        public delegate void NewEvent(ISPCNotification spce, string text);
        public delegate void NewMessageBytes(List<byte> bytes);
        public delegate void NewMessageXML(XDocument xDoc);
        public delegate void NewConnection(FlexCConnection conn, SPCConnectionInfo info, string text);
        public delegate void DelConnectionConfirmed();
        public delegate void DelVoid();
        public delegate void DelConnectionClosed(FlexCConnection conn);

        public event NewEvent NewEventReceived;
        public event NewMessageBytes NewMessageReceived;
        public event NewMessageXML NewXMLMessageReceived;
        public event NewConnection NewConnectionEstablished;
        public event DelConnectionConfirmed ConnectionConfirmed;
        public event DelVoid DataCommandAcked;
        public event DelConnectionClosed ConnectionClosed;

        public bool Connected { get; private set; }

        public Socket socket
        {
            get { return _asyncSocketServer.CommunicationSocket; }
        }

        public AsyncSocketServer _asyncSocketServer;
        /// <summary>
        /// True only while DataReceived is processing a frame; cleared in its finally block.
        /// </summary>
        private bool handlingAMessage;
        private bool AppMessageComplete;
        #endregion


        /// <summary>
        /// Creates a FlexCConnection and starts the connection
        /// </summary>
        public FlexCConnection(string ip, int port, string encKey)
        {
            // The server receives the same hex key string as this class.
            _asyncSocketServer = new AsyncSocketServer(ip, port, encKey);
            _asyncSocketServer.NewConnectionReceived += _asyncSocketServer_NewConnectionReceived;
            _asyncSocketServer.DataReceived += _asyncSocketServer_DataReceived;
            _asyncSocketServer.ConnectionClosed += _asyncSocketServer_ConnectionClosed;
            // Encryption Section
            byte[] keyLocal = Tools.HexStringToByteArray(encKey);
            // Uses the parsed hex key, or EncryptionWrapper's default key when parsing yields
            // null; BlockCopy throws if the source holds fewer than 32 bytes.
            if (keyLocal != null)
                Buffer.BlockCopy(keyLocal, 0, EncryptionKey, 0, 32);
            else
                Buffer.BlockCopy(EncryptionWrapper.EncryptionKey, 0, EncryptionKey, 0, 32);
            // End Encryption section
        }

        /// <summary>
        /// Start the connection. Server starts listening
        /// </summary>
        public void StartConnection()
        {
            // Listening starts before the send side.
            _asyncSocketServer.StartListening();
            _asyncSocketServer.StartSending();
        }

        /// <summary>
        /// Stops the connection. Server stops listening and closes the connected socket
        /// </summary>
        public void StopConnection()
        {
            _asyncSocketServer.StopAll();
        }

        /// <summary>
        /// Send a command to the SPT
        /// </summary>
        /// <param name="command">The message to send as FleXML SPC Data string</param>
        /// <param name="user">Username</param>
        /// <param name="password">Password</param>
        public void SendCommand(string command, string user, string password)
        {
            // Held while the message is built because CreateFlexCMessage bumps MySeqNumber and
            // reads PanelSeqNumber.
            lock (handshakingLocker)
            {
                FlexCMessage _msg = CreateFlexCMessage(command, user, password);
                _asyncSocketServer.Send(_msg);
            }
        }

        /// <summary>
        /// Sends a XML Command to the connected panel
        /// </summary>
        /// <param name="command">The XML command to be sent</param>
        /// <param name="user">Username</param>
        /// <param name="password">Password</param>
        public void SendCommand(FleXMLMessage xmlCommand, string user, string password)
        {
            lock (handshakingLocker)
            {
                FlexCMessage _msg = CreateFlexCMessage(xmlCommand, user, password);
                _asyncSocketServer.Send(_msg);
            }
        }

        /// <summary>
        /// Creates a FlexCMessage with FleXML data as its content
        /// </summary>
        /// <param name="SPCCommand"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        private FlexCMessage CreateFlexCMessage(FleXMLMessage flexml, string user, string password)
        {
            // Data content
            Byte[] msgContent = new Byte[flexml.BytesToBeSent.Length];
            // the next copy won't reeally be neccessary - I guess
            Buffer.BlockCopy(flexml.BytesToBeSent, 0, msgContent, 0, msgContent.Length);

            // Message
            var _msg = new FlexCMessage(this)
            {
                ProtocolID = 0x46,
                FrameVersionMajor = 0,
                FrameVersionMinor = 1,
                DataLength = msgContent.Length,
                ConnectionID = SessionId,
                SptSequence = PanelSeqNumber,
                RctSequence = ++MySeqNumber,
                SptAccountCode = SPT_AccountCode,
                RctIdentifier = RCT_ID,
                MessageId = MessageTypes.DATA_CMD,
            };
            // dataHeader
            _msg.dataHeader = new byte[8];
            // Header bytes 0-3 carry the whole payload length and byte 4 set to 0x01 marks a new
            // application message, so a command always goes out as a single chunk at offset zero.
            Tools.SetUInt32(ref _msg.dataHeader, (UInt32)_msg.DataLength, 0);
            _msg.dataHeader[4] = 0x01;
            // Message content
            _msg.data = new Byte[msgContent.Length];
            Buffer.BlockCopy(msgContent, 0, _msg.data, 0, msgContent.Length);

            return _msg;
        }

        /// <summary>
        /// Creates a FlexCMessage with SPCData as its content
        /// </summary>
        /// <param name="SPCCommand"></param>
        /// <param name="user"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        private FlexCMessage CreateFlexCMessage(string SPCCommand, string user, string password)
        {
            // Encapsulate SPCCommand into a FleXMLMessage
            FleXMLMessage flexml = new FleXMLMessage(SPCCommand, user, password);
            // The string overload only wraps the command in a FleXMLMessage with the credentials
            // and delegates.
            return CreateFlexCMessage(flexml, user, password);
        }

        /// <summary>
        /// Parses the message contents obtaining end of string
        /// </summary>
        /// <param name="dataIn"></param>
        /// <returns>Index of the first byte (terminator)</returns>
        private int GetZeroIndex(byte[] dataIn)
        {
            // Returns -1 when the array holds no zero byte.
            for (int i = 0; i < dataIn.Length; i++)
                if (dataIn[i] == 0)
                    return i;
            return -1;
        }

        /// <summary>
        /// Parses a FlexC message and converts it a a string
        /// </summary>
        /// <param name="dataIn"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        private string GetString(byte[] dataIn, int offset)
        {
            List<byte> bList = new List<byte>();
            // Copies ASCII bytes from offset up to the first zero or the array end; an offset past
            // the end yields an empty string.
            for (int i = offset; i < dataIn.Length && dataIn[i] != 0; i++)
                bList.Add(dataIn[i]);
            return Encoding.ASCII.GetString(bList.ToArray());
        }

        /// <summary>
        /// Obtains XML from the privided byte array
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public XDocument GetXML(byte[] bytes)
        {
            // Skips everything up to and including the first zero byte. For bytes "ab\0<x/>\0",
            // GetZeroIndex returns 2, so reading starts at 3 and yields "<x/>". With no zero byte,
            // -1 + 1 = 0 and the whole array is read. XDocument.Parse throws on text that is not
            // XML.
            string xmlInString = GetString(bytes, GetZeroIndex(bytes) + 1);
            XDocument xDoc = XDocument.Parse(xmlInString);
            return xDoc;
        }

        /// <summary>
        /// Obtains XML event from the provided byte array
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private XDocument GetXmlEvent(byte[] data)
        {
            // Event payloads are XML from byte zero, with no leading segment to skip.
            string xmlInString = GetString(data, 0);
            XDocument xDoc = XDocument.Parse(xmlInString);
            return xDoc;
        }

        /// <summary>
        /// Socket connection is closed
        /// </summary>
        /// <param name="remoteEP"></param>
        private void _asyncSocketServer_ConnectionClosed(IPEndPoint remoteEP)
        {
            Logger.LogDebug(GetType(), "[FlexCConnection]: connection closed from " + (remoteEP != null?remoteEP.ToString():"unknown remote EndPoint"));
            // Connected is cleared before subscribers are told, so handlers already see the closed
            // state.
            Connected = false;
            onConnectionClose(this);
        }

        private void onConnectionClose(FlexCConnection flexCConnection)
        {
            // Raised only when someone has subscribed.
            if (ConnectionClosed != null)
                ConnectionClosed(flexCConnection);
        }

        /// <summary>
        /// Handles the arrival of data.
        /// Four potential actions
        /// 1.- Handshaking sequence, the first connection to the panel SPC is established
        /// 2.- Poll message, keep alive
        /// 3.- SPC Event notification
        /// 4.- XML data reception
        /// </summary>
        /// <param name="data">Bytes received</param>
        private void _asyncSocketServer_DataReceived(IPEndPoint remoteEP, IEnumerable<byte> data)
        {
            // The whole handler runs under the same lock as SendCommand, so frames are handled one
            // at a time.
            lock (handshakingLocker)
            {
                try
                {
                    handlingAMessage = true;
                    // The frame is parsed and decrypted with the current EncryptionKey before the
                    // protocol byte is checked.
                    FlexCMessage _msg = new FlexCMessage(this, data.ToArray());
                    if (_msg.MessageId != MessageTypes.POLL_CMD)
                        Logger.LogDebug(GetType(), String.Format("[{0}]: Data received from {1}:{2}", LOCATION, remoteEP.Address, remoteEP.Port));
                    // Validation
                    if (ValidateMessage(data.ToArray()) != null)
                    {
                        // POLL_CMD frames are left out of the debug log because they arrive as
                        // keep-alives.
                        if (_msg.MessageId != MessageTypes.POLL_CMD)
                            Logger.LogDebug(GetType(), String.Format("[{0}]: Message is {1}", LOCATION, _msg.MessageId));
                        // Handshaking sequence
                        System.Console.WriteLine(_msg.MessageId.ToString() + " RECEIVED. [ " + DateTime.Now.ToString("HH:mm:ss") + " ]");
                        System.Console.WriteLine(_msg.ToTrace("RECEIVED MESSAGE:"));
                        // Ids without a case, such as RECONNECT_ACK, take no action but still
                        // update PanelSeqNumber below.
                        switch (_msg.MessageId)
                        {
                            case MessageTypes.CONNECT_CMD:
                                ProcessConnectCommand(_msg);
                                break;

                            case MessageTypes.ENCRYPTION_KEY_UPDATE_CMD:
                                // Always throws, so the exception leaves through the finally
                                // block, skips the PanelSeqNumber update and propagates to the
                                // socket server.
                                ProcessUpdateEncKeyCommand(_msg);
                                break;

                            case MessageTypes.POLL_CMD:
                                ProcessPollCommand(_msg);
                                break;

                            case MessageTypes.RECONNECT_CMD:
                                ProcessReconnectCommand(_msg);
                                break;

                            // SPC Event notification
                            case MessageTypes.EVENT_CMD:
                                ProcessEventCommand(_msg);
                                break;

                            // XML data reception
                            case MessageTypes.DATA_CMD:
                                ProcessDataCommand(_msg);
                                break;

                            case MessageTypes.POLL_ACK:
                            case MessageTypes.CONNECT_ACK:
                            case MessageTypes.ENCRYPTION_KEY_UPDATE_ACK:
                            case MessageTypes.EVENT_ACK:
                            case MessageTypes.DATA_ACK:
                                ProcessACK(_msg);
                                break;

                            case MessageTypes.NACK:
                                ProcessNACK(_msg);
                                break;
                        }
                        // Runs after the handler, so replies built inside a handler use the
                        // sequence number of the previous frame; ProcessConnectCommand sets it
                        // itself.
                        PanelSeqNumber = _msg.SptSequence;
                    }
                }
                finally
                {
                    handlingAMessage = false;
                    // Signals the socket server's receivingMRE even when a handler throws.
                    _asyncSocketServer.receivingMRE.Set();
                }
            }
        }

        /// <summary>
        /// Handles the first message from the Panel after Socket connection
        /// </summary>
        /// <param name="remoteEP"></param>
        private void _asyncSocketServer_NewConnectionReceived(IPEndPoint remoteEP)
        {
            Logger.LogInfo(GetType(), "[FlexCConnection]: New connection: " + remoteEP.Address.ToString());
            Connected = true;
        }

        /// <summary>
        /// Handles Negative Acknowledgement from SPC
        /// </summary>
        /// <param name="msg">The NACK message</param>
        private void ProcessNACK(FlexCMessage msg)
        {
            // NACK results from some bad command or message received by the SPC (wrong values, ...)
            // We present a kind of 3-digit error ussually
            UInt16 ErrorCode = Tools.GetUInt16(msg.dataHeader, 4);
            // The error code is read from dataHeader bytes 4-5.
            Logger.LogInfo(GetType(), String.Format("[{0}]: {1} received ({2}).", LOCATION, msg.MessageId, ErrorCode));
            Console.WriteLine(String.Format("{0} received ({1}).", msg.MessageId, ErrorCode));
        }

        /// <summary>
        /// Handles ACKs received for each corresponding Requests
        /// </summary>
        /// <param name="msg"></param>
        private void ProcessACK(FlexCMessage msg)
        {
            // We don't wait for the answer 
            // Everything is on a asynchronous way and 
            // we manage the answer when it is received
        }

        /// <summary>
        /// Extract Xml Data and sends a response to owner
        /// </summary>
        /// <param name="msg">The data message to process</param>
        private void ProcessDataCommand(FlexCMessage msg)
        {
            // Stays false unless this chunk completes the application message.
            AppMessageComplete = false;
            if (msg.isNewApplicationMessage)
            {
                // On the first chunk, header bytes 0-3 hold the total application length rather
                // than an offset.
                int appLength = msg.ApplicationOffset;
                // The upper bound keeps appLength + 15 from overflowing Int32 in the rounding
                // below.
                if (appLength < 0 || appLength > int.MaxValue - 15)
                {
                    Logger.LogWarning(GetType(), String.Format("[{0}]: Application data length not valid ({1}).", LOCATION, appLength));
                    return;
                }
                // Rounds up to a multiple of 16, for example 100 to 112.
                currentAppMessageBuffer = new byte[(appLength + 15) / 16 * 16];
                AppDataOffset = 0;
                AppDataLength = appLength;
            }
            else
                AppDataOffset = msg.ApplicationOffset;

            // A chunk that would fall outside the buffer is dropped without an acknowledgement,
            // and the buffer keeps what it already holds.
            if (currentAppMessageBuffer == null || msg.data == null
                || msg.DataLength < 0 || msg.DataLength > msg.data.Length
                || AppDataOffset < 0 || AppDataOffset > currentAppMessageBuffer.Length - msg.DataLength)
            {
                Logger.LogWarning(GetType(), String.Format("[{0}]: Application data block out of range (offset {1}, length {2}).", LOCATION, AppDataOffset, msg.DataLength));
                return;
            }

            // The acknowledgement constructor compares this total with the bytes received so far
            // to decide what length to report.
            msg.appDataLen = (uint)AppDataLength;
            Buffer.BlockCopy(msg.data, 0, currentAppMessageBuffer, AppDataOffset, msg.DataLength);
            // The returned array is not kept; the call recomputes msg.sha1 through
            // ToPlainByteArray.
            msg.ToEncryptedByteArray(); 
            // Every accepted chunk is acknowledged before completion is checked.
            _asyncSocketServer.Send(new FlexCMessage(msg));

            // Completion is measured against the padded length. For a 100-byte message (112
            // padded), chunks of 64 at offset 0 and 48 at offset 64 end at 112.
            if (AppDataOffset + msg.DataLength != currentAppMessageBuffer.Length)
                return;

            // Parsing starts after the first zero byte in the buffer and stops at the next zero or
            // in the padding.
            currentAppMessage = new FleXMLMessage(GetXML(currentAppMessageBuffer));

            AppMessageComplete = true;
            // The buffer is parsed a second time for the subscriber, and only when it is
            // non-empty.
            if (currentAppMessageBuffer.Length > 0)
                NewXMLMessageReceived(GetXML(currentAppMessageBuffer));
        }

        /// <summary>
        /// Handles an SPC event received from the connected panel.
        /// The event is sent to the owner through the NewEventEvent.
        /// Acknowledgement is sent to panel.
        /// </summary>
        /// <param name="msg"></param>
        private void ProcessEventCommand(FlexCMessage msg)
        {
            // An event is raised only for a nonzero DataLength and non-whitespace ASCII content.
            // The same bytes are parsed as an SPCEvent and as XML.
            if (msg.DataLength > 0 && !String.IsNullOrEmpty(msg.PlainData.Trim()))
                NewEventReceived(SPCEvent.Parse(msg.PlainData), GetXmlEvent(msg.data).ToString());
            else
            {
                Logger.LogWarning(GetType(), "[FlexCConnection]: Received event without event content.");
                System.Console.WriteLine("Event without event");
            }
            
            // The acknowledgement is sent whether or not the event had content.
            _asyncSocketServer.Send(new FlexCMessage(msg));
        }

        /// <summary>
        /// Replies to a POLL from the Panel. Additionally, triggers the socket
        /// connected notification.
        /// </summary>
        /// <param name="msg"></param>
        private void ProcessPollCommand(FlexCMessage msg)
        {
            // Records the local time of the last keep-alive.
            LastPollReceived = DateTime.Now;
            // Acknowledge the POLL to the panel
            _asyncSocketServer.Send(new FlexCMessage(msg));
            // Raised on every poll, after its acknowledgement is queued.
            ConnectionConfirmed();
        }

        /// <summary>
        /// Updates the encryption key based of the content of the message
        /// </summary>
        /// <param name="msg"></param>
        private void ProcessUpdateEncKeyCommand(FlexCMessage msg)
        {
            throw new NotImplementedException("SPC Monitor doesn't support AutoEncryption SPC feature. Please set a fixed encryption key.");
        }

        /// <summary>
        /// Replies to a CONNECT message from the Panel
        /// Not it uses, as always, the FlexCMessage format
        /// </summary>
        /// <param name="msg">The message from the panel</param>
        private void ProcessConnectCommand(FlexCMessage msg)
        {
            if ( ! this.FixedEncryption )
                EncryptionKey = new byte[32];

            // The whole data block, including any trailing padding bytes, becomes the connection
            // info string.
            ConnectionInfo = Encoding.ASCII.GetString(msg.data);
            PanelSeqNumber = msg.SptSequence;
            // Every later command identifies itself with the RCT id the panel announced here.
            RCT_ID = msg.RctIdentifier;
            // A random value for each started session
            MySeqNumber = (uint)(new Random()).Next();
            SPT_AccountCode = 1234;

            // The copy constructor turns the CONNECT_CMD into a CONNECT_ACK with the same ids and
            // sequences.
            FlexCMessage _msg = new FlexCMessage(msg);

            // A panel id of 2,000,000,000 or more is kept. Otherwise a new one is drawn as
            // 2,000,000,000 + Next(1,000,000,000), giving 2,000,000,000 to 2,999,999,999, which
            // fits a UInt32.
            if (msg.ConnectionID >= 2000000000)
                _msg.ConnectionID = msg.ConnectionID;
            else
            {
                UInt32 x = 1000000000;
                _msg.ConnectionID = (uint)( 2 * x + (new Random()).Next( (Int32)x) );  // SPC requirement
            }
            SessionId = _msg.ConnectionID;
            // The ack carries the freshly seeded sequence rather than the one copied from the
            // CONNECT.
            _msg.RctSequence = MySeqNumber;
            // An account code of zero in the panel's message is answered with the stored default.
            if (_msg.SptAccountCode == 0)
                _msg.SptAccountCode = SPT_AccountCode;
            else
                SPT_AccountCode = _msg.SptAccountCode;

            _asyncSocketServer.Send(_msg);
            // msg is a CONNECT_CMD here, so Connected is set to true.
            Connected = msg.MessageId != MessageTypes.NACK;

            // Raised only after the acknowledgement has been queued.
            NewConnectionEstablished(this, SPCConnectionInfo.Parse(ConnectionInfo), ConnectionInfo);
        }

        /// <summary>
        /// Replies to a RECONNECT message from the panel with a NACK,
        /// asking the panel to re send CONNECT message.
        /// </summary>
        /// <param name="msg">The RECONNECT command sent by SPC panel</param>
        private void ProcessReconnectCommand(FlexCMessage msg)
        {
            FlexCMessage _msg = new FlexCMessage(msg);
            // The copy constructor first makes a RECONNECT_ACK; the id is then overwritten so the
            // panel receives a NACK.
            _msg.MessageId = MessageTypes.NACK;
            _asyncSocketServer.Send(_msg);
            // The id was just set to NACK, so Connected always ends false here.
            Connected = _msg.MessageId != MessageTypes.NACK;
        }


        /// <summary>
        /// Validated FlexC messages. Simple validation, only checks the Protcol ID
        /// </summary>
        /// <param name="frame"></param>
        /// <returns></returns>
        private byte[] ValidateMessage(byte[] frame)
        {
            // Only the first byte is compared with the protocol id; the rest of the frame is not
            // checked.
            if (frame[0] != 0x46)
            {
                Logger.LogWarning(GetType(), String.Format("[{0}]: ProtocolID not understood ({1}).", LOCATION, frame[0]));
                return null;
            }
            return frame;
        }

    }
}
