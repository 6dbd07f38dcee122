/*
 * Defines the plug-in the VMS loads. Init builds the item tree, with the panel kind at the top and
 * five child kinds below it. It also creates the background plug-in, an action manager that shares
 * that same background plug-in, and, in the Smart Client only, a side panel. The host reads all of
 * these through the list and manager properties, and Close empties them. Areas and outputs have no
 * item manager, and only areas, zones and outputs carry the read and operate rights.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using VideoOS.Platform.Background;
using VideoOS.Platform.Client;
using VideoOS.Platform.RuleAction;
using TORDABEX.SPC.Common.Definitions;
using SPCMonitor.Admin;
using SPCMonitor.Background;
using SPCMonitor.Client;

namespace SPCMonitor
{
    /// <summary>
    /// The plug-in's start, the class the VMS loads: the panel item kind with its area, zone, output,
    /// keypad and expander children, the background plug-in, the rule actions and the side panel.
    /// </summary>
    public class SPCMonitorDefinition : PluginDefinition
    {
        internal static readonly Guid SPCMonitorSidePanel = SPCCommonDefinitions.UI_SidePanel;

        /// <summary>
        /// Not readonly, because Init replaces it with the finished tree.
        /// </summary>
        private List<ItemNode> itemNodes = new List<ItemNode>();
        private readonly List<BackgroundPlugin> backgroundPlugins = new List<BackgroundPlugin>();
        private readonly List<SidePanelPlugin> sidePanelPlugins = new List<SidePanelPlugin>();
        private SPCActionManager actionManager;

        public override Guid Id { get { return SPCCommonDefinitions.PluginId; } }

        public override string Name { get { return "SPCMonitor"; } }

        /// <summary>
        /// Converts the panel icon into a new bitmap on every get.
        /// </summary>
        public override Image Icon { get { return Properties.Resources.SPCPanel1.ToBitmap(); } }

        public override void Init()
        {
            var backgroundPlugin = new SPCMonitorBackgroundPlugin();
            backgroundPlugins.Add(backgroundPlugin);
            // The action manager receives the same background plug-in instance that is listed in
            // BackgroundPlugins.
            actionManager = new SPCActionManager(backgroundPlugin);
            // Only the Smart Client gets the side panel; in every other environment the list stays
            // empty.
            if (EnvironmentManager.Instance.EnvironmentType == EnvironmentType.SmartClient)
                AddSidePanel();

            // The map icon sets let a child show the icon its MapIconKey names.
            var children = new List<ItemNode>
            {
                Node(SPCCommonDefinitions.SPCAreaKind, "Area", "Areas", Properties.Resources.Icon_Program_Unknown, null, SPCIconManager.GetAreaDictionary(), true),
                Node(SPCCommonDefinitions.SPCZoneKind, "Zone", "Zones", Properties.Resources.Volumetrico_unknown, new ZoneItemManager(), SPCIconManager.GetZoneDictionary(), true),
                Node(SPCCommonDefinitions.SPCOutputKind, "Output", "Outputs", Properties.Resources.Icon_Output_Unknown, null, SPCIconManager.GetOutputDictionary(), true),
                Node(SPCCommonDefinitions.SPCKeypadKind, "Keypad", "Keypads", Properties.Resources.Keypad1, new KeypadItemManager(), SPCIconManager.GetKeyboardDictionary(), false),
                Node(SPCCommonDefinitions.SPCExpanderKind, "Expander", "Expanders", Properties.Resources.Expander1, new ExpanderItemManager(), SPCIconManager.GetExpanderDictionary(), false)
            };
            // The panel kind takes Guid.Empty as its parent kind, unlike the children, which name
            // the panel kind. ItemsAllowed.Many lets several panels exist, each with the five
            // child kinds, its own map icons and its rights.
            var panelNode = new ItemNode(SPCCommonDefinitions.SPCPanelKind, Guid.Empty, "SPC Panel", Properties.Resources.SPCPanel1.ToBitmap(),
                "SPC Panels", Properties.Resources.SPCPanel1.ToBitmap(), Category.Text, true, ItemsAllowed.Many, new SPCMonitorItemManager(), children)
            {
                MapIconDictionary = SPCIconManager.GetPanelDictionary(),
                SecurityActions = Rights()
            };
            itemNodes = new List<ItemNode> { panelNode };
        }

        public override void Close()
        {
            // Close empties the lists in place rather than replacing them, so any reference to
            // them obtained from the properties sees them empty.
            itemNodes.Clear();
            backgroundPlugins.Clear();
            sidePanelPlugins.Clear();
            actionManager = null;
        }

        public override List<ItemNode> ItemNodes { get { return itemNodes; } }

        public override List<BackgroundPlugin> BackgroundPlugins { get { return backgroundPlugins; } }

        public override List<SidePanelPlugin> SidePanelPlugins { get { return sidePanelPlugins; } }

        public override ActionManager ActionManager { get { return actionManager; } }

        /// <summary>
        /// The side panel is a WPF control, so it is made only in the operator's client (kept in its
        /// own method so that other hosts never load its type).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddSidePanel()
        {
            sidePanelPlugins.Add(new SPCMonitorSidePanelPlugin());
        }

        /// <summary>
        /// BGHelper.ValidatePermission checks these two rights on map commands.
        /// </summary>
        private static List<SecurityAction> Rights()
        {
            // GENERIC_READ is labelled Read and GENERIC_WRITE is labelled Operate. Each call
            // builds a new list, so each node gets its own.
            return new List<SecurityAction> { new SecurityAction("GENERIC_READ", "Read"), new SecurityAction("GENERIC_WRITE", "Operate") };
        }

        private static ItemNode Node(Guid kind, string name, string names, Icon icon, ItemManager manager, Dictionary<Guid, Icon> mapIcons, bool commands)
        {
            // Every child names the panel kind as its parent kind, and the final null gives it no
            // child kinds of its own. The commands flag decides whether the kind carries the read
            // and operate rights.
            return new ItemNode(kind, SPCCommonDefinitions.SPCPanelKind, name, icon.ToBitmap(), names, icon.ToBitmap(), Category.Text, true, ItemsAllowed.Many, manager, null)
            {
                MapIconDictionary = mapIcons,
                SecurityActions = commands ? Rights() : null
            };
        }
    }
}
