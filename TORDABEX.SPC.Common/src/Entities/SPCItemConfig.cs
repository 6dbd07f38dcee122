using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;

namespace TORDABEX.SPC.Common.Entities
{
    /// <summary>
    /// One area, zone or output element of a panel reply. Every attribute becomes a property; the
    /// kind's own id and name attributes (e.g. ZONE_ID, ZONE_NAME) give Id and Name, and the id is
    /// also kept under the Area_Zone_Output_Id key name.
    /// </summary>
    public abstract class SPCItemConfig : ISPCItemData
    {
        private readonly string _prefix;

        protected SPCItemConfig(SPCItemTypes kind, string prefix)
        {
            Kind = kind;
            _prefix = prefix;
            Properties = new Dictionary<String, String>();
        }

        public SPCItemTypes Kind { get; }
        public Int32 Id { get; set; }
        public String Name { get; set; }
        public Dictionary<String, String> Properties { get; }

        public void SetProperties(XElement xDoc)
        {
            foreach (XAttribute att in xDoc.Attributes())
            {
                string key = att.Name.LocalName;
                Properties[key] = att.Value;
                if (key == _prefix + "_ID")
                    Id = int.Parse(att.Value);
                else if (key == _prefix + "_NAME")
                    Name = att.Value;
            }
            Properties[SPCSettingsKey.Area_Zone_Output_Id.ToString()] = Id.ToString();
        }

        public String PrintProperties()
        {
            return string.Join(" ", Properties.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class SPCAreaConfig : SPCItemConfig
    {
        public SPCAreaConfig() : base(SPCItemTypes.Area, "AREA") { }
    }

    public class SPCZoneConfig : SPCItemConfig
    {
        public SPCZoneConfig() : base(SPCItemTypes.Zone, "ZONE") { }
    }

    public class SPCOutputConfig : SPCItemConfig
    {
        public SPCOutputConfig() : base(SPCItemTypes.Output, "MG") { }
    }
}
