/*
 * Alert indexes for two sources, plus the group types that classify alerts. SPCSystemAlerts runs
 * 0–24 and SPCXBusExpanderAlerts runs 0–14, both without gaps. A bare number is therefore
 * ambiguous: 2 is System_AuxFuse in one list and XB_Fuse in the other, and only the enum type
 * tells them apart.
 */
namespace TORDABEX.SPC.Common.Entities
{
    /** Current list of Alerts **/
    public enum SPCSystemAlerts
    {
        System_MainsFault=0,
        System_BatteryFault=1,
        System_AuxFuse=2,
        System_ExtBellFuse=3,
        System_IntBellFuse=4,
        System_BellTamper=5,
        System_CabinetTamper=6,
        System_AuxTamper1=7,
        System_AuxTamper2=8,
        System_AntennaTamper=9,
        System_WirelessJam=10,
        System_Modem1Fault=11,
        System_Modem1Line=12,
        System_Modem2Fault=13,
        System_Modem2Line=14,
        System_XBusCableFault=15,
        System_FailedToCommunicate=16,
        System_Duress=17,
        System_DateTime=18,
        System_Panic=19,
        System_MDT=20,
        System_PowerSupplyFault=21,
        System_CodeTamper=22,
        System_EthernetLink=23,
        System_NetworkFault = 24
    }
    public enum SPCXBusExpanderAlerts
    {
        XB_Communications=0,
        XB_Tamper=1,
        XB_Fuse=2,
        XB_Mains=3,
        XB_Battery=4,
        XB_WirelessJamming=5,
        XB_AntennaTamper=6,
        XB_Panic=7,
        XB_Fire=8,
        XB_Medical=9,
        XB_PowerSupply=10,
        XB_PSULink=11,
        XB_OutputTamper=12,
        XB_LowVoltage=13,
        XB_CodeTamper=14
    }
    /// <summary>
    /// Group types run 0–6, then jump to Unknown at 1000, so new types can be added below it
    /// without moving Unknown.
    /// </summary>
    public enum AlertGroupType
    {
        System=0,
        Zone=1,
        XBusExpander=2,
        XBusKeypad=3,
        XBusDoorController=4,
        Door=5,
        WPA=6,
        Unknown=1000
    }
}
