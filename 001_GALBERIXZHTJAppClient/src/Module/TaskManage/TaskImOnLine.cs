/*
 * Imports task data either over the network or from a local .dat file by choosing an operation
 * type and handing it to FormDataUpdate, which runs the work in a modal dialog. The radio-button
 * handlers keep the option groups and pictures in step with the chosen source, and btnImport_Click
 * reads those buttons to pick the type. After a successful run the dialog's log lines are copied
 * into txtLogs and the tree is refreshed with the class id that the Load handler read from the
 * host's tree node. Toolbar clicks routed through the base class's shared button handler reach the
 * same import and close handlers.
 */
using System;
using System.Windows.Forms;

namespace GALBERIX.ZHTJ.AppClient.Module.TaskManage
{
using GALBERIX.ZHTJ.Lib;
using GALBERIX.ZHTJ.Lib.Constant;
using RALVAZA.Windows.Controller;

    public partial class TaskImOnLine : RALVAZA.Windows.DataTree.AbstractDataWindow
    {
        private int iProgressCount;
        public TaskImOnLine()
        {
            // Must run first, because the next line sets a radio button that InitializeComponent
            // creates.
            InitializeComponent();
            this.iProgressCount = 0;
            this.cbxAutoImp.Checked = true;
            this.Load += delegate {//宿主在构造之后才设置 m_TreeNode
            // If the node, its tag, or a TreeNodeInfo cast is missing, m_BizNavClassID keeps its
            // initial "-1", and that value is what a later refresh parses.
            if (this.m_TreeNode != null && this.m_TreeNode.Tag != null)
            {
                RALVAZA.Windows.Module.ClassTree.Functions.TreeNodeInfo _TreeNodeInfo;
                _TreeNodeInfo = this.m_TreeNode.Tag as RALVAZA.Windows.Module.ClassTree.Functions.TreeNodeInfo;
                if (_TreeNodeInfo != null)
                    this.m_BizNavClassID = _TreeNodeInfo.BizNavClassID;
            }
            };

        }

        #region ...
        /// <summary>
        /// 检测当前环境是否允许进行网络操作
        /// </summary>
        /// <returns></returns>
        private bool UserConform()
        {
          
            //检查当前网络状态
            //检查网络连接
            bool isNetConnect = LoginUser.CreateInstance().NetConnect;
            // A failed connection check returns before the confirmation prompt, so btnImport_Click
            // stops without opening FormDataUpdate.
            if (!isNetConnect)
            {
                MessageBox.Show("当前网络连接不可用!请检查internet连接或web服务器连接字符串是否正确");
                return false;
            }

            DialogResult _result = DialogResult.OK;
            // Only an explicit Yes counts; No or closing the box returns false, and the initial OK
            // is always overwritten.
            _result = MessageBox.Show("通过网络交互数据可能需要较长时间,您是否继续？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (_result == DialogResult.Yes)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region ...

        //因基类中存在统一的按钮接口,故对与对话框本身需要检查是否是在对话框内触发的按钮事件,以免发生混乱
        //为了防止与基类中已存在的按钮接口冲突，必须由子类重写一次
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            // The base handler runs before the dispatch; a button whose upper-cased name matches
            // neither case does nothing here, and a sender that is not a ToolStripButton makes the
            // cast throw.
            base.OnFunControlClickEvent (sender, e);
            ToolStripButton _tsb = (ToolStripButton)sender;
            switch (_tsb.Name.ToUpper())
            {
                case "IMPORT":
                    this.btnImport_Click(sender, e);
                    break;
                case "CLOSE":
                    this.btnClose_Click(sender, e);
                    break;
            }
        }

        #endregion


        #region ...

        /// <summary>
        /// 任务信息导入按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnImport_Click(object sender, EventArgs e)
        {
                // Every path that reaches the dialog reassigns this default. For example, network
                // plus custom mode gives LOCAL_Task_Synch, and file plus force mode gives
                // LOCAL_Task_ImportForce.
                EDataOperaType _opType = EDataOperaType.NET_Task_Synch;
                //当前操作类型为网络数据交换
                if (this.cbxOnline.Checked == true)
                {
                    if (this.UserConform() == false)
                        return;
                    //自动模式
                    if (this.cbxAutoImp.Checked == true)
                        _opType = EDataOperaType.NET_Task_Synch;//网络自动导入
                    else
                        _opType = EDataOperaType.LOCAL_Task_Synch;
                }
                else
                {
                    // Cancelling the file picker returns with nothing imported.
                    if (this.openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        if (this.openFileDialog1.FileName.Length > 0)
                        {
                            ///强制导入
                            if (this.cbxForceImp.Checked == true)
                                _opType = EDataOperaType.LOCAL_Task_ImportForce;
                            else ///非强制导入
                                _opType = EDataOperaType.LOCAL_Task_ImportUnForce;
                        }
                        else
                        {
                            MessageBox.Show("请选择一个有效的数据文件!");
                            return;
                        }
                    }
                    else { return; }
                }

                //控制是否通过网络获取任务信息
                FormDataUpdate _FormDataUpdate = new 
                    FormDataUpdate(_opType);

                //设置线路数据包的操作类型
                if (_opType == EDataOperaType.LOCAL_Task_ImportForce || _opType == EDataOperaType.LOCAL_Task_ImportUnForce)
                {
                    // Only the two file-import types need a path; FileNames[0] is the single file
                    // picked, since the picker is not set to multi-select.
                    _FormDataUpdate._LocalFileName = this.openFileDialog1.FileNames[0];
                }

                // ShowDialog blocks until the update dialog closes; any result other than OK
                // leaves the log and the tree unchanged.
                DialogResult _dr1 = _FormDataUpdate.ShowDialog();
                if (_dr1 == DialogResult.OK)
                {
                    // The lines are copied before Dispose because the dialog's text box goes away
                    // with it.
                    txtLogs.Lines = _FormDataUpdate.txtLogs.Lines;
                    _FormDataUpdate.Dispose();

                    //刷新任务列表
                    this.RefreshTree(int.Parse(this.m_BizNavClassID));
                }
        }

        /// <summary>
        /// 关闭当前窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Dispose();
        }             

