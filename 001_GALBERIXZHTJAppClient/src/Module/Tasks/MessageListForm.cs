/*
 * Shows the task messages addressed to the logged-in user's organization in a DevExpress grid, and
 * lets the user filter them, open them and mark them as read. On load the form reads the user and
 * picks the SQL dialect from the database type. It then builds two fixed query strings, one for
 * unread and one for all messages, and fills the grid with the unread set. Every later refresh
 * goes through SetData with one of those two strings. Function buttons are dispatched by name in
 * OnFunControlClickEvent, while the context menu and double-click call their handlers directly.
 * Marking as read and fetching new messages both reload the unread list, while closing the detail
 * dialog with OK reloads all messages.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using RALVAZA.Windows;
using RALVAZA.Windows.Entity;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.Module.ClassTree.Functions;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Module;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using DevExpress.XtraGrid.Views.Grid;

namespace GALBERIX.ZHTJ.AppClient.Module.Tasks
{
    /// <summary>
    /// 消息列表窗口。
    /// </summary>
    public class MessageListForm : RALVAZA.Windows.DataTree.AbstractDataWindow
    {
        #region 变量定义.
        /// <summary>
        /// Set once in the load handler from the connection's database type, and selects which SQL
        /// dialect CreatSQL emits.
        /// </summary>
        private ClientType m_ClientType;
        /// <summary>
        /// Logged-in user, set on load; its connection string and organization ID feed SetData,
        /// CreatSQL and the whole-organization update in MarkAsRead.
        /// </summary>
        WinUser m_User = null;
        /// <summary>
        /// Holds the last query result; SetData replaces it on each load and binds its first table
        /// to the grid.
        /// </summary>
        DataSet m_DataSet = null;
        /// <summary>
        /// Both query strings are built once on load with the organization ID already substituted,
        /// so later refreshes reuse them unchanged.
        /// </summary>
        string m_SQL_Unread = "";
        string m_SQL_All = "";
        /// <summary>
        /// Stays "-1" unless the form was opened from a tree node whose tag is a TreeNodeInfo; it
        /// is later parsed with int.Parse to refresh the tree, so it must hold an integer string.
        /// </summary>
        string m_BizNavClassID = "-1";
        #endregion
        #region 构造函数.
        public MessageListForm()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }
        #endregion
        #region 相关事件.
        /// <summary>
        /// 窗口加载事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessageListForm_Load(object sender, EventArgs e)
        {
            // Columns keep their own widths instead of being squeezed to the grid width, so the
            // fixed widths of 110 and the best-fit in SetData take effect.
            this.devgrTaskList.OptionsView.ColumnAutoWidth = false;
            //去掉单击时，控件显示虚线框
            this.devgrTaskList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.devgrTaskList.FocusRectStyle = DrawFocusRectStyle.RowFocus;//去掉单击时，列会显示虚线框
            this.devgrTaskList.OptionsFilter.AllowFilterEditor = false;
            this.devgrTaskList.OptionsFilter.AllowColumnMRUFilterList =false;//表示启用或是禁用每个列的筛选下拉列表
            this.devgrTaskList.OptionsFilter.AllowMRUFilterList = false;//如果能，最近使用的过滤是否应当每个列
            this.devgrTaskList.OptionsFilter.ShowAllTableValuesInFilterPopup = false;//是否表中所有列值应该显示在筛选下拉列表中

            this.devgrTaskList.OptionsFilter.AllowFilterEditor = true;
            this.devgrTaskList.OptionsFilter.AllowColumnMRUFilterList = true; //表示启用或是禁用每个列的筛选下拉列表
            this.devgrTaskList.OptionsFilter.AllowMRUFilterList = true;//如果能，最近使用的过滤是否应当每个列
            this.devgrTaskList.OptionsFilter.ShowAllTableValuesInFilterPopup = true;//是否表中所有列值应该显示在筛选下拉列表中
            // The auto-filter row above the data lets the user filter each column by typing into
            // it.
            this.devgrTaskList.OptionsView.ShowAutoFilterRow = true;
            
            this.devgrTaskList.OptionsBehavior.Editable = false;//以上几条属性设置会让单元格整体页面变为绿色，此条设置将单元格变为白色，且不可修改
            // Multiple row selection feeds the "mark selected as read" item, which collects every
            // selected row; the double-click handler uses only the first one.
            this.devgrTaskList.OptionsSelection.MultiSelect = true;//支持多选
            this.devgrTaskList.OptionsSelection.MultiSelectMode = GridMultiSelectMode.RowSelect;

            // The context menu holds the two mark-as-read items and is attached to the whole grid
            // control.
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;

            m_DataSet = new DataSet();
            // Order matters: m_User must be set before GetClientType reads its connection string,
            // and m_ClientType before CreatSQL switches on it.
            m_User = LoginUser.CreateInstance();
            m_ClientType = GetClientType();
            m_SQL_Unread = CreatSQL(EMessageState.Unread );
            m_SQL_All = CreatSQL(EMessageState.All);
            SetData(m_SQL_Unread);

            // Read after the first load, so the tree node only affects the tree refresh that
            // follows fetching messages.
            if (m_TreeNode != null && m_TreeNode.Tag != null)
            {
                TreeNodeInfo nodeInfo = m_TreeNode.Tag as TreeNodeInfo;
                if (nodeInfo != null)
                    m_BizNavClassID = nodeInfo.BizNavClassID;
            }
        }

        /// <summary>
        /// Runs the given query on a connection from ConnectionPool for the user's connection
        /// string, fills in placeholder titles and binds the first table to the grid. If the query
        /// fails, the exception text is shown and the grid is not rebound. The connection is
        /// disposed in the finally block on both paths.
        /// </summary>
        private void SetData( string SQL)
        {
            Database db = null;
            try
            {
                db = ConnectionPool.getBaseInstance(m_User.DbConnString) ;
                m_DataSet = db.ExecuteDataset(SQL);
                // Messages whose task row is missing, where the left join yields a NULL title, or
                // whose title is empty get the placeholder text; the double-click handler compares
                // against the same string, so the two must stay identical.
                foreach (DataRow dr in m_DataSet.Tables[0].Rows)
                {
                    if (dr["TaskTitle"] == System.DBNull.Value || dr["TaskTitle"].ToString() == "")
                        dr["TaskTitle"] = "任务未获取";
                }
                dataGridView1.DataSource = m_DataSet.Tables[0];
                // Best-fit sizing is limited to results of 200 rows or fewer; for example, 150
                // rows resize the columns, while 250 rows keep their current widths.
                if(m_DataSet.Tables[0].Rows.Count <= 200)
                    this.devgrTaskList.BestFitColumns();

            }
            catch (Exception ex)
            {
                MessageBox.Show("初始化数据失败！原因：" + ex.ToString(), "提示", MessageBoxButtons.OK);
            }
            finally
            {
                if (null != db)
                    db.Dispose();
            }
        }
        /// <summary>
        /// 依据当前数据库类型确定客户端类型。
        /// </summary>
        /// <returns></returns>
        public ClientType GetClientType()
        {
            Database db = null;
            db = ConnectionPool.getBaseInstance(m_User.DbConnString);
            ClientType type = ClientType.Sqlserver;
            // Maps the numeric database type: 1 gives Sqlserver, 0 gives Access, and any other
            // value keeps the Sqlserver default set just before the switch.
            switch ((int)db.DataBaseType)
            {
                case 1:
                    type = ClientType.Sqlserver;
                    break;
                case 0:
                    type = ClientType.Access;
                    break;
            }
            db = null;
            return type;
        }
        /// <summary>
        /// 依据使用方式创建SQL。
        /// 2011-4-29修改：查询时不考虑按消息细节编号去重，因为一个任务可能中途被退回，所以不考虑重复。
        /// </summary>
        /// <param name="state">消息状态。</param>
        /// <returns></returns>
        private string CreatSQL( EMessageState state)
        {
            StringBuilder sb = new StringBuilder();
            // Both dialects produce the same column aliases, which must match the grid columns'
            // FieldName values and the TaskTitle and UrgentMsgNum lookups elsewhere in the form.
            switch (m_ClientType)
            {

                case ClientType.Sqlserver:
                    #region 创建消息SQL，SQLserver。
                    // Every join is a left join, so a message still appears when its task,
                    // organization, status, viewer or detail row is absent; those columns then
                    // come back NULL.
                    sb.Append("SELECT tbTaskMsgInfo.UrgentMsgNum, ");
                    sb.Append("      CASE tbTaskMsgInfo.IsLooked WHEN '1' THEN '是' ELSE '否' END AS IsLooked, ");
                    sb.Append("      Sys_UserDef.UserName, tbTaskInfo.EndDate, ");
                    sb.Append("      tbTaskAcceptStatusDic.AcceptStatusName AS AcceptStatus, ");
                    sb.Append("      tbTaskMsgInfo.TaskMsgDetailNum, Sys_OrganClass.ClassName AS nextAcceptOrg, ");
                    sb.Append("      tbTaskMsgDetailInfo.TaskMsgInfo AS TaskMsg, tbTaskInfo.Title AS TaskTitle, ");
                    sb.Append("      Sys_OrganClass_1.ClassName AS CurrAcceptOrg ");
                    sb.Append("FROM tbTaskMsgInfo LEFT OUTER JOIN ");
                    sb.Append("      tbTaskOrganInfo ON ");
                    sb.Append("      tbTaskOrganInfo.TaskOrganID = tbTaskMsgInfo.TaskOrganID LEFT OUTER JOIN ");
                    // Sys_OrganClass is joined twice: the alias Sys_OrganClass_1 resolves the
                    // current accepting organization and the unaliased table resolves the next
                    // accepting organization.
                    sb.Append("      Sys_OrganClass Sys_OrganClass_1 ON ");
                    sb.Append("      Sys_OrganClass_1.OrganClassID = tbTaskOrganInfo.AcceptOrganID LEFT OUTER JOIN ");
                    sb.Append("      Sys_OrganClass ON ");
                    sb.Append("      tbTaskOrganInfo.NextAcceptOrganID = Sys_OrganClass.OrganClassID LEFT OUTER JOIN ");
                    sb.Append("      Sys_UserDef ON ");
                    sb.Append("      tbTaskMsgInfo.LookedUser = Sys_UserDef.UserID LEFT OUTER JOIN ");
                    sb.Append("      tbTaskInfo ON tbTaskOrganInfo.TaskInfoID = tbTaskInfo.TaskInfoID LEFT OUTER JOIN ");
                    sb.Append("      tbTaskAcceptStatusDic ON ");
                    sb.Append("      tbTaskOrganInfo.AcceptStatusNum = tbTaskAcceptStatusDic.AcceptStatusNum LEFT OUTER JOIN ");   //使用左边立即联接没有什么问题。
                    sb.Append("      tbTaskMsgDetailInfo ON ");
                    sb.Append("      tbTaskMsgInfo.TaskMsgDetailNum = tbTaskMsgDetailInfo.TaskMsgDetailNum ");
                    // {0} is a format placeholder filled with the user's organization ID at the
                    // end of this method, and the state condition is appended after it.
                    sb.Append("WHERE (tbTaskMsgInfo.ReceiveManageOrganID = {0})  ");   //使用左边立即联接没有什么问题。
                    break;
                #endregion
                case ClientType.Access:
                    #region 创建消息SQL，ACCESS。
                    // Access accepts several joins only when each one is nested in parentheses,
                    // and it uses IIf where the SQL Server branch uses CASE.
                    sb.Append("SELECT tbTaskMsgInfo.UrgentMsgNum, IIf([tbTaskMsgInfo.IsLooked] = 1, '是', '否')  ");
                    sb.Append("      AS IsLooked, Sys_UserDef.UserName, ");
                    sb.Append("      tbTaskInfo.EndDate, tbTaskAcceptStatusDic.AcceptStatusName as AcceptStatus, ");
                    sb.Append("      tbTaskMsgInfo.TaskMsgDetailNum, Sys_OrganClass.ClassName AS NextAcceptOrg, ");
                    sb.Append("      tbTaskInfo.Title  as TaskTitle, ");
                    sb.Append("      tbTaskMsgDetailInfo.TaskMsgInfo AS TaskMsg, Sys_OrganClass_1.ClassName AS CurrAcceptOrg ");
                    sb.Append("FROM (((((((tbTaskMsgInfo LEFT JOIN ");   //使用左边立即联接没有什么问题。
                    sb.Append("      tbTaskOrganInfo ON tbTaskMsgInfo.TaskOrganID = tbTaskOrganInfo.TaskOrganID) ");
                    sb.Append("      LEFT JOIN ");
                    sb.Append("      Sys_UserDef ON tbTaskMsgInfo.LookedUser = Sys_UserDef.UserID) LEFT JOIN  ");
                    sb.Append("      tbTaskInfo ON tbTaskOrganInfo.TaskInfoID = tbTaskInfo.TaskInfoID) LEFT JOIN ");
                    sb.Append("      tbTaskAcceptStatusDic ON  ");
                    sb.Append("      tbTaskOrganInfo.AcceptStatusNum = tbTaskAcceptStatusDic.AcceptStatusNum) LEFT  ");
                    sb.Append("      JOIN  ");
                    sb.Append("      Sys_OrganClass ON  ");
                    sb.Append("      tbTaskOrganInfo.NextAcceptOrganID = Sys_OrganClass.OrganClassID) LEFT JOIN ");
                    sb.Append("      tbTaskMsgDetailInfo ON  ");
                    sb.Append("      tbTaskMsgInfo.TaskMsgDetailNum = tbTaskMsgDetailInfo.TaskMsgDetailNum) LEFT  ");
                    sb.Append("      JOIN ");
                    sb.Append("      Sys_OrganClass AS Sys_OrganClass_1 ON  ");
                    sb.Append("      Sys_OrganClass_1.OrganClassID = tbTaskOrganInfo.AcceptOrganID) ");
                    sb.Append("WHERE   (tbTaskMsgInfo.ReceiveManageOrganID = {0} )");
                    break;
                #endregion
            }
            // The state only adds a condition to the WHERE clause; All adds nothing, so every
            // message for the organization is returned.
            switch (state)
            {
                case EMessageState.Unread:
                    // NULL has to be tested separately, because in SQL a comparison with NULL is
                    // not true, and messages never marked would otherwise drop out of the unread
                    // list.
                    sb.Append(" and (tbTaskMsgInfo.IsLooked <> 1  OR tbTaskMsgInfo.IsLooked IS NULL) ");
                    break;
                case EMessageState.Read:
                    sb.Append(" and (tbTaskMsgInfo.IsLooked = 1) ");
                    break;
                case EMessageState.All:
                    break;
            }

            // The SQL text must contain no other braces, since string.Format would treat them as
            // placeholders. Example: with OrganID 12 and Unread, the clause reads
            // ReceiveManageOrganID = 12 and (IsLooked <> 1 OR IsLooked IS NULL).
            string sql = string.Format(sb.ToString(), m_User.OrganID);
            return sql;
        }
        /// <summary>
        /// 为当条任务傲视任务详细界面，的双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridViewDouble_Click(object sender, EventArgs e)
        {
            // Only the first selected row handle is used; when several rows are selected, the
            // others are ignored.
            int[] selectRowIndex = this.devgrTaskList.GetSelectedRows();
            if (selectRowIndex.Length > 0 && selectRowIndex[0] > -1)
            {

                DataRow dtRow =this.devgrTaskList.GetDataRow(selectRowIndex[0]);
                // The warning only informs the user: the detail dialog still opens for the row
                // afterwards.
                if (dtRow["TaskTitle"] == System.DBNull.Value || dtRow["TaskTitle"].ToString() == "任务未获取")
                {
                    MessageBox.Show("该条消息对应的任务在本地数据库中不存在，\n请从任务获取或任务导入模块导入最新的任务数据");
                }
                MessageDetail detail = new MessageDetail(dtRow);


                // After OK the grid reloads all messages, whatever filter was shown before.
                if (detail.ShowDialog() == DialogResult.OK )
                {
                    SetData(m_SQL_All);
                    detail.Dispose();
                }
            }
        }
        
        #endregion
        #region 菜单.
        #region OnFunControlClickEvent

        /// <summary>
        /// 实例化系统菜单的某些功能。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            // The base handler runs first. The sender must then be a ToolStripButton, since the
            // cast throws otherwise. Its upper-cased Name picks the action; for example, a button
            // named "ViewAllMsg" matches VIEWALLMSG. Names not listed do nothing further here.
            base.OnFunControlClickEvent(sender, e);
            ToolStripButton btn = (ToolStripButton)sender;

            switch (btn.Name.ToUpper())
            {
                case "CLOSE":
                    btnClose_Click(sender, e);
                    break;
                case "VIEWALLMSG":
                    btnViewAllMsg_Click(sender, e);
                    break;
                case "VIEWUNREADMSG":
                    btnViewUnReadMsg_Click(sender, e);
                    break;
                case "GETLATESTMSG":
                    btnGetLatestMsg_Click(sender, e);
                    break;

            }
        }

        /// <summary>
        /// 关闭窗口。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 查看所有消息。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnViewAllMsg_Click(object sender, EventArgs e)
        {
            SetData( m_SQL_All);

        }
        /// <summary>
        /// 查看未读消息。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnViewUnReadMsg_Click(object sender, EventArgs e)
        {
            SetData(m_SQL_Unread);
        }
        /// <summary>
        /// 获取最新消息的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnGetLatestMsg_Click(object sender, EventArgs e)
        {
            // Fetching needs the network flag on the login user; without it the method stops
            // before asking for confirmation.
            if (LoginUser.CreateInstance().NetConnect == false)
            {
                MessageBox.Show("当前网络连接不可用!请检查internet连接或web服务器连接字符串是否正确");
                return;
            }
            if (MessageBox.Show("通过网络交互数据可能需要较长时间,您是否继续？", "提示", MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            // FormDataUpdate in ReceiveMsg mode does the transfer; only an OK result reloads the
            // unread list and refreshes the tree.
            EDataOperaType operaType = EDataOperaType.ReceiveMsg ;
            FormDataUpdate dlg = new FormDataUpdate(operaType);
            DialogResult result = dlg.ShowDialog();
            if (result == DialogResult.OK)
            {
                dlg.Dispose();
                SetData( m_SQL_Unread);
                // With no tree node on load, m_BizNavClassID is still "-1", so this call becomes
                // RefreshTree(-1).
                this.RefreshTree(int.Parse(m_BizNavClassID));
            }
        }


        #endregion
        #endregion

        #region 右键节点对应操作.
        /// <summary>
        ///快捷菜单中，标记为已读状态的消息.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmBtnMaskAsReadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes no ID list: with isAll true, MarkAsRead ignores the list and updates every
            // message of the user's organization.
            MarkAsRead(null, true);
        }
        /// <summary>
        /// 按钮响应事件.将选中的状态设置为已读.
        /// </summary>
        /// <param name="sender">触发事件的控件.</param>
        /// <param name="e">事件对象.</param>
        private void cmBtnMaskAsReadSelectedToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // Collects the UrgentMsgNum of each selected row as text, and MarkAsRead parses it
            // back to a number. An empty selection makes no call.
            List<string> lstID = new List<string>();
            int[] selectRowIndex = this.devgrTaskList.GetSelectedRows();
            if (selectRowIndex.Length > 0 && selectRowIndex[0] > -1)
            {
                for (int i = 0; i < selectRowIndex.Length; i++)
                {
                    DataRow dtRow = this.devgrTaskList.GetDataRow(selectRowIndex[i]);
                    lstID.Add(dtRow["UrgentMsgNum"].ToString());
                }
            }
            if (lstID.Count > 0)
                MarkAsRead(lstID, false);
        }

        /// <summary>
        /// Sets IsLooked to 1 and records the current login user's ID as viewer, either per message
        /// number or for the whole organization. It then reloads the unread list, so the marked
        /// rows leave the grid.
        /// </summary>
        private void MarkAsRead(List<string> IDList,bool isAll)
        {
            string sql = "UPDATE tbTaskMsgInfo SET IsLooked = 1 , tbTaskMsgInfo.LookedUser = {0} where tbTaskMsgInfo.UrgentMsgNum = {1}";
            int userID = LoginUser.CreateInstance().UserID;
            Database db = null;
            try
            {
                db = WinConnectionPool.getInstance();
                if (!isAll)
                {
                    foreach (string ID in IDList)
                    {
                        long msgNum;
                        // IDs that are not whole numbers are skipped; for example, "42" runs the
                        // update for UrgentMsgNum = 42, while "abc" runs no update.
                        if (!long.TryParse(ID, out msgNum))
                            continue;
                        string execSQL = string.Format(sql, userID, msgNum);
                        db.ExecuteNonQuery(execSQL);
                    }
                }
                else
                {
                    // Whole-organization case: the filter is ReceiveManageOrganID, the same
                    // organization the list queries use.
                    db.ExecuteNonQuery(string.Format("UPDATE tbTaskMsgInfo SET IsLooked = 1,tbTaskMsgInfo.LookedUser = {0} where tbTaskMsgInfo.ReceiveManageOrganID = {1}", userID, m_User.OrganID));
                }

                SetData(m_SQL_Unread);
            }
            catch (Exception)
            {
            }
            finally
            {
                if (null != db)
                    db.Dispose();
            }
        }

        #endregion

        #region 控件成员.
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null ;
        #endregion

        #region 生成的控件初始化代码.
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the context menu, which InitializeComponent creates with it, so
            // disposing the container releases the menu.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GALBERIX.ZHTJ.AppClient.Module.Tasks.MessageListForm));
            this.repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.dataGridView1 = new DevExpress.XtraGrid.GridControl();
            this.devgrTaskList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.UrgentMsgNum = new DevExpress.XtraGrid.Columns.GridColumn();
            this.TaskMsgDetailNum = new DevExpress.XtraGrid.Columns.GridColumn();
            this.TaskTitle = new DevExpress.XtraGrid.Columns.GridColumn();
            this.EndDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.CurrAcceptOrg = new DevExpress.XtraGrid.Columns.GridColumn();
            this.AcceptStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.NextAcceptOrg = new DevExpress.XtraGrid.Columns.GridColumn();
            this.UserName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.IsLooked = new DevExpress.XtraGrid.Columns.GridColumn();
            this.TaskMsg = new DevExpress.XtraGrid.Columns.GridColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnClose = new System.Windows.Forms.ToolStripButton();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.cmBtnMaskAsReadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cmBtnMaskAsReadSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.devgrTaskList)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // repositoryItemCheckEdit1
            // 
            this.repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // dataGridView1
            // 
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // dataGridView1.EmbeddedNavigator
            // 
            this.dataGridView1.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.dataGridView1.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.dataGridView1.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.dataGridView1.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.dataGridView1.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.dataGridView1.EmbeddedNavigator.Name = "";
            this.dataGridView1.EmbeddedNavigator.TextStringFormat = "{1} 条记录中的第 {0} 条";
            this.dataGridView1.Location = new System.Drawing.Point(0, 37);
            this.dataGridView1.MainView = this.devgrTaskList;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEdit1});
            this.dataGridView1.Size = new System.Drawing.Size(846, 425);
            this.dataGridView1.TabIndex = 3;
            this.dataGridView1.UseEmbeddedNavigator = true;
            this.dataGridView1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.devgrTaskList});
            this.dataGridView1.DoubleClick += new System.EventHandler(this.DataGridViewDouble_Click);
            // 
            // devgrTaskList
            // 
            this.devgrTaskList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.UrgentMsgNum,
            this.TaskMsgDetailNum,
            this.TaskTitle,
            this.EndDate,
            this.CurrAcceptOrg,
            this.AcceptStatus,
            this.NextAcceptOrg,
            this.UserName,
            this.IsLooked,
            this.TaskMsg});
            this.devgrTaskList.GridControl = this.dataGridView1;
            this.devgrTaskList.Name = "devgrTaskList";
            // 
            // UrgentMsgNum
            // 
            this.UrgentMsgNum.Caption = "消息编号";
            this.UrgentMsgNum.FieldName = "UrgentMsgNum";
            this.UrgentMsgNum.Name = "UrgentMsgNum";
            // 
            // TaskMsgDetailNum
            // 
            this.TaskMsgDetailNum.Caption = "详细消息编号";
            this.TaskMsgDetailNum.FieldName = "TaskMsgDetailNum";
            this.TaskMsgDetailNum.Name = "TaskMsgDetailNum";
            // 
            // TaskTitle
            // 
            this.TaskTitle.Caption = "任务名称";
            this.TaskTitle.FieldName = "TaskTitle";
            this.TaskTitle.Name = "TaskTitle";
            this.TaskTitle.Visible = true;
            this.TaskTitle.VisibleIndex = 0;
            // 
            // EndDate
            // 
            this.EndDate.Caption = "任务截止日期";
            this.EndDate.FieldName = "EndDate";
            this.EndDate.Name = "EndDate";
            this.EndDate.Visible = true;
            this.EndDate.VisibleIndex = 1;
            this.EndDate.Width = 110;
            // 
            // CurrAcceptOrg
            // 
            this.CurrAcceptOrg.Caption = "当前受理机构";
            this.CurrAcceptOrg.FieldName = "CurrAcceptOrg";
            this.CurrAcceptOrg.Name = "CurrAcceptOrg";
            this.CurrAcceptOrg.Visible = true;
            this.CurrAcceptOrg.VisibleIndex = 2;
            this.CurrAcceptOrg.Width = 110;
            // 
            // AcceptStatus
            // 
            this.AcceptStatus.Caption = "受理状态";
            this.AcceptStatus.FieldName = "AcceptStatus";
            this.AcceptStatus.Name = "AcceptStatus";
            this.AcceptStatus.Visible = true;
            this.AcceptStatus.VisibleIndex = 3;
            // 
            // NextAcceptOrg
            // 
            this.NextAcceptOrg.Caption = "待受理机构";
            this.NextAcceptOrg.FieldName = "NextAcceptOrg";
            this.NextAcceptOrg.Name = "NextAcceptOrg";
            this.NextAcceptOrg.Visible = true;
            this.NextAcceptOrg.VisibleIndex = 4;
            // 
            // UserName
            // 
            this.UserName.Caption = "查看人";
            this.UserName.FieldName = "UserName";
            this.UserName.Name = "UserName";
            this.UserName.Visible = true;
            this.UserName.VisibleIndex = 5;
            // 
            // IsLooked
            // 
            this.IsLooked.Caption = "是否查看";
            this.IsLooked.FieldName = "IsLooked";
            this.IsLooked.Name = "IsLooked";
            this.IsLooked.Visible = true;
            this.IsLooked.VisibleIndex = 6;
            // 
            // TaskMsg
            // 
            this.TaskMsg.Caption = "TaskMsg";
            this.TaskMsg.FieldName = "TaskMsg";
            this.TaskMsg.Name = "TaskMsg";
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnClose});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(846, 37);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnClose
            // 
            this.btnClose.Image = ((System.Drawing.Image)(resources.GetObject("btnClose.Image")));
            this.btnClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(35, 34);
            this.btnClose.Text = "关闭";
            this.btnClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cmBtnMaskAsReadToolStripMenuItem,
            this.cmBtnMaskAsReadSelectedToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(195, 70);
            // 
            // cmBtnMaskAsReadToolStripMenuItem
            // 
            this.cmBtnMaskAsReadToolStripMenuItem.Name = "cmBtnMaskAsReadToolStripMenuItem";
            this.cmBtnMaskAsReadToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cmBtnMaskAsReadToolStripMenuItem.Text = "全部标记为已读";
            this.cmBtnMaskAsReadToolStripMenuItem.Click += new System.EventHandler(this.cmBtnMaskAsReadToolStripMenuItem_Click);
            // 
            // cmBtnMaskAsReadSelectedToolStripMenuItem
            // 
            this.cmBtnMaskAsReadSelectedToolStripMenuItem.Name = "cmBtnMaskAsReadSelectedToolStripMenuItem";
            this.cmBtnMaskAsReadSelectedToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.cmBtnMaskAsReadSelectedToolStripMenuItem.Text = "选中的消息标记为已读";
            this.cmBtnMaskAsReadSelectedToolStripMenuItem.Click += new System.EventHandler(this.cmBtnMaskAsReadSelectedToolStripMenuItem_Click);
            // 
            // MessageListForm
            // 
            this.ClientSize = new System.Drawing.Size(846, 462);
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.toolStrip1);
            this.DoubleBuffered = true;
            this.FunControlsParent = this.toolStrip1;
            this.Name = "MessageListForm";
            this.Load += new System.EventHandler(this.MessageListForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.devgrTaskList)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

   


        /// <summary>
        /// A DevExpress GridControl despite its name; devgrTaskList is its main view and holds the
        /// columns, selection and filter settings used in code.
        /// </summary>
        private DevExpress.XtraGrid.GridControl dataGridView1;
        private DevExpress.XtraGrid.Views.Grid.GridView devgrTaskList;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnClose;
        /// <summary>
        /// UrgentMsgNum, TaskMsgDetailNum and TaskMsg are never made visible, so they stay hidden
        /// while their values remain in each row for GetDataRow.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn UrgentMsgNum;
        private DevExpress.XtraGrid.Columns.GridColumn TaskMsgDetailNum;
        private DevExpress.XtraGrid.Columns.GridColumn TaskTitle;
        private DevExpress.XtraGrid.Columns.GridColumn EndDate;
        private DevExpress.XtraGrid.Columns.GridColumn CurrAcceptOrg;
        private DevExpress.XtraGrid.Columns.GridColumn AcceptStatus;
        private DevExpress.XtraGrid.Columns.GridColumn NextAcceptOrg;
        private DevExpress.XtraGrid.Columns.GridColumn UserName;
        private DevExpress.XtraGrid.Columns.GridColumn IsLooked;
        private DevExpress.XtraGrid.Columns.GridColumn TaskMsg;
        private DevExpress.XtraEditors.ControlNavigator controlNavigator1;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem cmBtnMaskAsReadToolStripMenuItem;
        private ToolStripMenuItem cmBtnMaskAsReadSelectedToolStripMenuItem;
    }
}
