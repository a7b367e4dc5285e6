/*
 * Manages the task classification tree on top of the shared class-tree form and opens task forms
 * from it. Adding a file, through its own toolbar button or the ADDTASK function button, opens the
 * task creation wizard for the selected node and then closes this form. The USERDEFRELATION button
 * opens a modal editor for the grid's current task row. Deleting a group is refused while it has
 * children, and the rename check counts same-named rows in the group table.
 */
using System;
using RALVAZA.Windows.Module.ClassTree;
using RALVAZA.Windows.Module.ClassTree.Functions;
using System.Windows.Forms;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Dict;
using System.Runtime.Remoting;
using RALVAZA.Base.Utility;
using GALBERIX.ZHTJ.Lib.Properties;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Controller;


namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    /// <summary>
    /// 任务生成管理类
    /// </summary>
    public class TaskManage : RALVAZA.Windows.Module.ClassTree.FormRoot
    {
        /// <summary>
        /// 资源清理
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 任务分类管理器构造方法
        /// </summary>
        public TaskManage()
        {
            InitializeComponent();
        }

        #region InitializeComponent
        /// <summary>
        /// tsbtnAddFile comes from the base form. Its click is wired here, so constructing this
        /// form is enough to enable it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.tsbtnAddFile.Click += new System.EventHandler(this.tsbtnAddFile_Click);
        }
        #endregion

        #region 公共事件
        #region 增加节点

        /// <summary>
        /// 创建一个任务窗体
        /// </summary>
        /// <param name="sender">触发控件</param>
        /// <param name="e">事件参数</param>
        private void tsbtnAddFile_Click(object sender, EventArgs e)
        {
            // The wizard receives the selected node both through its constructor and through
            // m_TreeNode. It opens maximized in the same MDI parent with this form's data
            // controller, and then this form closes itself.
            TaskGuidForm task = new TaskGuidForm(m_TreeNode);
            task.m_TreeNode = m_TreeNode;
            task.OwnerDataCtrl = this.OwnerDataCtrl;
            task.MdiParent = this.MdiParent;
            task.WindowState = FormWindowState.Maximized;
            task.Show();
            this.Close();
        }

        #region 检查树节点重名

        /// <summary>
        /// 检查树节点重名
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="ClassNameField">分组标识</param>
        /// <param name="ClassName">分组名</param>
        /// <returns></returns>
        protected override bool CheckRepeat(string TableName, string ClassNameField, string ClassName)
        {
            Database db = null;
            DataRow NodeRow = ((TreeNodeInfo)m_TreeNode.Tag).NodeRow;
            string strID = ((TreeNodeInfo)m_TreeNode.Tag).NodeRow[0].ToString();//获取当前记录ID号
            string strClass = ((TreeNodeInfo)m_TreeNode.Tag).NodeRow[8].ToString();//获取当前节点数

            try
            {
                db = WinConnectionPool.getInstance();
                string safeClassName = (ClassName ?? "").Replace("'", "''");
                // Apostrophes are doubled to keep the name a single SQL literal. With column 8
                // equal to 3 and column 0 equal to 7, the filter reads class3ID = 7 and ClassDeep
                // <>3.
                string strSql = "select count (*) from  " + TableName + "  where " + ClassNameField + " ='" + safeClassName + "' and class" + strClass + "ID = " + strID + " and ClassDeep <>" + strClass;

                // Returns false after warning the user when the count is positive. A zero count
                // means the name is free, and any exception while connecting, querying or parsing
                // also makes the check return true.
                if (int.Parse(db.ExecuteScalar(strSql).ToString()) > 0)
                {
                    MessageBox.Show("该分组已经存在，请换别的分组名称！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                else { return true; }
            }
            catch { return true; }
        }
        #endregion
        #endregion

        #region 删除

        /// <summary>
        /// 删除节点事件
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件参数</param>
        protected override void tsbtnDeleteGroup_Click(object sender, EventArgs e)
        {
            // Children are checked first, so a non-empty group never reaches the base delete.
            if (CheckChild())
            {
                MessageBox.Show("该分组不为空，请先删除子节点！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                base.tsbtnDeleteGroup_Click(sender, e);
        }
        #endregion
        #endregion

        /// <summary>
        /// 双击对应事件处理方法
        /// </summary>
        /// <param name="sender">控件</param>
        /// <param name="e">事件参数</param>
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            base.OnFunControlClickEvent(sender, e);

            ToolStripButton objTsb = (ToolStripButton)sender;
            // Names are uppercased before matching, so the button name's casing does not matter.
            // The cast requires the sender to be a ToolStripButton.
            switch (objTsb.Name.ToUpper())
            {
                case "ADDTASK":
                    this.tsbtnAddFile_Click(sender, e);
                    break;
                // 所选任务的用户自定义勾稽关系
                case "USERDEFRELATION":
                    // With no current grid row the button does nothing. The row is reached through
                    // its DataRowView, so the grid must be bound to data that yields DataRowView
                    // items.
                    if (dgvFile.CurrentRow != null)
                    {
                        DataRow task = ((DataRowView)dgvFile.CurrentRow.DataBoundItem).Row;
                        // The dialog is modal with this form as its owner, and the using block
                        // disposes it once it closes.
                        using (UserDefRelation frm = new UserDefRelation(task["TaskClassID"].ToString(), task["TaskInfoID"].ToString()))
                            frm.ShowDialog(this);
                    }
                    break;

                default:
                    break;
            }
        }
    }
}
