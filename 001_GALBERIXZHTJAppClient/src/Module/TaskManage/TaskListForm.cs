/*
 * Base data window for task lists whose grid is supplied by subclasses. RefreshTaskList derives
 * navigation values from m_TreeNode, builds user filters, loads the tasks and binds them to the
 * first DevExpress grid among the form's direct controls; it runs on every activation. On load
 * each such grid gets a double-click handler that opens every form of the selected
 * task-organization row in turn, editing its first stored record or creating a new one.
 */
using System;
using System.Data;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using RALVAZA.Base.DataAccess;
using RALVAZA.SystemFrame;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using GALBERIX.ZHTJ.Lib.Module.Tasks;

namespace GALBERIX.ZHTJ.AppClient.Module.TaskManage
{
    /// <summary>
    /// 任务列表窗体：按导航节点(导航编号、任务分类、任务)与用户的数据权限读取任务列表，
    /// 显示在窗体的表格控件中(由子类的设计器加入)，功能按钮在窗体的工具栏上；
    /// 每次激活窗体时重读列表，双击任务行填报该申报单位的任务报表
    /// </summary>
    public class TaskListForm : AbstractDataWindow
    {
        protected ToolStrip tsTaskList;
        protected StatusStrip ssTaskList;
        protected ToolStripStatusLabel lblTaskCount;

        public TaskListForm()
        {
            InitializeComponent();
        }

