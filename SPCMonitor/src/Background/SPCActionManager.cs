/*
 * Exposes the plugin's rule actions to the VideoOS platform and carries them out by sending
 * commands to alarm panels. GetActionDefinitions builds one definition per entry in the shared
 * actions list, taking its texts from resource keys made from the action name. ExecuteAction later
 * gets the chosen action id and its target items. It looks up the action's item kind and command,
 * reads each target's panel connection settings and passes them to the background plugin's
 * SendCommandToPanel. Each target is handled on its own, so a missing item or an exception for one
 * does not stop the others.
 */
using System;
using System.Collections.ObjectModel;
using VideoOS.Platform;
using VideoOS.Platform.Data;
using VideoOS.Platform.RuleAction;
using TORDABEX.SPC.Common.Actions;
using TORDABEX.Utils;
using TORDABEX.SPC.Common.Definitions;
using TORDABEX.SPC.Common.Config.Settings;

namespace SPCMonitor.Background
{
    //  ---------------------------------------
    //  for 'arm and disarm' definition you have to add ActionName_suffix keys to resource files
    //  - ActionName_SelectionText
    //  - ActionName_DescriptionText
    //  - ActionName_DefaultText

    /// <summary>
    /// SPC Action Manager to create custom rules.
    /// </summary>
    internal class SPCActionManager : ActionManager
    {
        /// <summary>
        /// Background plugin that does the panel communication; set once in the constructor and
        /// used for every command sent.
        /// </summary>
        private SPCMonitorBackgroundPlugin _backgroundPlugin;

        public SPCActionManager(SPCMonitorBackgroundPlugin bp)
        {
            _backgroundPlugin = bp;
        }
        #region ActionManager Members

        public override void ExecuteAction(Guid actionId,
          Collection<FQID> actionItems, BaseEvent sourceEvent)
        {
            foreach (FQID actionItem in actionItems)
            {
                try
                {
                    // Gives the item kind and panel command for this action id; it is looked up
                    // inside the try, so a failure here is logged per target.
                    ActionData theAction = SPCCommonDefinitions.ActionsManager.GetActionData(actionId);

                    Guid itemKind = theAction.Kind;

                    //Get the item for the action.
                    Item item = Configuration.Instance.GetItemConfiguration(SPCCommonDefinitions.PluginId, itemKind, actionItem.ObjectId);
                    // An item the configuration no longer knows is logged and skipped, and the
                    // remaining targets still run.
                    if (item == null)
                    {
                        Logger.LogError(GetType(), string.Format("[SPCActionManager]: ExecuteAction - It can't find item Kind={0}, ObjectId={1}", itemKind, actionItem.ObjectId));
                        continue;
                    }

                    Item parentItem;
                    string programZoneId;
                    // A panel target holds its own connection settings and has no program or zone
                    // id. An area, zone or output target is a child of its panel, so the
                    // connection settings come from its parent and its own id goes with the
                    // command.
                    if (itemKind == SPCCommonDefinitions.SPCPanelKind)
                    {
                        parentItem = item;
                        programZoneId = null;
                    }
                    else
                    {
                        parentItem = item.GetParent();
                        programZoneId = item.GetProperty(SPCSettingsKey.Area_Zone_Output_Id);
                    }

                    string panelId = parentItem.GetProperty(SPCSettingsKey.PanelId);
                    string panelIP = parentItem.GetProperty(SPCSettingsKey.LocalIP);
                    string panelPin = parentItem.GetProperty(SPCSettingsKey.ManagementPassword);
                    string actionCommand = theAction.Command;
                    // These actions carry no parameter; the command string alone tells the panel
                    // what to do.
                    string commandParameter = string.Empty;

                    string strError;
                    // SendCommandToPanel sets strError; a null or empty value counts as success in
                    // the logging below.
                    _backgroundPlugin.SendCommandToPanel(itemKind, panelId, panelIP, panelPin,
                        programZoneId, actionCommand, commandParameter, out strError);

                    // A refused or failed command logs its error text. Otherwise a panel command has
                    // a null programZoneId and gets the short log line; an area or zone command also
                    // logs its id, name and kind.
                    if (!string.IsNullOrEmpty(strError))
                        Logger.LogError(GetType(), string.Format("[SPCActionManager]: ExecuteAction - Action '{0}' command '{1}' to panel '{2}' failed: {3}", actionId, actionCommand, panelId, strError));
                    else if (string.IsNullOrEmpty(programZoneId))
                        Logger.LogInfo(GetType(), string.Format("[SPCActionManager]: ExecuteAction - Action '{0}' sent command '{1}' to panel '{2}'.", actionId, actionCommand, panelId));
                    else
                        Logger.LogInfo(GetType(), string.Format("[SPCActionManager]: ExecuteAction - Action '{0}' sent command '{1}' to panel '{2}', program/zone id='{3}', name='{4}', kind='{5}'.", actionId, actionCommand, panelId, programZoneId, item.Name, itemKind));
                }
                catch (Exception ex)
                {
                    // Catching inside the loop keeps one failing target from stopping the rest.
                    Logger.LogException(GetType(), "SCPActionManager", ex, true);
                }
            }
        }

        /// <summary>
        /// Lists the actions offered to rules. Each definition allows exactly one item kind, so
        /// only items of that kind can be chosen as its targets.
        /// </summary>
        public override Collection<ActionDefinition> GetActionDefinitions()
        {
            Collection<ActionDefinition> actionDefinitions = new Collection<ActionDefinition>();

            foreach (var ad in SPCCommonDefinitions.ActionsManager.GetActions())
            {
                // For an action named X the texts come from keys X_SelectionText,
                // X_DescriptionText and X_DefaultText. The Id set here is the actionId that
                // ExecuteAction later receives.
                ActionDefinition definition = new ActionDefinition
                {
                    Id = ad.ActionId,
                    Name = ad.ActionName,
                    SelectionText = Translator.Translate(ad.ActionName + "_SelectionText"),
                    DescriptionText = Translator.Translate(ad.ActionName + "_DescriptionText"),
                    ActionItemKind = new ActionElement
                    {
                        DefaultText = Translator.Translate(ad.ActionName + "_DefaultText"),
                        ItemKinds = new Collection<Guid>()
                        {
                            ad.Kind
                        }
                    }
                };
                actionDefinitions.Add(definition);
            }

            return actionDefinitions;
        }
        #endregion
    }
}
