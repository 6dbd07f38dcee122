/*
 * Code-behind for a WPF side panel whose two buttons tell the Smart Client to maximize the
 * selected view item or restore it. Each button sends the same message id, and only the command
 * string in Data differs. Init and Close hold no resources, so they are left empty.
 */
using System.Windows.Controls;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace SPCMonitor.Client
{
    /// <summary>
    /// Interaction logic for SPCMonitorSidePanelWpfUserControl.xaml
    /// </summary>
    public partial class SPCMonitorSidePanelWpfUserControl : SidePanelWpfUserControl
    {
        public SPCMonitorSidePanelWpfUserControl()
        {
            InitializeComponent();
        }

        public override void Init()
        {
        }

        public override void Close()
        {
        }

        /// <summary>
        /// The command string travels as plain Data on a message sent through EnvironmentManager.
        /// </summary>
        private void buttonMax_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Message message = new Message("SmartClient.ViewItemControlCommand");
            message.Data = "MaximizeSelectedViewItem";
            VideoOS.Platform.EnvironmentManager.Instance.SendMessage(message);
        }

        private void buttonMin_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Message message = new Message("SmartClient.ViewItemControlCommand");
            message.Data = "RestoreSelectedViewItem";
            VideoOS.Platform.EnvironmentManager.Instance.SendMessage(message);
        }

    }
}
