/*
 * Holds the element and attribute names of the FleXML format: the command root with its version
 * and credential attributes, the FLEXML header attributes for lengths and CRCs, and the reply root
 * tag.
 */
namespace TORDABEX.SPC.FleXML
{
    class Constants
    {
        public const string XML_COMMAND = "FLEXML_CMD";
        public const string XML_VER = "VER";
        public const string XML_VER_VALUE = "1.0";
        public const string XML_USER = "PANEL_USERNAME";
        public const string XML_PASSWORD = "PANEL_PASSWORD";

        // Header const

        public const string XML_H_TAG="FLEXML";
        /// <summary>
        /// FleXMLMessage sends the compression and binary fields as zero, and it gives both length
        /// fields the same value.
        /// </summary>
        public const string XML_H_COMPRESS = "XML_COMPRESS";
        public const string XML_H_LENGTH = "XML_LEN";
        public const string XML_H_COMPRESSED_LENGTH = "XML_CLEN";
        public const string XML_H_CRC = "XML_CRC";
        public const string XML_H_BIN_LENGTH = "BIN_LEN";
        public const string XML_H_BIN_CRC = "BIN_CRC";

        // XML Reply Tag
        public const string XML_REPLY = "FLEXML_REPLY";

    }
}
