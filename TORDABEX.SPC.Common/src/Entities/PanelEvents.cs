/*
 * Panel events numbered 10000–10002 on a uint base, above every SPCEvents and AreaEvent value.
 */
using System.Collections.Concurrent;
using System.Xml.XPath;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Config;

namespace TORDABEX.SPC.Common.Entities
{
    public enum PanelEvents:uint
    {
        Panel_Disconnected = 10000,
        Panel_Connected = 10001,
        Panel_ArmForced = 10002
    }
}
