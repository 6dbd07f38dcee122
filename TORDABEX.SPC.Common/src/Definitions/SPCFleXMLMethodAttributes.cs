/*
 * FleXML method attribute names, numbered 0–8 without gaps.
 */
namespace TORDABEX.SPC.Common.Definitions
{
    public enum SPCFleXMLMethodAttributes
    {
        AREA_ID=0,
        MODE=1,
        ZONE_ID = 2,
        MG_ID=3,
        ALERT_ID=4,
        ALERT_GROUP_TYPE=5,
        ALERT_GROUP_ID=6,
        ACTION = 7,
        TIME=8
    }
}
