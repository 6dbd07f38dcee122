/*
 * Holds one FlexC frame in one of three roles: a received frame decrypted with its connection's
 * key, an acknowledgement derived from a received frame, or an outgoing command filled in by the
 * caller. ToPlainByteArray lays out a 64-byte header followed by the data and stamps a SHA-1
 * digest into it. ToEncryptedByteArray then encrypts everything after the first 16 bytes. Every
 * instance is bound to a FlexCConnection for its key, and the first construction activates the
 * encryption DLL when it is not yet active.
 */
using TORDABEX.SPC.Common;
using TORDABEX.SPC.Common.Entities;
using TORDABEX.Utils;
using System;
using System.Security.Cryptography;
using System.Text;

using TORDABEX.SPC.Common.Definitions;

namespace TORDABEX.SPC.FlexC
{
    public class FlexCMessage
    {
        #region "Protocol and Rates"
        /// <summary>
        /// Protocol ID. Always 0x46 "F" for FlexC Protocol
        /// </summary>
        public Byte ProtocolID { get; set; }

        /// <summary>
        /// Protocol version. Mayor Version
        /// </summary>
        public Byte FrameVersionMajor { get; set; }

        /// <summary>
        /// Protocol version. Min Version
        /// </summary>
        public Byte FrameVersionMinor { get; set; }

        /// <summary>
        /// Data Length in bytes
        /// </summary>
        public Int32 DataLength { get; set; }
        #endregion

        #region "Sequences and Account"
        /// <summary>
        /// Connection ID that maps the full sesion
        /// </summary>
        public UInt32 ConnectionID { get; set; }

        /// <summary>
        /// SPC Sequence. The SPC panel handles his own seq. number
        /// </summary>
        public UInt32 SptSequence { get; set; }

        /// <summary>
        /// The opener node RCT sequence number that owns the connection
        /// </summary>
        public UInt32 RctSequence { get; set; }

        /// <summary>
        /// SPC EngineeringCode of installer account
        /// </summary>
        public UInt32 SptAccountCode { get; set; }

        /// <summary>
        /// Id of the opener node RCT
        /// </summary>
        public UInt32 RctIdentifier { get; set; }
        #endregion

        #region "Actions and ids"
        /// <summary>
        /// The message Id value
        /// </summary>
        public MessageTypes MessageId { get; set; }

        /// <summary>
        /// Data header (8 bytes): application data length or offset,
        /// followed by the new application message flag.
        /// </summary>
        public Byte[] dataHeader;
        #endregion

