/*
 * Defines fifteen keypad alert kinds, numbered implicitly from 0 to 14 in declaration order.
 */
namespace TORDABEX.SPC.Common.Entities
{
    public enum SPCXBusKeypadAlerts : int
    {
        /// <summary>
        /// Inserting or reordering members shifts every later numeric value.
        /// </summary>
        XB_Communications,
        XB_Tamper,
        XB_Fuse,
        XB_Mains,
        XB_Battery,
        XB_WirelessJamming,
        XB_AntennaTamper,
        XB_Panic,
        XB_Fire,
        XB_Medical,
        XB_PowerSupply,
        XB_PSULink,
        XB_OutputTamper,
        XB_LowVoltage,
        XB_CodeTamper
    }
}
