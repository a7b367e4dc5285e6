/*
 * A small fixed dialog, built in code, that shows a message and a marquee progress bar while work
 * runs. OnBeginProc and OnEndProc have the EventHandler signature so they can be attached to
 * events raised on another thread. Each one re-posts itself to the UI thread through BeginInvoke
 * when that is needed. OnEndProc closes the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALVAZA.Windows.Module.CommonForm
{
    /// <summary>
    /// 处理中提示窗：后台处理开始时(OnBeginProc)显示提示，结束时(OnEndProc)关闭
    /// </summary>
    public class MidForm : Form
    {
        private Label lblMessage;
        private ProgressBar progressBar1;

        public MidForm(string strMessage)
        {
            this.lblMessage = new Label();
            this.progressBar1 = new ProgressBar();
            this.lblMessage.Text = strMessage;
            this.lblMessage.SetBounds(12, 12, 296, 20);
            this.progressBar1.Style = ProgressBarStyle.Marquee;
            this.progressBar1.SetBounds(12, 40, 296, 18);
            this.ClientSize = new Size(320, 72);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // The title bar has no close button, so OnEndProc is the intended way to dismiss the
            // dialog.
            this.ControlBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ShowInTaskbar = false;
            this.Text = "请稍候";
        }

        /// <summary>
        /// 处理开始(可由后台线程引发)
        /// </summary>
        public void OnBeginProc(object sender, EventArgs e)
        {
            // InvokeRequired is only consulted once the window handle exists. Before that, the
            // body runs directly on whichever thread called it.
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnBeginProc), sender, e);
                return;
            }
            progressBar1.Style = ProgressBarStyle.Marquee;
        }

        /// <summary>
        /// 处理结束(可由后台线程引发)：关闭提示窗
        /// </summary>
        public void OnEndProc(object sender, EventArgs e)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnEndProc), sender, e);
                return;
            }
            // DialogResult is set before Close so that a caller blocked in ShowDialog receives OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
