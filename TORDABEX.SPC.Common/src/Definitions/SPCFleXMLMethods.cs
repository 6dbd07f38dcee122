/*
 * FleXML reply method names 0–11; every member starts with REPLY_, and the numbers follow
 * declaration order rather than any grouping by item kind.
 */
namespace TORDABEX.SPC.Common.Definitions
{
    public enum SPCFleXMLMethods
    {
        REPLY_GET_AREA_STATUS=0,
        REPLY_GET_ZONE_STATUS=1,
        REPLY_GET_MG_STATUS=2,
        REPLY_MG_CONTROL=3,
        REPLY_GET_ALERT_STATUS=4,
        REPLY_AREA_CHANGE_MODE=5,
        REPLY_SET_CLOCK=6,
        REPLY_GET_AREA_CHANGE_MODE_STATUS =7,
        REPLY_ALERT_CONTROL = 8,
        REPLY_ZONE_CONTROL=9,
        REPLY_SILENCE_ALL_BELLS=10,
        REPLY_CLEAR_ALL_ALERTS = 11
    }
}
