/*
 * Connection and display settings for one panel. The constructor sets the name, listening port,
 * management user and default detector type. Default builds a new instance with those same values
 * and also copies the DevMode format strings from CommonSettings.Default at the moment it is read.
 * PanelId is not stored but computed from ListeningPort, so changing the port changes the id.
 */
using System.Collections.Concurrent;
using System;
using TORDABEX.SPC.Common.Definitions;

namespace TORDABEX.SPC.Common.Config.Settings
{
    public class SPCSettings
    {
        /// <summary>
        /// Derived on each read: for example, port 56530 gives "56530". Two settings objects with
        /// the same port report the same PanelId.
        /// </summary>
        public string PanelId { get { return this.ListeningPort.ToString(); } }
        public string Name { get; set; }
        public UInt16 ListeningPort { get; set; }
        public string ListeningIPAddress { get; set; }
        public string EncryptionKey { get; set; }
        public string ManagementUser { get; set; }
        public string ManagementPassword { get; set; }
        public string DevMode_FormatFor_SourceMessageDescription { get; set; }
        public string DevMode_FormatForCustomTag_ForPanel { get; set; }
        public string DevMode_FormatForCustomTag_ForArea { get; set; }
        public string DevMode_FormatForCustomTag_ForZone { get; set; }
        public string DevMode_FormatForCustomTag_ForOutput { get; set; }
        public DetectorTypes DefaultDetectorType { get; set; }

        /// <summary>
        /// The constructor leaves ListeningIPAddress, EncryptionKey, ManagementPassword and the
        /// DevMode format strings null: no built-in key or password, each panel's are configured.
        /// Default fills the format strings from CommonSettings.
        /// </summary>
        public SPCSettings()
        {
            this.Name = "SPC Panel";
            this.ListeningPort = 56530;
            this.ManagementUser = "TORDABEX";
            this.DefaultDetectorType = DetectorTypes.Volumetric;
        }

        /// <summary>
        /// Each read returns a fresh object, so changes to one result do not affect the next. The
        /// object initializer runs after the constructor and repeats its values before adding the
        /// format strings.
        /// </summary>
        public static SPCSettings Default
        {
            get
            {
                return new SPCSettings()
                {
                    Name = "SPC Panel",
                    ListeningPort = 56530,
                    ManagementUser = "TORDABEX",
                    DefaultDetectorType = DetectorTypes.Volumetric,
                    DevMode_FormatFor_SourceMessageDescription = CommonSettings.Default.CustomTag_MessageDescription,
                    DevMode_FormatForCustomTag_ForPanel = CommonSettings.Default.DevMode_FormatForCustomTag_ForPanel,
                    DevMode_FormatForCustomTag_ForArea = CommonSettings.Default.DevMode_FormatForCustomTag_ForArea,
                    DevMode_FormatForCustomTag_ForZone = CommonSettings.Default.DevMode_FormatForCustomTag_ForZone,
                    DevMode_FormatForCustomTag_ForOutput = CommonSettings.Default.DevMode_FormatForCustomTag_ForOutput
                };
            }
        }
    }
}
