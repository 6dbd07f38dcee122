/*
 * Output states Clear 0 and Set 1, matching OutputCommands numerically.
 */
using System.Xml.XPath;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Config;

namespace TORDABEX.SPC.Common.Entities
{
    public enum OutputState
    {
        Clear=0,
        Set=1
    }
}
