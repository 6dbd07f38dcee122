using System;

namespace TORDABEX.SPC.Common.Definitions
{
    /// <summary>
    /// One byte on the wire. Each acknowledgement is its command plus 1, for example POLL_CMD 0x20
    /// and POLL_ACK 0x21.
    /// </summary>
    public enum MessageTypes : Byte
    {
        /* Connect command - Clear text */
        CONNECT_CMD = 0x00,
        /// <summary>
        /// Only the connect pair is sent in clear text. Every other type is sent as cypher text.
        /// </summary>
        CONNECT_ACK = 0x01,

        /* Re-connect command - Cypher text */
        RECONNECT_CMD = 0x02,
        RECONNECT_ACK = 0x03,

        /* Polling - Cypher text */
        POLL_CMD = 0x20,
        POLL_ACK = 0x21,

        /* Encryption Key Update - Cypher text */
        ENCRYPTION_KEY_UPDATE_CMD = 0x40,
        ENCRYPTION_KEY_UPDATE_ACK = 0x41,

        /* Event Notification - Cypher text */
        EVENT_CMD = 0x60,
        EVENT_ACK = 0x61,

        /* Data request - Cypher text */
        DATA_CMD = 0x80,
        DATA_ACK = 0x81,

        /* NACK response - Cypher text */
        NACK = 0xFF
    }
}
