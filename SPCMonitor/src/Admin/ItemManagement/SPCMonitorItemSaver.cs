/*
 * Runs the save of a panel item on a BackgroundWorker. Start queues the work, and Save stores the
 * panel item and then brings its keypad children and its expander children to the requested
 * counts. Along the way it reports 0, 40, 70 and 100 percent. ProgressChanged and Completed
 * forward straight to the worker's own events, so callers never handle the worker itself. Cancel
 * only raises a request, which Save checks between its steps.
 */
using System.ComponentModel;
using System.Collections.Generic;
using VideoOS.Platform;
using TORDABEX.SPC.Common.Definitions;
using SPCMonitor.Background;

namespace SPCMonitor.Admin.ItemManagement
{
    /// <summary>
    /// One progress report of SPCMonitorItemSaver.
    /// </summary>
    internal class SPCMonitorItemSaverState
    {
        /// <summary>
        /// Percentage repeats the value passed to ReportProgress, so a handler that reads only
        /// UserState still has it.
        /// </summary>
        public SPCMonitorItemSaverState(int percentage, string message)
        {
            Percentage = percentage;
            Message = message;
        }

        public int Percentage { get; }
        public string Message { get; }
    }

    /// <summary>
    /// Saves a panel item in the background: the item, then its keypad and expander children
    /// (created or removed through BGHelper.UpdateXbusItems to the counts given). Progress carries
    /// an SPCMonitorItemSaverState; Completed tells of an error or of a Cancel.
    /// </summary>
    internal class SPCMonitorItemSaver
    {
        /// <summary>
        /// Progress reporting and cancellation are switched on here; without them, ReportProgress
        /// and CancelAsync throw InvalidOperationException.
        /// </summary>
        private readonly BackgroundWorker worker = new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true };
        private readonly Item item;
        private readonly int numberOfKeypads;
        private readonly int numberOfExpanders;

        public SPCMonitorItemSaver(Item item, int numberOfKeypads, int numberOfExpanders)
        {
            this.item = item;
            this.numberOfKeypads = numberOfKeypads;
            this.numberOfExpanders = numberOfExpanders;
            worker.DoWork += Save;
        }

        public event ProgressChangedEventHandler ProgressChanged
        {
            add { worker.ProgressChanged += value; }
            remove { worker.ProgressChanged -= value; }
        }

        public event RunWorkerCompletedEventHandler Completed
        {
            add { worker.RunWorkerCompleted += value; }
            remove { worker.RunWorkerCompleted -= value; }
        }

        public void Start()
        {
            // RunWorkerAsync throws while the worker is still busy, so a second Start has to wait
            // until Completed has been raised.
            worker.RunWorkerAsync();
        }

        public void Cancel()
        {
            // Only sets CancellationPending and does not interrupt a step that is already running.
            // A request that arrives during the expander step is not checked again, so that run
            // still ends at 100.
            worker.CancelAsync();
        }

        private void Save(object sender, DoWorkEventArgs e)
        {
            // Runs on a pool thread. An exception in any step ends the run and reaches Completed
            // as its Error. Setting e.Cancel makes Completed report the run as cancelled.
            worker.ReportProgress(0, new SPCMonitorItemSaverState(0, $"Saving panel '{item.Name}'"));
            Configuration.Instance.SaveItemConfiguration(SPCCommonDefinitions.PluginId, item);

            if (worker.CancellationPending) { e.Cancel = true; return; }
            worker.ReportProgress(40, new SPCMonitorItemSaverState(40, $"Keypads: {numberOfKeypads}"));
            // The children are read just before each update, after the panel has been saved. For
            // example, with 2 keypads stored and numberOfKeypads at 3, UpdateXbusItems gets the 2
            // existing items and the target 3.
            BGHelper.UpdateXbusItems(item.FQID.ObjectId, SPCCommonDefinitions.SPCKeypadKind, numberOfKeypads, Children(SPCCommonDefinitions.SPCKeypadKind));

            if (worker.CancellationPending) { e.Cancel = true; return; }
            worker.ReportProgress(70, new SPCMonitorItemSaverState(70, $"Expanders: {numberOfExpanders}"));
            BGHelper.UpdateXbusItems(item.FQID.ObjectId, SPCCommonDefinitions.SPCExpanderKind, numberOfExpanders, Children(SPCCommonDefinitions.SPCExpanderKind));

            worker.ReportProgress(100, new SPCMonitorItemSaverState(100, "Saved"));
        }

        private List<Item> Children(System.Guid kind)
        {
            // Reads the stored children of the given kind under this panel item.
            return Configuration.Instance.GetItemConfigurations(SPCCommonDefinitions.PluginId, item, kind);
        }
    }
}