        #region 读取任务列表
        /// <summary>
        /// 按导航节点读取任务列表并显示
        /// </summary>
        public void RefreshTaskList()
        {
            string strBizNavClassID = "", strTaskClassID = "", strTaskInfoID = "";
            string strOrganSQL = "", strTaskClassSQL = "", strFilterSQL = "";
            ETaskSendType sendType = ETaskSendType.AllTask;
            WinUser user = LoginUser.CreateInstance();
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                // The ref values start empty; InitProperty fills them from the node, and
                // SetUserFilter turns them into SQL fragments that GetData applies together with
                // the user's data permissions.
                TaskListManage.InitProperty(m_TreeNode, ref strBizNavClassID, ref strTaskClassID, ref strTaskInfoID, ref sendType);
                TaskListManage.SetUserFilter(db, user, strBizNavClassID, strTaskClassID, ref strOrganSQL, ref strTaskClassSQL, ref strFilterSQL);
                DataSet ds;
                int iDataCount;
                TaskListManage.GetData(db, user, strTaskClassID, strTaskInfoID, strOrganSQL, strTaskClassSQL, strFilterSQL, out ds, out iDataCount);
                // The count label is updated even when no data set comes back.
                lblTaskCount.Text = string.Format("共 {0} 条任务", iDataCount);
                // Only the first GridControl among the direct children is bound; grids nested in
                // panels are not searched.
                foreach (Control c in Controls)
                {
                    DevExpress.XtraGrid.GridControl grid = c as DevExpress.XtraGrid.GridControl;
                    if (grid != null && ds != null)
                    {
                        grid.DataSource = ds.Tables[0];
                        // 不可编辑：双击单元格打开任务行，而不是编辑单元格
                        ((GridView)grid.MainView).OptionsBehavior.Editable = false;
                        break;
                    }
                }
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        private void TaskListForm_Activated(object sender, EventArgs e)
        {
            // Activated fires each time the window regains focus, so closing a report dialog shows
            // fresh status; every refresh opens and disposes its own connection.
            RefreshTaskList();
        }
        #endregion

        #region 填报
        private void TaskListForm_Load(object sender, EventArgs e)
        {
            // Handlers are attached once on Load, so a grid added later is not wired for
            // double-click.
            foreach (Control c in Controls)
            {
                if (c is GridControl)
                    c.DoubleClick += new EventHandler(Grid_DoubleClick);
            }
        }

        /// <summary>
        /// 打开所选任务行(申报单位)的各张任务报表：已有记录时修改该记录，没有时新增
        /// </summary>
        private void Grid_DoubleClick(object sender, EventArgs e)
        {
            GridView view = ((GridControl)sender).MainView as GridView;
            // With no grid view or no selected row nothing opens.
            int[] rows = view == null ? new int[0] : view.GetSelectedRows();
            if (rows.Length == 0)
                return;
            // Only the first selected row is used.
            DataRow task = view.GetDataRow(rows[0]);
            Database db = WinConnectionPool.getInstance();
            try
            {
                EDataBaseType kind = DB.Kind(db);
                // Joins the organization's task forms to their form definitions and business
                // views, ordered by TaskFormInfoID, so the forms open in that fixed order.
                DataSet forms = db.ExecuteDataset("SELECT F.FORM_ID, F.BizView_ID, F.Form_XML, B.BizView_NAME, O.TaskFormStorePKID"
                    + " FROM ((tbTaskOrganFormInfo O INNER JOIN tbTaskFormInfo T ON O.TaskFormInfoID = T.TaskFormInfoID)"
                    + " INNER JOIN Sys_FormDef F ON T.TaskFormID = F.FORM_ID) INNER JOIN Sys_BizViewDef B ON F.BizView_ID = B.BizView_ID"
                    + " WHERE O.TaskOrganID = @TaskOrganID ORDER BY T.TaskFormInfoID",
                    ReflectionHelper.GetSqlParameterArray(new object[] { task["TaskOrganID"] }, new string[] { "TaskOrganID" }, kind));
                foreach (DataRow dr in forms.Tables[0].Rows)
                {
                    TaskFormDef def = new TaskFormDef();
                    def.TaskFormID = dr["FORM_ID"].ToString();
                    def.BizViewID = dr["BizView_ID"].ToString();
                    def.FormXML = dr["Form_XML"].ToString();
                    def.TaskFormStorePKID = dr["TaskFormStorePKID"].ToString();
                    // The view's table name comes from the row, and records are matched by the
                    // store key. Example: rows with FieldPKID 5 and 9 open record 5 for editing;
                    // with no rows "-1" is passed for a new record.
                    DataTable record = db.ExecuteDataset("SELECT FieldPKID FROM " + dr["BizView_NAME"] + " WHERE FieldFKID = @FieldFKID ORDER BY FieldPKID",
                        ReflectionHelper.GetSqlParameterArray(new object[] { dr["TaskFormStorePKID"] }, new string[] { "FieldFKID" }, kind)).Tables[0];
                    // Each dialog is modal, so the next form opens only after the previous one
                    // closes.
                    using (AddFormRecord frm = new AddFormRecord(task["TaskInfoID"].ToString(), def, record.Rows.Count > 0 ? record.Rows[0][0].ToString() : "-1",
                        task["Title"].ToString(), task["OrganName"].ToString(), true, task["TaskOrganID"].ToString(), task["DeclareOrganID"].ToString()))
                        frm.ShowDialog(this);
                }
            }
            finally
            {
                // The connection is released after the last form closes, or when any query throws.
                db.Dispose();
            }
        }
        #endregion

        private void InitializeComponent()
        {
            this.tsTaskList = new ToolStrip();
            this.ssTaskList = new StatusStrip();
            this.lblTaskCount = new ToolStripStatusLabel();
            this.ssTaskList.SuspendLayout();
            this.SuspendLayout();
            this.tsTaskList.Name = "tsTaskList";
            this.ssTaskList.Items.Add(this.lblTaskCount);
            this.ssTaskList.Name = "ssTaskList";
            this.Controls.Add(this.tsTaskList);
            this.Controls.Add(this.ssTaskList);
            this.FunControlsParent = this.tsTaskList;
            this.Name = "TaskListForm";
            this.Text = "任务列表";
            this.Load += new EventHandler(this.TaskListForm_Load);
            this.Activated += new EventHandler(this.TaskListForm_Activated);
            this.ssTaskList.ResumeLayout(false);
            this.ssTaskList.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
