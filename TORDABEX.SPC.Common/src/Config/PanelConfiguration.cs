/*
 * Holds one panel's areas, zones and outputs, each a ConcurrentDictionary from an Int32 id to its
 * ISPCItemData, so several threads can add and look up items. The first constructor starts with
 * four empty dictionaries. The second adopts the caller's dictionaries, so later changes made
 * through either reference are seen by both. ToString lists areas, zones and outputs through each
 * item's PrintProperties.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using TORDABEX.SPC.Common.Entities;

namespace TORDABEX.SPC.Common.Config
{
    public class PanelConfiguration
    {
        public string PanelId { get; set; }
        public ConcurrentDictionary<Int32, ISPCItemData> Areas;
        public ConcurrentDictionary<Int32, ISPCItemData> Zones;
        public ConcurrentDictionary<Int32, ISPCItemData> Outputs;
        public ConcurrentDictionary<Int32, ISPCItemData> AreasForced;
        /// <summary>
        /// Starts false in both constructors; only a caller setting it changes it.
        /// </summary>
        public Boolean OnlyUpdateStatus {get; set;}

        public PanelConfiguration(String panelId)
        {
            this.PanelId = panelId;
            this.OnlyUpdateStatus = false;
            this.Areas = new ConcurrentDictionary<Int32, ISPCItemData>();
            this.Zones = new ConcurrentDictionary<Int32, ISPCItemData>();
            this.Outputs = new ConcurrentDictionary<Int32, ISPCItemData>();
            this.AreasForced = new ConcurrentDictionary<int, ISPCItemData>();
        }

        public PanelConfiguration(String panelId, ConcurrentDictionary<Int32, ISPCItemData> areas, ConcurrentDictionary<Int32, ISPCItemData> zones, ConcurrentDictionary<Int32, ISPCItemData> outputs)
        {
            this.PanelId = panelId;
            this.OnlyUpdateStatus = false;
            this.Areas = areas;
            this.Zones = zones;
            this.Outputs = outputs;
            // AreasForced gets the same instance as Areas, so an entry added to one shows up in
            // the other.
            this.AreasForced = areas;
        }

        /// <summary>
        /// Enumerating a ConcurrentDictionary does not throw if it changes meanwhile, but the text
        /// may mix entries from before and after the change; AreasForced and OnlyUpdateStatus are
        /// not printed.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder str = new System.Text.StringBuilder();
            str.AppendLine("  - AREAS");
            foreach (KeyValuePair<Int32, ISPCItemData> item in this.Areas)
            {
                str.AppendLine(item.Key + " --> " + item.Value.PrintProperties());
            }
            str.AppendLine("  - ZONES");
            foreach (KeyValuePair<Int32, ISPCItemData> item in this.Zones)
            {
                str.AppendLine(item.Key + " --> " + item.Value.PrintProperties());
            }
            str.AppendLine("  - OUTPUTS");
            foreach (KeyValuePair<Int32, ISPCItemData> item in this.Outputs)
            {
                str.AppendLine(item.Key + " --> " + item.Value.PrintProperties());
            }
            return str.ToString();
        }
    }
}
