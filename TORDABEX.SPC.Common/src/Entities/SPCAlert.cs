using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>
    /// One ALERT element of the alert status reply. Every attribute is kept in Properties; the
    /// alert is known by its group type, group id and alert id together.
    /// </summary>
    public class SPCAlert
    {
        public int AlertId { get; set; }
        public string UniqueID { get; set; }
        public bool Isolated { get; set; }
        public bool Inhibited { get; set; }
        public AlertGroupType GroupType { get; set; }
        public string PanelId { get; set; }
        public SPCAlertMessage AlertMessage { get; set; }
        public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();

        public void SetProperties(XElement el)
        {
            foreach (XAttribute att in el.Attributes())
                Properties[att.Name.LocalName] = att.Value;

            int value;
            AlertId = Properties.TryGetValue("ALERT_ID", out string id) && int.TryParse(id, out value) ? value : 0;
            GroupType = Properties.TryGetValue("ALERT_GROUP_TYPE", out string type) && int.TryParse(type, out value) && Enum.IsDefined(typeof(AlertGroupType), value)
                ? (AlertGroupType)value : AlertGroupType.Unknown;
            Properties.TryGetValue("ALERT_GROUP_ID", out string groupId);
            Isolated = Properties.TryGetValue("ISOLATED", out string isolated) && isolated == "1";
            Inhibited = Properties.TryGetValue("INHIBITED", out string inhibited) && inhibited == "1";
            UniqueID = string.Format("{0}_{1}_{2}", (int)GroupType, groupId, AlertId);
        }
    }

    /// <summary>The text of one ALERT element, as the panel sent it.</summary>
    public class SPCAlertMessage
    {
        public string FullContent { get; set; }

        public static SPCAlertMessage Parse(string xmlAlert)
        {
            return new SPCAlertMessage() { FullContent = XElement.Parse(xmlAlert).ToString() };
        }
    }

    /// <summary>A panel's alerts, keyed by SPCAlert.UniqueID.</summary>
    public class PanelAlerts
    {
        public string PanelId { get; set; }
        public Dictionary<string, SPCAlert> Alerts { get; set; }
    }
}
