// Stand-in for the VMS host's SDK (VideoOS.Platform.Admin): the item tree and the item managers
// that show the configuration pages. Only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VideoOS.Platform.Admin
{
    public enum Category { Text }

    public enum ItemsAllowed { Many }

    public class SecurityAction
    {
        public SecurityAction(string id, string name) { }
    }

    /// <summary>One item kind in the host's tree: its name, page manager and child kinds.</summary>
    public class ItemNode
    {
        public ItemNode(Guid kind, Guid parentKind, string name, Image image, string nameMultiple, Image imageMultiple,
            Category category, bool selectable, ItemsAllowed itemsAllowed, ItemManager itemManager, List<ItemNode> itemNodes)
        {
            ItemKind = kind; Name = name; ItemManager = itemManager; ItemNodes = itemNodes;
        }
        public Guid ItemKind { get; }
        public string Name { get; }
        public ItemManager ItemManager { get; }
        public List<ItemNode> ItemNodes { get; }
        public List<SecurityAction> SecurityActions { get; set; }
        public Dictionary<Guid, Icon> MapIconDictionary { get; set; } = new Dictionary<Guid, Icon>();
    }

    /// <summary>
    /// Shows one kind's configuration page. The host calls GenerateDetailUserControl, then
    /// FillUserControl(item) or ClearUserControl, and ValidateAndSaveUserControl when the user saves.
    /// </summary>
    public abstract class ItemManager
    {
        protected Item CurrentItem { get; set; }

        public virtual void Init() { }
        public virtual void Close() { }
        public abstract UserControl GenerateDetailUserControl();
        public virtual void ReleaseUserControl() { }
        public abstract void FillUserControl(Item item);
        public virtual void ClearUserControl() { }
        public abstract bool ValidateAndSaveUserControl();
        public abstract List<Item> GetItems();
        public virtual List<Item> GetItems(Item parentItem) { return GetItems(); }
        public abstract Item GetItem(FQID fqid);
        public virtual Item CreateItem(Item parentItem, FQID suggestedFQID) { return null; }
        public virtual void DeleteItem(Item item) { }

        /// <summary>The page reports a change by the user (the host would mark the page unsaved).</summary>
        protected void ConfigurationChangedByUserHandler(object sender, EventArgs e) { }
    }
}
