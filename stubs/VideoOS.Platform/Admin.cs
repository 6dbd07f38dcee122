// Stand-in for the VMS host's SDK (VideoOS.Platform.Admin): the item tree and the item managers
// that show the configuration pages. Only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace VideoOS.Platform.Admin
{
    public enum Category { Unknown, Text, Server }

    public enum ItemsAllowed { None, One, Many }

    public class SecurityAction
    {
        public SecurityAction(string id, string name) { Id = id; Name = name; }
        public string Id { get; }
        public string Name { get; }
    }

    /// <summary>One item kind in the host's tree: its names, images, page manager and child kinds.</summary>
    public class ItemNode
    {
        public ItemNode(Guid kind, Guid parentKind, string name, Image image, string nameMultiple, Image imageMultiple,
            Category category, bool selectable, ItemsAllowed itemsAllowed, ItemManager itemManager, List<ItemNode> itemNodes)
        {
            ItemKind = kind; ParentKind = parentKind; Name = name; Icon = image; NameMultiple = nameMultiple; IconMultiple = imageMultiple;
            Category = category; Selectable = selectable; ItemsAllowed = itemsAllowed; ItemManager = itemManager; ItemNodes = itemNodes;
        }
        public Guid ItemKind { get; }
        public Guid ParentKind { get; }
        public string Name { get; }
        public Image Icon { get; }
        public string NameMultiple { get; }
        public Image IconMultiple { get; }
        public Category Category { get; }
        public bool Selectable { get; }
        public ItemsAllowed ItemsAllowed { get; }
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

        /// <summary>Times the page reported a change by the user (the host would mark the page unsaved).</summary>
        public int ConfigurationChangedCount { get; private set; }

        public virtual void Init() { }
        public virtual void Close() { }
        public abstract UserControl GenerateDetailUserControl();
        public virtual void ReleaseUserControl() { }
        public abstract void FillUserControl(Item item);
        public virtual void ClearUserControl() { }
        public abstract bool ValidateAndSaveUserControl();
        public virtual string GetItemName() { return CurrentItem?.Name; }
        public virtual void SetItemName(string name) { if (CurrentItem != null) CurrentItem.Name = name; }
        public abstract List<Item> GetItems();
        public virtual List<Item> GetItems(Item parentItem) { return GetItems(); }
        public abstract Item GetItem(FQID fqid);
        public virtual Item CreateItem(Item parentItem, FQID suggestedFQID) { return null; }
        public virtual void DeleteItem(Item item) { }

        protected void ConfigurationChangedByUserHandler(object sender, EventArgs e) { ConfigurationChangedCount++; }
    }
}
