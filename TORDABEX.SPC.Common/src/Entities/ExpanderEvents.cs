/*
 * Expander connection events on a uint base: 5306 for disconnected and 5307 for connected.
 */
using System.Xml.XPath;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Config;

namespace TORDABEX.SPC.Common.Entities
{
    public enum ExpanderEvents:uint
    {
        Expander_Disconnected = 5306,
        Expander_Connected=5307
    }
}
