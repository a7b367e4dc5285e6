using System;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;

namespace GALBERIX.ZHTJ.AppClient.Module.TaskManage
{
    /// <summary>
    /// 任务列表窗体：按导航节点(导航编号、任务分类、任务)与用户的数据权限读取任务列表，
    /// 显示在窗体的表格控件中(由子类的设计器加入)，功能按钮在窗体的工具栏上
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

        /// <summary>
        /// 任务列表
        /// </summary>
        public DataSet TaskList { get; private set; }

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
                TaskListManage.InitProperty(m_TreeNode, ref strBizNavClassID, ref strTaskClassID, ref strTaskInfoID, ref sendType);
                TaskListManage.SetUserFilter(db, user, strBizNavClassID, strTaskClassID, ref strOrganSQL, ref strTaskClassSQL, ref strFilterSQL);
                DataSet ds;
                int iDataCount;
                TaskListManage.GetData(db, user, strTaskClassID, strTaskInfoID, strOrganSQL, strTaskClassSQL, strFilterSQL, out ds, out iDataCount);
                TaskList = ds;
                lblTaskCount.Text = string.Format("共 {0} 条任务", iDataCount);
                foreach (Control c in Controls)
                {
                    DevExpress.XtraGrid.GridControl grid = c as DevExpress.XtraGrid.GridControl;
                    if (grid != null && ds != null)
                    {
                        grid.DataSource = ds.Tables[0];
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

        private void TaskListForm_Load(object sender, EventArgs e)
        {
            RefreshTaskList();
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
            this.ssTaskList.ResumeLayout(false);
            this.ssTaskList.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
