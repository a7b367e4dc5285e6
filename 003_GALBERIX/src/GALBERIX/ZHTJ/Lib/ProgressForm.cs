/*
 * Shows the progress of a task in a dialog, with OnUpdate as the event handler that receives
 * MsgArg messages, possibly from another thread. Each message advances the bar one step, wrapping
 * to zero, and shows its text. The message "EndTask" fills the bar and reveals the close button.
 */
using System;
using System.Windows.Forms;

namespace GALBERIX.ZHTJ.Lib
{
    public partial class ProgressForm : Form
    {
        public ProgressForm()
        {
            InitializeComponent();
        }
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // The form is disposed right after DialogResult is set to OK, so this instance cannot
            // be shown again.
            this.Dispose();
        }

        public void OnUpdate(object sender, EventArgs e)
        {
            // A call from another thread is passed to the UI thread through Invoke, which blocks
            // the caller until it has run.
            if (this.lblwarn.InvokeRequired)
            {
                EventHandler h = new EventHandler(OnUpdate);
                Invoke(h, new object[] { sender, e });
            }
            else
            {
                // The check is on the exact type, so other EventArgs, including subclasses of
                // MsgArg, are ignored.
                if (e.GetType() == typeof(GALBERIX.ZHTJ.Lib.Controller.DataUpdate.MsgArg))
                {
                    Controller.DataUpdate.MsgArg msg = (Controller.DataUpdate.MsgArg)e;
                    if (msg.Msg == "EndTask") {
                        ProgressBar1.Value = ProgressBar1.Maximum;
                        btnClose.Visible = true;
                        return;
                    }
                    ProgressBar1.PerformStep();
                    // The bar restarts at zero when full. With the default Maximum of 100, value
                    // 99 steps to 100 and is reset to 0.
                    if (ProgressBar1.Value == ProgressBar1.Maximum) ProgressBar1.Value = 0;
                    lblwarn.Text =string.Format("当前进度:{0}",msg.Msg);
                }
            }
        }
    }
}
