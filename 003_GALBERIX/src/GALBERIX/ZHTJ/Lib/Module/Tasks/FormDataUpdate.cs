/*
 * Runs an offline data import on a worker thread and shows its progress in a small window. On
 * load, InitDM builds the DataUpdateModule and subscribes the three progress handlers.
 * TaksSwitcher then starts Import, passing a force flag, when the operation type is one of the two
 * offline import types. For client type 4, Import backs up the local database first and restores
 * that backup when the import returns a nonzero result. Every progress message passes through
 * handlers that marshal onto the UI thread, and the EndTask message fills the bar and reveals the
 * close button.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Controller;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;

using RALVAZA.Windows.Controller;

using RALVAZA.Windows.DataAccess;
using RALVAZA.Tools;
using Microsoft.Data.ConnectionUI;

namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    /// <summary>
    /// 实现数据更新功能的窗口
    /// </summary>
    public partial class FormDataUpdate : Form
    {
        /// <summary>
        /// Set at construction; TaksSwitcher uses it to decide whether any task is started.
        /// </summary>
        private EDataOperaType _OpType;

        private int iProgressCount = 0;

        /// <summary>
        /// Created in InitDM during Load. Import and OnClosed dereference it, so they depend on
        /// Load having run first.
        /// </summary>
        protected DataUpdateModule dum = null;
        /// <summary>
        /// 本地文件名
        /// </summary>
        public string _LocalFileName = "";

        /// <summary>
        /// 本窗口 的构造函数
        /// </summary>
        /// <param name="OpType">数据操作类型</param>
        public FormDataUpdate(EDataOperaType OpType)
        {
            InitializeComponent();
            _OpType = OpType;
        }

        /// <summary>
        /// 窗体Load事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormDataUpdate_Load(object sender, EventArgs e)
        {
            // Shrinks the window to the status panel's height plus a margin. btnDetail_Click later
            // grows it to show the log box.
            this.Height = statusStrip1.Height + 10;
            
            // InitDM has to run before TaksSwitcher because the import thread uses dum at once.
            // Since Load starts the import, _LocalFileName must be set before the form is shown.
            InitDM();

            TaksSwitcher();
        }

        /// <summary>
        /// 任务/功能 开关
        /// 根据窗体构造时传入的数据操作类型进行任务功能的开启
        /// </summary>
        private void TaksSwitcher()
        {
            btnClose.Visible = false;
            switch (_OpType)
            {
                case EDataOperaType.Task_Import_Offline_Normal:
                case EDataOperaType.Task_Import_Offline_Force:

                    // A background thread keeps the window responsive and does not keep the
                    // process alive on exit. The boolean given to Start reaches Import as isWrite:
                    // true for the force type, false for the normal type.
                    Thread tImport = new Thread(new ParameterizedThreadStart(Import));
                    tImport.IsBackground = true;
                    if (_OpType == EDataOperaType.Task_Import_Offline_Force)
                        tImport.Start(true);//强制更新
                    else
                        tImport.Start(false);
                    break;
                // Any other operation type starts nothing, so the close button stays hidden.
                default:
                    break;
            }
        }

        private void Import(object isWrite)
        {
            // The connection is opened only to read the client type and connection string, and is
            // disposed before the long import begins.
            Database db = WinConnectionPool.getInstance();
            int iType = Controller.Utility.GetClientType(db);
            string ConnStr = db.ConnectionString;
            db.Dispose();
            // Only client type 4 gets the backup and restore handling.
            if (iType == 4)
            {
                BeforeUpDate(new object(), new MsgArg("备份本地数据库"));
                OleDBBackupUtility.BeforeExecDB(ConnStr);

                BeforeUpDate(new object(), new MsgArg("备份完毕"));

            }
            //导入
            int p = dum.Import(_LocalFileName, (bool)isWrite);

            // An import result of 0 keeps the new data through AfterExecDB. Any other value
            // triggers a restore from the backup taken above.
            if (iType == 4)
            {
                if (p == 0)
                {
                    OleDBBackupUtility.AfterExecDB(ConnStr);
                }
                else
                {
                    AfterUpdate(new object(), new MsgArg("数据库导入数据出现错误,现在将使用备份恢复数据库"));
                    // This box is shown from the worker thread and pauses that thread until it is
                    // dismissed.
                    MessageBox.Show("数据库导入数据出现错误,\n现在将使用备份恢复数据库", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    bool b = OleDBBackupUtility.Restore(ConnStr);
                    if (b)
                    {
                        AfterUpdate(new object(), new MsgArg("恢复数据库备份成功"));
                        MessageBox.Show("恢复数据库备份成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        AfterUpdate(new object(), new MsgArg("恢复数据库备份失败,程序下次启动时将重新尝试恢复备份"));
                        MessageBox.Show("恢复数据库备份失败,\n程序下次启动时将重新尝试恢复备份", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            // EndTask is sent on every normal return from Import, including after a failed
            // restore. AfterUpdate uses it as the signal to finish.
            AfterUpdate(new object(), new MsgArg("EndTask"));
        }

        /// <summary>
        /// 初始化数据更新 实例
        /// </summary>
        private void InitDM()
        {
            Database db = null;
            db = WinConnectionPool.getInstance();
            DeskClient objClient = new DeskClient();
            int iType = Controller.Utility.GetClientType(db);
            dum = DataUpdateModule.CreateWinClient(db, iType, objClient, LoginUser.CreateInstance());

            // The module raises these events from the import thread; each handler re-invokes
            // itself on the UI thread.
            dum.BeforUpdate += new EventHandler(BeforeUpDate);
            dum.OnUpdate += new EventHandler(OnUpdate);
            dum.AfterUpdate += new EventHandler(AfterUpdate);
        }

        /// <summary>
        /// 处理窗口线程关闭时，释放所有资源
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosed(EventArgs e)
        {
            dum.BeforUpdate -= dum.BeforUpdate;
            dum.OnUpdate -= dum.OnUpdate;
            dum.AfterUpdate -= dum.AfterUpdate;
            base.OnClosed(e);
        }

        #region 界面事件

        #region 数据更新事件处理

        private void BeforeUpDate(object sender, EventArgs e)
        {

            // On the worker thread, the call is replayed synchronously on the UI thread through
            // Invoke and this pass returns. The replayed call then takes the else branch.
            if (this.InvokeRequired)
            {
                EventHandler fun = new EventHandler(BeforeUpDate);
                this.Invoke(fun, new object[] { sender, e });
                return;
            }
            else
            {
                //处理事件
                if (e.GetType() == typeof(MsgArg))
                {
                    // Only arguments whose exact runtime type is MsgArg are shown; a subclass or a
                    // plain EventArgs is ignored.
                    MsgArg Msg = (MsgArg)e;
                    ProgressBar1.PerformStep();
                    lblwarn.Text = Msg.Msg;
                    txtLogs.Text = txtLogs.Text + "\n\t" + Msg.Msg + "...";
                }
            }
        }

        private void OnUpdate(object sender, EventArgs e)
        {

            if (this.InvokeRequired)
            {
                EventHandler fun = new EventHandler(OnUpdate);
                this.Invoke(fun, new object[] { sender, e });
                return;
            }
            else
            {
                //处理事件
                if (e.GetType() == typeof(MsgArg))
                {
                    MsgArg Msg = (MsgArg)e;
                    ProgressBar1.PerformStep();
                    // The bar wraps instead of stopping at full. With Step 5 and the default
                    // Maximum of 100, the twentieth step reaches 100 and the value drops back to
                    // 0, so the bar keeps moving however long the import runs.
                    if (ProgressBar1.Value == ProgressBar1.Maximum)
                        ProgressBar1.Value = 0;
                    lblwarn.Text = Msg.Msg;
                    txtLogs.Text = txtLogs.Text + "\n\t" + Msg.Msg + "...";
                }
            }
        }

        private void AfterUpdate(object sender, EventArgs e)
        {

            if (this.InvokeRequired)
            {
                EventHandler fun = new EventHandler(AfterUpdate);
                this.Invoke(fun, new object[] { sender, e });
                return;
            }
            else
            {
                //处理事件
                if (e.GetType() == typeof(MsgArg))
                {
                    MsgArg Msg = (MsgArg)e;
                    // EndTask is a control message: it sets the bar to full and shows the close
                    // button. It is neither logged nor placed in the warning label.
                    if (Msg.Msg == "EndTask")
                    {
                        ProgressBar1.Value = ProgressBar1.Maximum;
                        iProgressCount = ProgressBar1.Maximum;
                        btnClose.Visible = true;
                        return;
                    }
                    ProgressBar1.PerformStep();
                    lblwarn.Text = Msg.Msg;
                    txtLogs.Text = txtLogs.Text + "\n\t" + Msg.Msg;
                }
            }
        }
        #endregion

        #region 关闭窗口
        /// <summary>
        /// 关闭窗口按钮 事件响应方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // The window has no control box, so this button, shown only after EndTask, is the
            // normal way to close it. It reports OK to a caller that used ShowDialog.
            this.DialogResult = DialogResult.OK;
            this.Close();
        } 
        #endregion

        #region 查看详情
        private void btnDetail_Click(object sender, EventArgs e)
        {
            // Toggles the log box. Showing it adds its height plus 30 to the panel's height, so
            // with the designer sizes 113 + 238 + 30 gives 381. Hiding it returns to the
            // panel-only height set in Load.
            if (!txtLogs.Visible)
            {
                btnDetail.Text = "<<";
                txtLogs.Visible = true;
                this.Height = statusStrip1.Height + txtLogs.Height + 30;
            }
            else
            {
                btnDetail.Text = ">>";
                txtLogs.Visible = false;
                this.Height = statusStrip1.Height + 10;
            }
        } 
        #endregion

        #endregion
    }
}
