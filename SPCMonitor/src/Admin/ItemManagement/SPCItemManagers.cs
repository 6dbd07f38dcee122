/*
 * Gives the admin tree one manager per editable item kind. A shared base lists, reads, deletes and
 * saves items of its kind in the plug-in's configuration, and each subclass binds one detail page
 * to the item held in CurrentItem. The host calls GenerateDetailUserControl, then FillUserControl
 * with the selected item, and ValidateAndSaveUserControl when the user saves; ClearUserControl and
 * ReleaseUserControl undo the fill and the page. The keypad, expander and zone pages copy the page
 * into the item and save it at once. The panel page validates first and then hands the save to a
 * background saver, which also adjusts the keypad and expander children.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Admin;
using TORDABEX.SPC.Common.Config.Settings;
using TORDABEX.SPC.Common.Definitions;
using SPCMonitor.Admin.ItemManagement;
using SPCMonitor.Admin.ItemsUserControls.Children;

namespace SPCMonitor.Admin
{
    /// <summary>
    /// Lists, reads and deletes the plug-in's items of one kind in the VMS configuration.
    /// </summary>
    internal abstract class SPCItemManagerBase : ItemManager
    {
        /// <summary>
        /// The item kind that every query and lookup of this manager is limited to; each subclass's
        /// constructor sets it once.
        /// </summary>
        protected readonly Guid kind;

        protected SPCItemManagerBase(Guid kind)
        {
            this.kind = kind;
        }

        public override List<Item> GetItems()
        {
            // Passes no parent. The overload below instead limits the list to the children of
            // parentItem.
            return Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, null, kind);
        }

        public override List<Item> GetItems(Item parentItem)
        {
            return Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, parentItem, kind);
        }

        public override Item GetItem(FQID fqid)
        {
            // Only the ObjectId of the FQID takes part in the lookup; its other parts are not
            // passed on.
            return Configuration.Instance.GetItemConfiguration(SPCCommonDefinitions.PluginId, kind, fqid.ObjectId);
        }

        public override void DeleteItem(Item item)
        {
            // A null item is ignored rather than passed on, so a delete with nothing selected does
            // nothing.
            if (item != null)
                Configuration.Instance.DeleteItemConfiguration(SPCCommonDefinitions.PluginId, item);
        }

        protected void Save()
        {
            // Writes CurrentItem back as it stands. The caller must first set CurrentItem, through
            // FillUserControl or CreateItem, and copy the page's values into it.
            Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, CurrentItem);
        }
    }

    /// <summary>
    /// The panel page. Saving runs in SPCMonitorItemSaver, which also creates or removes the
    /// keypad and expander children, while SaveProgressForm shows its progress.
    /// </summary>
    internal class SPCMonitorItemManager : SPCItemManagerBase
    {
        /// <summary>
        /// Holds the page currently shown, or null once it is released. Every use below checks for
        /// null because the host may fill or clear an item while no page exists.
        /// </summary>
        private SPCMonitorUserControl userControl;

        public SPCMonitorItemManager() : base(SPCCommonDefinitions.SPCPanelKind) { }

        public override UserControl GenerateDetailUserControl()
        {
            userControl = new SPCMonitorUserControl();
            // Edits in the page raise the base class's changed handler, which tells the host there
            // is something to save. ReleaseUserControl removes this subscription.
            userControl.ConfigurationChangedByUser += ConfigurationChangedByUserHandler;
            return userControl;
        }

        public override void ReleaseUserControl()
        {
            if (userControl != null)
                userControl.ConfigurationChangedByUser -= ConfigurationChangedByUserHandler;
            userControl = null;
        }

        public override void FillUserControl(Item item)
        {
            // CurrentItem is set even when no page exists, so a later save works on the item the
            // host selected.
            CurrentItem = item;
            userControl?.FillContent(item);
        }

        public override void ClearUserControl()
        {
            CurrentItem = null;
            userControl?.ClearContent();
        }

        public override Item CreateItem(Item parentItem, FQID suggestedFQID)
        {
            // A new panel starts with the default name from SPCSettings. It is stored at once, so
            // it is already in the configuration before its page is filled.
            CurrentItem = new Item(suggestedFQID, SPCSettings.Default.Name);
            Save();
            return CurrentItem;
        }

        /// <summary>
        /// An invalid entry is refused with its message (logged and shown); a valid page is saved
        /// with progress, and the call returns when the progress form has closed.
        /// </summary>
        public override bool ValidateAndSaveUserControl()
        {
            // With no item loaded or no page there is nothing to check, and returning true lets
            // the host carry on.
            if (CurrentItem == null || userControl == null)
                return true;

            string message;
            // The page's own check supplies the message. Returning false tells the host that the
            // save was refused.
            if (!userControl.ConfigurationIsValid(out message))
            {
                EnvironmentManager.Instance.Log(true, "SPCMonitor Admin", message);
                MessageBox.Show(message, "SPC Panel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // The page's values go into the item before the saver is built, because the saver
            // stores the item it is given. The two counts set how many keypad and expander
            // children the saver leaves under the panel.
            userControl.UpdateItem(CurrentItem);
            var saver = new SPCMonitorItemSaver(CurrentItem, userControl.NumberOfKeypads, userControl.NumberOfExpanders);
            // Both handlers are attached before Start, so the first progress report and the end of
            // the run already reach the page.
            saver.ProgressChanged += (s, e) => userControl.ShowSaveProgress(e);
            saver.Completed += (s, e) => userControl.ShowSaveProgressEnd(e);
            saver.Start();
            userControl.ShowSaveProgressStart(saver);
            return true;
        }
    }

    /// <summary>
    /// The keypad page: name, enabled and X-Bus address.
    /// </summary>
    internal class KeypadItemManager : SPCItemManagerBase
    {
        private XBKeypadUserControl userControl;

        public KeypadItemManager() : base(SPCCommonDefinitions.SPCKeypadKind) { }

        public override UserControl GenerateDetailUserControl()
        {
            // The handler is assigned rather than added with +=, so assigning it again replaces it
            // instead of stacking a second one.
            userControl = new XBKeypadUserControl { ConfigurationChangedByUser = ConfigurationChangedByUserHandler };
            return userControl;
        }

        public override void ReleaseUserControl() { userControl = null; }

        public override void FillUserControl(Item item)
        {
            CurrentItem = item;
            userControl?.FillContent(item);
        }

        public override void ClearUserControl()
        {
            CurrentItem = null;
            userControl?.ClearContent();
        }

        public override bool ValidateAndSaveUserControl()
        {
            // The keypad is saved directly and synchronously. With no item or no page the call
            // still returns true, because there is nothing to refuse.
            if (CurrentItem != null && userControl != null)
            {
                userControl.UpdateItem(CurrentItem);
                Save();
            }
            return true;
        }
    }

    /// <summary>
    /// The expander page: name, enabled, X-Bus address and the parent's zones and outputs it holds.
    /// </summary>
    internal class ExpanderItemManager : SPCItemManagerBase
    {
        private XBExpanderUserControl userControl;

        public ExpanderItemManager() : base(SPCCommonDefinitions.SPCExpanderKind) { }

        public override UserControl GenerateDetailUserControl()
        {
            // Uses the same wiring as the keypad page: the handler is assigned, and saving is
            // synchronous.
            userControl = new XBExpanderUserControl { ConfigurationChangedByUser = ConfigurationChangedByUserHandler };
            return userControl;
        }

        public override void ReleaseUserControl() { userControl = null; }

        public override void FillUserControl(Item item)
        {
            CurrentItem = item;
            userControl?.FillContent(item);
        }

        public override void ClearUserControl()
        {
            CurrentItem = null;
            userControl?.ClearContent();
        }

        public override bool ValidateAndSaveUserControl()
        {
            if (CurrentItem != null && userControl != null)
            {
                // The expander's values, including the zones and outputs it is set to hold, are
                // copied into the item before Save writes it.
                userControl.UpdateItem(CurrentItem);
                Save();
            }
            return true;
        }
    }

    /// <summary>
    /// The zone page: name, enabled, id and detector type.
    /// </summary>
    internal class ZoneItemManager : SPCItemManagerBase
    {
        private ZoneUserControl userControl;

        public ZoneItemManager() : base(SPCCommonDefinitions.SPCZoneKind) { }

        public override UserControl GenerateDetailUserControl()
        {
            // Zone items are also rewritten by the background plug-in when it reads the panel's
            // configuration. This page only edits an item that already exists.
            userControl = new ZoneUserControl { ConfigurationChangedByUser = ConfigurationChangedByUserHandler };
            return userControl;
        }

        public override void ReleaseUserControl() { userControl = null; }

        public override void FillUserControl(Item item)
        {
            CurrentItem = item;
            userControl?.FillContent(item);
        }

        public override void ClearUserControl()
        {
            CurrentItem = null;
            userControl?.ClearContent();
        }

        public override bool ValidateAndSaveUserControl()
        {
            if (CurrentItem != null && userControl != null)
            {
                // Copying comes before Save, since Save writes CurrentItem exactly as it stands.
                userControl.UpdateItem(CurrentItem);
                Save();
            }
            return true;
        }
    }
}
