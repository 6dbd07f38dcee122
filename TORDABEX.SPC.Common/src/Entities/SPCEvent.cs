using System;
using System.Xml.Linq;

namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>
    /// A panel event, parsed from the one XML element an EVENT message carries,
    /// e.g. &lt;EVENT EV_ID="1000" EV_DESC="..."/&gt;.
    /// </summary>
    public class SPCEvent : ISPCNotification
    {
        public uint EV_ID { get; set; }
        public string EV_DESC { get; set; }
        public string FullContent { get; set; }

        /// <summary>Reads the event text up to its first NUL (the message data is padded with zeros).</summary>
        public static SPCEvent Parse(string xmlEvent)
        {
            string text = xmlEvent.Split('\0')[0].Trim();
            XElement el = XElement.Parse(text);
            return new SPCEvent
            {
                EV_ID = uint.Parse((string)el.Attribute("EV_ID")),
                EV_DESC = (string)el.Attribute("EV_DESC"),
                FullContent = text
            };
        }

        ISPCNotification ISPCNotification.Parse(String XMLNotification)
        {
            return Parse(XMLNotification);
        }
    }
}
