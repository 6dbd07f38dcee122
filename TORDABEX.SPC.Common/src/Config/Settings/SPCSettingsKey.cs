/*
 * Keys 0–21, numbered without gaps, naming the per-panel and per-item configuration values; since
 * each number is explicit, a key appended at the end leaves the existing numbers unchanged.
 */
namespace TORDABEX.SPC.Common.Config.Settings
{
    public enum SPCSettingsKey
    {
        PanelId = 0,
        Enabled = 1,
        LocalIP = 2,
        LocalPort = 3,
        EncryptionKey = 4,
        ManagementUser = 5,
        ManagementPassword = 6,
        Area_Zone_Output_Id = 7,
        DetectorType = 8,
        NumberOfKeypads = 9,
        NumberOfExpanders = 10,
        EventsOnInhibitedAlerts = 11,
        EventsOnIsolatedAlerts = 12,
        XBusAddress = 13,
        XBusItemInternalOrdinalId = 14,
        XBusItemZonesAssigned = 15,
        XBusItemOutputsAssigned = 16,
        XBusItemOutputDisconnected = 17,
        ExpanderDisconnected = 18,
        OperationalState = 19,
        BuildInItem = 20,
        ExpanderZonesExtensionAssigned = 21
    }
}
