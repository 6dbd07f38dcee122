/*
 * Item contract: a fixed Kind, a settable Id and Name, and Properties filled from an XElement by
 * SetProperties and printed by PrintProperties.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using TORDABEX.SPC.Common.Definitions;

namespace TORDABEX.SPC.Common.Entities
{
    public interface ISPCItemData
    {
        SPCItemTypes Kind { get; }
        Int32  Id { get; set; }
        String Name { get; set; }
        Dictionary<String, String> Properties { get; }
        void SetProperties(XElement xDoc);
        String PrintProperties();
    }

}