        /// <summary>
        /// 清空Lbl，重置状态栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblwarn_Click(object sender, EventArgs e)
        {
            // The reset happens only when the bar is full (Value equals Maximum, 200); a click on
            // a partial bar does nothing.
            if (this.ProgressBar1.Value == this.ProgressBar1.Maximum)
            {
                this.ProgressBar1.Value = 0;
                this.txtLogs.Text = "导入日志 :";
            }
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadionBtn_CheckChanged(object sender, EventArgs e)
        {
            // Both mode buttons share this handler, and it fires on uncheck as well as check, so
            // it reads cbxAutoImp instead of sender to pick the text.
            if (this.cbxAutoImp.Checked == true)
                this.lblTips.Text = "自动获取，自动获取并更新当前最新任务相关信息";
            else
                this.lblTips.Text = "自定义获取，您可以手工方式,指定获取并更新特定的任务信息";
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxOnline_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by the two source buttons: exactly one option group is enabled and one
            // picture shown, so the online options cannot be changed in file mode.
            if (this.cbxOnline.Checked == true)
            {
                this.gbxImpOption.Enabled = true;
                this.grpOffLine.Enabled = false;
                this.pbxOnline.Visible = true;
                this.pbxOffLine.Visible = false;
            }
            else
            {
                this.gbxImpOption.Enabled = false;
                this.grpOffLine.Enabled = true;
                this.pbxOnline.Visible = false;
                this.pbxOffLine.Visible = true;
            }
        }

        /// <summary>
        /// 选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxForceImp_CheckedChanged(object sender, EventArgs e)
        {
            // Shared by the force and normal buttons; reading cbxForceImp gives the right text
            // whichever one raised the event.
            if (this.cbxForceImp.Checked == true)
            {
                this.lblTipOffLine.Text = "强制导入，将覆盖当前数据库中某些已存在任务相关信息";
            }
            else
            {
                this.lblTipOffLine.Text = "非强制导入，某些已存在的任务信息将不会被写入数据库";
            }
        }

        #endregion


        /// <summary>
        /// This value stands until Load reads a BizNavClassID from the tree node's tag.
        /// </summary>
        private string m_BizNavClassID = "-1";

    }
}
