/*
 * Manages a tree of report directory groups on top of the shared class-tree form. A toolbar button
 * named designqry opens the query designer for the selected node. Deleting a group is refused
 * while it still has children, and the rename check queries the group table for a row with the
 * same name. Each of these reads the selected node's data row from m_TreeNode.Tag, so a node must
 * be selected before any of them runs.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;

using GALBERIX.ZHTJ.Lib.Properties;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Controller;

using RALVAZA.Windows.Module.ClassTree;
using RALVAZA.Windows.Module.ClassTree.Functions;
using RALVAZA.Base.DataAccess;
using RALVAZA.Dict;

namespace GALBERIX.ZHTJ.Lib.Module.TaskQuery
{
    /// <summary>
    /// 报表目录管理
    /// </summary>
    public class frmQueryDir : RALVAZA.Windows.Module.ClassTree.FormRoot
    {
        /// <summary>
        /// 组件容器
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 报表目录管理构造方法
        /// </summary>
        public frmQueryDir()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 重写工具栏按钮的事件响应
        /// </summary>
        /// <param name="sender">触发工具的对象</param>
        /// <param name="e">事件参数</param>
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            // The base handler runs first so the shared toolbar actions keep working; only the
            // extra designqry button is handled here.
            base.OnFunControlClickEvent(sender, e);

            // The sender must be a ToolStripButton, or this cast throws. The name is lowercased,
            // so any casing of designqry matches.
            ToolStripButton objTsb = (ToolStripButton)sender;
            switch (objTsb.Name.ToLower())
            {
                case "designqry":
                    QueryDesign();
                    break;

                default:
                    break;
            }
        }


        /// <summary>
        /// 报表设计工具功能实现方法
        /// </summary>
        private void QueryDesign()
        {

            //报表窗口对象
            frmQueryDesigner frmqry = new frmQueryDesigner(int.Parse(((TreeNodeInfo)m_TreeNode.Tag).NodeRow[0].ToString()));
            // Column 0 of the selected node's row must parse as an int to build the designer. The
            // designer opens maximized in the same MDI parent and shares this form's data
            // controller. Show is modeless, so this directory form stays open.
            frmqry.MdiParent = this.MdiParent;
            frmqry.WindowState = FormWindowState.Maximized;
            frmqry.OwnerDataCtrl = this.OwnerDataCtrl;
            frmqry.Show();

        }

        #region 删除节点
        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">事件参数</param>
        protected override void tsbtnDeleteGroup_Click(object sender, EventArgs e)
        {
            // CheckChild is asked first, so a group that still holds child nodes never reaches the
            // base delete.
            if (CheckChild())
            {
                MessageBox.Show("该分组不为空，请先删除子节点！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
                base.tsbtnDeleteGroup_Click(sender, e);
        }
        #endregion

        #region 重名验证

        protected override bool CheckRepeat(string TableName, string ClassNameField, string ClassName)
        {
            Database db = null;
            DataRow NodeRow = ((TreeNodeInfo)m_TreeNode.Tag).NodeRow;

            string strID = ((TreeNodeInfo)m_TreeNode.Tag).NodeRow[0].ToString();//获取当前记录ID号
            string strClass = ((TreeNodeInfo)m_TreeNode.Tag).NodeRow[8].ToString();//获取当前节点数
            try
            {
                db = WinConnectionPool.getInstance();
                // Apostrophes are doubled so the name stays a single SQL string literal.
                string safeClassName = (ClassName ?? "").Replace("'", "''");
                // With column 8 of the node row equal to 2 and column 0 equal to 15, the filter
                // reads class2ID = 15 and ClassDeep <>2.
                string strSql = "select 1 from  " + TableName + "  where " + ClassNameField + " ='" + safeClassName + "' and class" + strClass + "ID = " + strID + " and ClassDeep <>" + strClass;
                // Returns false after warning the user when the scalar parses to a positive
                // number. Any exception while connecting, querying or converting the result makes
                // the check return true instead.
                if (int.Parse(db.ExecuteScalar(strSql).ToString()) > 0)
                {
                    MessageBox.Show("该分组已经存在，请换别的分组名称！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
                else { return true; }
            }
            catch { return true; }
            finally
            {
                // The pooled connection is disposed on every exit, including the early returns
                // inside try.
                if (db != null)
                {
                    db.Dispose();
                }
            }
        }
        #endregion

        #region 资源释放

        /// <summary>
        ///  资源释放
        /// </summary>
        /// <param name="disposing">True 则释放托管资源和非托管资源 False则仅释放非托管资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region 初始化

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
        #endregion
    }
}
