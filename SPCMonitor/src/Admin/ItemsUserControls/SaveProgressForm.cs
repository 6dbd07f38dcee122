/*
 * Logs save progress from an SPCMonitorItemSaver in a text box and controls closing. Close(bool)
 * records whether saving finished, and the FormClosing handler then either closes at once or asks
 * the user first, cancelling the saver on Yes.
 */
using System;
using System.Windows.Forms;
using SPCMonitor.Admin.ItemManagement;

namespace SPCMonitor.Admin.ItemsUserControls
{
    public partial class SaveProgressForm : Form
    {
        private SPCMonitorItemSaver saver;
        private bool processFinished;

        internal SaveProgressForm(SPCMonitorItemSaver saver)
        {
            InitializeComponent();

            tbSaveProgress.Text = "";
            this.saver = saver;
        }


        private void SaveProgressForm_Load(object sender, EventArgs e)
        {

        }

        internal void UpdateProgress(SPCMonitorItemSaverState state)
        {
            // The {0:00} format pads the percentage to two digits, so 5 shows as "05% - message".
            tbSaveProgress.AppendText(string.Format("{0:00}% - {1}{2}", state.Percentage, state.Message, Environment.NewLine));
        }

        internal void Close(bool processFinished)
        {
            // This is set before Close() so the FormClosing handler can read it.
            this.processFinished = processFinished;
            Close();
        }

        private void SaveProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // No closing during the saving process
            if (processFinished) { e.Cancel = false; return; }

            if (DialogResult.Yes == MessageBox.Show("Are you sure you want to close the form?", "Close Form", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                saver.Cancel();
                e.Cancel = false;
            }
            else
            {
                // Answering No keeps the form open without cancelling the saver.
                e.Cancel = true;
            }
        }

    }
}
