/*
 * Provides one static, shared instance of format strings, each with a single {0} slot. Default is
 * never replaced, but its properties can be set, so a change made through it is seen by every
 * later reader of Default.
 */
namespace TORDABEX.SPC.Common.Config.Settings
{
    /// <summary>
    /// Default text formats that SPCSettings.Default copies into each panel's settings.
    /// </summary>
    public class CommonSettings
    {
        public static CommonSettings Default { get; } = new CommonSettings();

        public string CustomTag_MessageDescription { get; set; } = "{0}";
        public string DevMode_FormatForCustomTag_ForPanel { get; set; } = "Panel {0}";
        public string DevMode_FormatForCustomTag_ForArea { get; set; } = "Area {0}";
        public string DevMode_FormatForCustomTag_ForZone { get; set; } = "Zone {0}";
        public string DevMode_FormatForCustomTag_ForOutput { get; set; } = "Output {0}";
    }
}