        #region "Cryptography data and methods"
        /// <summary>
        /// Overwritten by ToPlainByteArray with the digest of the built frame.
        /// </summary>
        public Byte[] sha1;  // Computed when a message is sent
        public Byte[] data;  // Content depends on the message: events, commands, ...
        /// <summary>
        /// Copy of the received bytes; the acknowledgement constructor requires it, so only
        /// received frames can be acknowledged.
        /// </summary>
        private byte[] rawData; // Original message received
        /// <summary>
        /// Total application data length; the acknowledgement constructor uses it to choose the
        /// length it reports.
        /// </summary>
        public UInt32 appDataLen;   // Copied when a AppDataMessage continuation Message
        private byte[] decryptedData;   // Decrypted message array
        public byte[] DecryptedMessage
        {
            get { return decryptedData; }
        }
        /// <summary>
        /// Set only when activation was attempted; stays null when the DLL was already active.
        /// </summary>
        public string LastStatusSMessage { get; private set; }
        private FlexCConnection connectionBase;
        public string PlainData
        {
            get
            {
                // Decodes the data block as ASCII, padding bytes included; returns null when no
                // data is set.
                if (data != null)
                    return System.Text.Encoding.ASCII.GetString(data);
                return null;
            }
            set
            {
                // Stored through Tools.Get16MultipleArray rather than as the raw bytes.
                byte[] byteData = System.Text.Encoding.ASCII.GetBytes(value);
                data = Tools.Get16MultipleArray(byteData);
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Create a new empty FlexCMessage bound to a connection
        /// </summary>
        /// <param name="conn"></param>
        public FlexCMessage(FlexCConnection conn)
        {
            // Stored before the activation check so every constructor path has a key source.
            connectionBase = conn;
            // It needs the connection forAppMessageData
            if (EncryptionWrapper.CheckFlexcEncryptionDllActivated() == SpcRet.RET_OK)
                return;
            // Uses the credentials held by EncryptionWrapper; failure is only recorded in
            // LastStatusSMessage and does not stop construction.
            SpcRet initResult = EncryptionWrapper.ActivateFlexcEncryptionDll(EncryptionWrapper.Username, EncryptionWrapper.Password);
            LastStatusSMessage = (initResult == SpcRet.RET_OK) ? "OK - Initialized" : "ERROR - Not initialized(" + initResult + ")";
        }

        /// <summary>
        /// New FlexCMessage as received. Values are encrypted.
        /// </summary>
        /// <param name="receivedBytes"></param>
        public FlexCMessage(FlexCConnection conn, byte[] receivedBytes) : this(conn)
        {
            // Kept so that acknowledgements can be built from this frame later.
            rawData = new Byte[receivedBytes.Length];
            Buffer.BlockCopy(receivedBytes, 0, rawData, 0, receivedBytes.Length);

            // Protocol id, version, length and connection id come from the received bytes;
            // everything after comes from the decrypted array.
            ProtocolID = Parser.GetProtocolId(receivedBytes);
            FrameVersionMajor = Parser.GetFrameVersionMajor(receivedBytes);
            FrameVersionMinor = Parser.GetFrameVersionMinor(receivedBytes);
            DataLength = Parser.GetDataLength(receivedBytes);
            ConnectionID = Parser.GetConnectionId(receivedBytes);
            // Decrypts with the connection's current key, so the key must be set before frames
            // arrive.
            decryptedData = Parser.GetDecryptedArray(receivedBytes, connectionBase.EncryptionKey);
            SptSequence = Parser.GetSptSequence(decryptedData);
            RctSequence = Parser.GetRctSequence(decryptedData);
            SptAccountCode = Parser.GetSptAccountCode(decryptedData);
            RctIdentifier = Parser.GetRctIdentifier(decryptedData);
            MessageId = Parser.GetMessageId(decryptedData);
            dataHeader = Parser.GetDataHeader(decryptedData);
            sha1 = Parser.GetSha1(decryptedData);
            // DataLength bounds how much of the decrypted array becomes the data block.
            data = Parser.GetData(decryptedData, DataLength);
            appDataLen = Parser.GetApplicationDataLength(decryptedData);
        }

        /// <summary>
        /// Generates a new Acknowledge message as answer to a message received.
        /// Try to keep consistency with Seq. numbers, ids and message types.
        /// </summary>
        /// <param name="source">The message to be ACKed</param>
        public FlexCMessage(FlexCMessage source) : this(source.connectionBase)
        {
            // Throws if the source has no rawData, as a locally built command does not.
            rawData = new Byte[source.rawData.Length];
            Buffer.BlockCopy(source.rawData, 0, rawData, 0, source.rawData.Length);

            ProtocolID = source.ProtocolID;
            FrameVersionMajor = source.FrameVersionMajor;
            FrameVersionMinor = source.FrameVersionMinor;
            ConnectionID = source.ConnectionID;
            SptSequence = source.SptSequence;
            RctSequence = source.RctSequence;
            SptAccountCode = source.SptAccountCode;
            RctIdentifier = source.RctIdentifier;
            // Assumes the source header is at most 8 bytes.
            dataHeader = new byte[8];
            Buffer.BlockCopy(source.dataHeader, 0, dataHeader, 0, source.dataHeader.Length);
            // A zeroed digest that ToPlainByteArray replaces when the acknowledgement is
            // serialized.
            sha1 = new byte[20];

            // Acknowledgements carry no data block.
            DataLength = 0;
            // Other source ids, such as an ACK or NACK, leave MessageId at its default.
            switch (source.MessageId)
            {
                case MessageTypes.CONNECT_CMD:
                    MessageId = MessageTypes.CONNECT_ACK;
                    break;

                case MessageTypes.RECONNECT_CMD:
                    MessageId = MessageTypes.RECONNECT_ACK;
                    break;

                case MessageTypes.POLL_CMD:
                    MessageId = MessageTypes.POLL_ACK;
                    break;

                case MessageTypes.ENCRYPTION_KEY_UPDATE_CMD:
                    MessageId = MessageTypes.ENCRYPTION_KEY_UPDATE_ACK;
                    break;

                case MessageTypes.EVENT_CMD:
                    MessageId = MessageTypes.EVENT_ACK;
                    break;

                case MessageTypes.DATA_CMD:
                    this.MessageId = MessageTypes.DATA_ACK;
                    this.appDataLen = source.appDataLen;
                    // These properties read this copy's header, which still matches the source's.
                    // A new-message chunk reports its own size; a continuation reports its offset
                    // plus its size.
                    int length = isNewApplicationMessage ? source.DataLength : ApplicationOffset + source.DataLength;
                    // When the bytes so far equal the padded total, the real total goes back
                    // instead. With appDataLen 100: first chunk 64 gives 64; next chunk at 64 with
                    // 48 gives 112, which equals the rounded 112, so 100 is reported.
                    if (((appDataLen + 16 - 1) / 16) * 16 == length)
                        Tools.SetUInt32(ref dataHeader, appDataLen, 0);
                    else
                        Tools.SetUInt32(ref dataHeader, (UInt32)length, 0);

                    // Clears bytes 4-7, which removes the new-message flag from the
                    // acknowledgement.
                    Tools.SetUInt32(ref dataHeader, 0, 4);
                    break;
            }
        }

        public bool isNewApplicationMessage
        {
            // Byte 4 equal to 0x01 marks the first chunk of an application message.
            get { return dataHeader[4] == 0x01; }
        }

        public int ApplicationOffset
        {
            // Bytes 0-3 hold the total length on a first chunk and the chunk offset on
            // continuations.
            get { return (int)Tools.GetUInt32(dataHeader, 0); }
        }
        #endregion

        #region ToString methods
        /// <summary>
        /// Returns a byte array ready to be sent following the format, including:
        /// - Sha1 code generated
        /// - Client Digest
        /// </summary>
        /// <returns></returns>
        public byte[] ToPlainByteArray()
        {
            // Create a buffer about its real datalength
            byte[] msgAsBytes = new byte[64 + DataLength];
            // Copy the message into a byte array
            msgAsBytes[0] = 0x46;
            // Packs the major version into the high nibble and the minor into the low, so 0.1
            // becomes 0x01.
            msgAsBytes[1] = (Byte)((FrameVersionMajor << 4) | FrameVersionMinor);
            // The length is stored in 16-byte blocks, so a DataLength of 112 is written as 7; any
            // remainder is dropped.
            Tools.SetUInt16(ref msgAsBytes, (UInt16)(DataLength / 16), 2);
            Tools.SetUInt32(ref msgAsBytes, ConnectionID, 4);
            Tools.SetUInt32(ref msgAsBytes, SptSequence, 16);
            Tools.SetUInt32(ref msgAsBytes, RctSequence, 20);
            Tools.SetUInt32(ref msgAsBytes, SptAccountCode, 24);
            Tools.SetUInt32(ref msgAsBytes, RctIdentifier, 28);
            // Bytes 35, 32-33 and 12-15 are never written and stay zero.
            msgAsBytes[34] = (byte)MessageId;
            // Datablock
            Buffer.BlockCopy(this.dataHeader, 0, msgAsBytes, 36, 8);
            // Data begins right after the 64-byte header.
            if (DataLength > 0)
                Buffer.BlockCopy(data, 0, msgAsBytes, 64, DataLength);

            // Once built, the SHA1
            sha1 = new SHA1CryptoServiceProvider().ComputeHash(msgAsBytes);
            // The digest is computed while bytes 44-63 are still zero, then written into them.
            Buffer.BlockCopy(sha1, 0, msgAsBytes, 44, 20);

            return msgAsBytes;
        }

        /// <summary>
        /// Returns a byte array ready to be sent following the format, including:
        /// - Sha1 code generated
        /// - Client Digest
        /// </summary>
        /// <returns></returns>
        public byte[] ToEncryptedByteArray()
        {
            byte[] arrayByte = ToPlainByteArray();

            Byte[] result = new byte[arrayByte.Length];
            // Master unencrypted
            Buffer.BlockCopy(arrayByte, 0, result, 0, 16);

            int outLen;
            // Encrypts from byte 16 to the end with the connection key and
            // EncryptionWrapper.DefaultEncIV; returns null if the wrapper reports failure.
            if (EncryptionWrapper.EncryptMessage(connectionBase.EncryptionKey,
                EncryptionWrapper.DefaultEncIV, arrayByte, 
                16, arrayByte.Length - 16, 
                result, 16, out outLen) != SpcRet.RET_OK)
                return null;
            return result;
        }

        /// <summary>
        /// Returns a string hat summarizes the FlexC Message
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        public string ToTrace(string header)
        {
            string result = header + "\n   ==================" + Environment.NewLine;
            // Shows the header DataLength next to the actual data array length, which is blank
            // when data is null.
            result += "- DataLength: " + DataLength.ToString() + " (" + data?.Length.ToString() + ")" + Environment.NewLine;
            result += "- Connect_ID: " + ConnectionID.ToString() + Environment.NewLine;
            result += "- SPT Sequen: " + SptSequence.ToString() + Environment.NewLine;
            result += "- RCT Sequen: " + RctSequence.ToString() + Environment.NewLine;
            result += "- Message Id: " + MessageId.ToString() + Environment.NewLine;
            return result;
        }
        #endregion
    }
}
