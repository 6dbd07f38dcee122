using System.Xml.Linq;

namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>
    /// A failure of the panel (e.g. a refused first configuration) queued for the other system
    /// like a panel event. Its text form is &lt;ERROR ERROR_CODE=".." MESSAGE_ID=".." CUSTOM_TAG=".."/&gt;.
    /// </summary>
    public class SPCErrorNotification : ISPCNotification
    {
        public int ErrorCode { get; set; }
        public string MessageId { get; set; }
        public string CustomTag { get; set; }

        private string _fullContent;
        public string FullContent
        {
            get
            {
                return _fullContent ?? new XElement("ERROR", new XAttribute("ERROR_CODE", ErrorCode),
                    new XAttribute("MESSAGE_ID", MessageId ?? ""), new XAttribute("CUSTOM_TAG", CustomTag ?? "")).ToString();
            }
            set { _fullContent = value; }
        }

        public ISPCNotification Parse(string XMLNotification)
        {
            XElement el = XElement.Parse(XMLNotification);
            return new SPCErrorNotification()
            {
                FullContent = XMLNotification,
                ErrorCode = int.Parse((string)el.Attribute("ERROR_CODE") ?? "0"),
                MessageId = (string)el.Attribute("MESSAGE_ID"),
                CustomTag = (string)el.Attribute("CUSTOM_TAG")
            };
        }
    }
}
