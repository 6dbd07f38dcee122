// Example host: does the VMS host's part for the plug-in, through the host stand-in, and no more.
//   admin  : the panel configuration page (new, or the first panel saved) in a window with Save;
//            the pages of its keypads, expanders and zones open from the list below it.
//   server : starts the background plug-ins as the event server does, until Ctrl+C or end of input.
// Both keep the configuration in the stand-in's file (VIDEOOS_CONFIG_FILE, else spc-config.xml here).
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SPCMonitor;
using TORDABEX.SPC.Common.Definitions;
using VideoOS.Platform;
using VideoOS.Platform.Admin;

namespace SPCExample
{
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            string mode = args.FirstOrDefault();
            if (mode != "admin" && mode != "server")
            {
                Console.WriteLine("usage: SPCExample.exe admin|server");
                return 2;
            }
            if (Configuration.FilePath == null)
                Configuration.FilePath = Path.GetFullPath("spc-config.xml");
            Console.WriteLine("Configuration file: " + Configuration.FilePath);
            EnvironmentManager.Instance.EnvironmentType = mode == "admin" ? EnvironmentType.Administration : EnvironmentType.Service;

            var definition = new SPCMonitorDefinition();
            definition.Init();
            if (mode == "admin")
                RunAdmin(definition.ItemNodes.Single());
            else
                RunServer(definition);
            definition.Close();
            return 0;
        }

        private static void RunAdmin(ItemNode panelNode)
        {
            Application.EnableVisualStyles();
            ItemManager manager = panelNode.ItemManager;
            manager.Init();
            Item panel = manager.GetItems().FirstOrDefault()
                ?? manager.CreateItem(null, new FQID(new ServerId(Guid.NewGuid()), Guid.Empty, Guid.NewGuid(), FolderType.No, panelNode.ItemKind));

            var children = new ListBox { Dock = DockStyle.Bottom, Height = 90, DisplayMember = "Name" };
            Form form = PageForm(panelNode, manager, panel, () =>
            {
                children.DataSource = panelNode.ItemNodes.Where(n => n.ItemManager != null)
                    .SelectMany(n => n.ItemManager.GetItems(panel)).ToList();
            });
            children.DoubleClick += (s, e) =>
            {
                var child = children.SelectedItem as Item;
                ItemNode node = panelNode.ItemNodes.FirstOrDefault(n => n.ItemKind == child?.FQID.Kind);
                if (node != null)
                    PageForm(node, node.ItemManager, child, null).ShowDialog(form);
            };
            form.Controls.Add(new Label { Text = "Children (double-click to open):", Dock = DockStyle.Bottom });
            form.Controls.Add(children);
            Application.Run(form);
            manager.Close();
        }

        /// <summary>A window with one item's configuration page and a Save button, as the admin client shows it.</summary>
        private static Form PageForm(ItemNode node, ItemManager manager, Item item, Action saved)
        {
            UserControl page = manager.GenerateDetailUserControl();
            manager.FillUserControl(item);
            page.Dock = DockStyle.Fill;
            var form = new Form { Text = node.Name + ": " + item.Name, Width = 760, Height = 720 };
            var save = new Button { Text = "Save", Dock = DockStyle.Bottom };
            save.Click += (s, e) =>
            {
                if (manager.ValidateAndSaveUserControl())
                {
                    Console.WriteLine("Saved " + item.Name);
                    saved?.Invoke();
                }
                else
                    Console.WriteLine("Not saved: the page refused its entries");
            };
            form.Controls.Add(page);
            form.Controls.Add(save);
            form.FormClosed += (s, e) => manager.ReleaseUserControl();
            saved?.Invoke();
            return form;
        }

        private static void RunServer(SPCMonitorDefinition definition)
        {
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();

            Console.WriteLine("Panels: " + string.Join(", ", Configuration.Instance.GetItemsByKind(SPCCommonDefinitions.SPCPanelKind).Select(p => p.Name)));
            foreach (var plugin in definition.BackgroundPlugins)
                plugin.Init();
            Console.WriteLine("Server running; Ctrl+C or end of input stops it.");
            stop.WaitOne();
            foreach (var plugin in definition.BackgroundPlugins)
                plugin.Close();
        }
    }
}
