/*
 * Builds a FleXML command as an XDocument whose FLEXML_CMD root carries the version and
 * credentials and wraps one empty child element named after the command. AddCommandAttribute puts
 * parameters on that child. BytesToBeSent joins a FLEXML header, a NUL, the command text and
 * another NUL, encodes them as UTF-8 and passes the bytes to Tools.Get16MultipleArray. The header
 * is rebuilt on every read, so attributes added earlier are counted in its lengths and CRC.
 */
using TORDABEX.SPC.Common;
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;

namespace TORDABEX.SPC.FleXML
{
    public class FleXMLMessage
    {
        private XDocument XMLCommand;

        public string XMLString
        {
            get
            {
                return XMLCommand?.ToString();
            }
        }

        public string SpcCommand { get; set; }
        public string User { get; set; }
        public string Password { get; set; }

        // Ajout du header FleXML au message
        public byte[] BytesToBeSent
        {
            get
            {
                // Each read builds a new header from the document as it is now.
                return Tools.Get16MultipleArray(System.Text.Encoding.UTF8.GetBytes(CreateXMLHeader() + "\0" + XMLString + "\0"));
            }
        }

        // Creation du header du message XML

        private string CreateXMLHeader()
        {

            // The CRC and both lengths cover only the command document's UTF-8 bytes, as sent,
            // not the header or separators.
            uint currentCrc = DamienG.Security.Cryptography.Crc32.Compute(System.Text.Encoding.UTF8.GetBytes(XMLString));

            // Compression is off, so the compressed length equals the plain length; a 120-byte
            // command gives 120 for both XML_LEN and XML_CLEN.
            XDocument header = new XDocument(new XElement(Constants.XML_H_TAG,
                                                            new XAttribute(Constants.XML_H_COMPRESS, "0"),
                                                            new XAttribute(Constants.XML_H_COMPRESSED_LENGTH, System.Text.Encoding.UTF8.GetByteCount(XMLString)),
                                                            new XAttribute(Constants.XML_H_LENGTH, System.Text.Encoding.UTF8.GetByteCount(XMLString)),
                                                            new XAttribute(Constants.XML_H_BIN_LENGTH, "0"),
                                                            new XAttribute(Constants.XML_H_CRC, currentCrc),
                                                            new XAttribute(Constants.XML_H_BIN_CRC, "0")));

            return header.ToString();

        }

        public FleXMLMessage(string spcCommand, string user, string password)
        {
            SpcCommand = spcCommand;
            User = user;
            Password = password;

            // The command name becomes the element name, so it must be a valid XML name, or the
            // XElement constructor throws.
            XMLCommand = new XDocument(new XElement(Constants.XML_COMMAND,
                                                        new XAttribute(Constants.XML_VER, Constants.XML_VER_VALUE),
                                                        new XAttribute(Constants.XML_USER, user),
                                                        new XAttribute(Constants.XML_PASSWORD, password),

                                                        new XElement(spcCommand))
                                                        );

        }

        /// <summary>
        /// The document is used as given; SpcCommand, User and Password stay null.
        /// </summary>
        public FleXMLMessage(XDocument xDoc)
        {
            XMLCommand = xDoc;
        }

        public void AddCommandAttribute(string attribute, DateTime value)
        {
            // The value is written as the two-digit 24-hour hour, minute, second, day and month,
            // then the four-digit year, with no separators.
            AddCommandAttribute(attribute, value.ToString("HHmmssddMMyyyy"));
        }

        public void AddCommandAttribute(string attribute, int value)
        {
            AddCommandAttribute(attribute, value.ToString());
        }

        public void AddCommandAttribute(string attribute, string value)
        {
            // The root is found by name, so a wrapped document with a different root yields null
            // here and the next call throws.
            var root = XMLCommand.Element("FLEXML_CMD");

            // First() takes the first descendant, which is the command element for messages built
            // by the three-argument constructor. An empty root makes it throw.
            var spcElement = root.Descendants().First();

            // Adding an attribute whose name is already on the element throws.
            spcElement.Add(new XAttribute(attribute, value));
        }
    }
}
