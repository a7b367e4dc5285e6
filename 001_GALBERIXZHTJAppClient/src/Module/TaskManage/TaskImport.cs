/*
 * A TaskListForm whose toolbar handler adds a message upload. The click is routed by button name,
 * and the user must confirm after a network check. FormDataUpdate is then opened in 消息上传 mode as a
 * modal dialog.
 */
using System;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.Entity;
using RALVAZA.Windows.Module;
using GALBERIX.ZHTJ.Lib;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using GALBERIX.ZHTJ.Lib.Entity;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Controller;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;

namespace GALBERIX.ZHTJ.AppClient.Module.TaskManage
{
    public partial class TaskImport : TaskListForm
    {
        #region 初始化
        public TaskImport()
        {
            InitializeComponent();
        }
        #endregion

        #region private
        /// <summary>
        /// 用户有效性验证
        /// 网络交互时需要登录验证
        /// </summary>
        /// <returns>true：有效用户 false：无效用户</returns>
        private bool UserConform()
        {
            //第一步:测试网络是否可用
            if (!LoginUser.CreateInstance().NetConnect)
            {
                // The connectivity flag is checked before asking anything, so no confirmation
                // appears while offline.
                MessageBox.Show("当前网络连接不可用!请检查internet连接或web服务器连接字符串是否正确");	
                return false;
            }
            // Only an explicit Yes proceeds; No returns false and the upload is skipped.
            if (MessageBox.Show("通过网络交互数据可能需要较长时间,您是否继续？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region protect
        /// <summary>
        /// The base handler runs first for every button, then the name is matched after
        /// upper-casing, e.g. "btnUploadMsg" becomes "BTNUPLOADMSG"; other names do nothing more
        /// here. A sender that is not a ToolStripButton throws on the cast and, like any other
        /// exception, ends in a message box.
        /// </summary>
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            Database db = null;
            try
            {
                #region 事件体
                db = WinConnectionPool.getInstance();
                base.OnFunControlClickEvent(sender, e);
                ToolStripButton btntemp = (ToolStripButton)sender;
                switch (btntemp.Name.ToUpper())
                {
                    case "BTNUPLOADMSG":
                        btnUploadMsg_Click(sender, e);
                        break;
                }
                #endregion
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            finally
            {
                // The pooled database handle is disposed in finally on every path.
                if (db != null)
                    db.Dispose();
            }
        }
        #endregion

        #region
        /// <summary>
        /// 上传消息
        /// 1、读取消息，目前主要是对消息的管理 
        /// 2面向消息的操作
        /// 3、面向消息和任务，目前的任务实际上还是消息，可以对消息再分类：消息，催办消息（留给调度部分）
        /// 催办消息在此处实现
        /// 4、消息内容编辑和发送（主要用于对用户的交互）
        /// </summary>
        /// <param name="sender">事件的执行者</param>
        /// <param name="e">事件参数</param>
        private void btnUploadMsg_Click(object sender, EventArgs e)
        {
            // Stops here when offline or when the user declines.
            if (!UserConform())//有效性验证
                return;

            FormDataUpdate frmDataUpdate = new FormDataUpdate(EDataOperaType.消息上传);
            // Blocks until the dialog closes.
            DialogResult dr=frmDataUpdate.ShowDialog();
            if(dr==DialogResult.OK)
            {
                   frmDataUpdate.Dispose();
            }
        }
        #endregion
    }
}
