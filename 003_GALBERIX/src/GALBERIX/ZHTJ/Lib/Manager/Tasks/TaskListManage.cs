/*
 * Builds and runs task-list queries scoped to the current user's organisation. InitProperty reads
 * the navigation, task-class and task IDs from a tree node's TreeNodeInfo. SetUserFilter turns the
 * navigation ID into three SQL fragments: an organisation subquery, a task-class subquery and an
 * extra AND clause. GetDataCount, GetData, SetData and TaskSTAT splice those fragments into the
 * same join of tbTaskOrganInfo with tbTaskInfo, the dictionaries and Sys_OrganClass. Class-tree
 * subqueries come from SelectChildNodeSQL, which relies on each row storing its depth in ClassDeep
 * and an ancestor ID per level in Class{n}ID columns. The count and data methods report a failed
 * query in a message box and return a zero count or null instead of throwing.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate.UpdateHandle.TaskHandle;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.Entity;
using GALBERIX.ZHTJ.Lib.Constant;
using RALVAZA.Windows.Module.ClassTree.Functions;

namespace GALBERIX.ZHTJ.Lib.Manager.Tasks
{
    /// <summary>
    /// All members are static; an instance carries no state.
    /// </summary>
    public class TaskListManage
    {
        #region 构造函数
        public TaskListManage()
        {           
        }      
        #endregion
        /// <summary>
        /// 获得相关参数
        /// </summary>
        /// <param name="treenod"></param>
        /// <param name="sBizNavClassID"></param>
        /// <param name="sTaskClassID"></param>
        /// <param name="sTaskInfoID"></param>
        /// <param name="TaskSendType"></param>
        public static void InitProperty(TreeNode treenod,
                        ref string sBizNavClassID,ref string sTaskClassID, ref string sTaskInfoID, ref ETaskSendType TaskSendType)                         
        {
            // A null node leaves all four ref arguments untouched, so the values the caller passed
            // in (empty strings, AllTask) act as defaults.
            if (treenod != null)
            {                
                // Any Tag that is not a TreeNodeInfo gives null here, and every value then stays
                // as passed in.
                TreeNodeInfo ti = treenod.Tag as TreeNodeInfo;
                if (ti != null)
                    sBizNavClassID = ti.BizNavClassID;             
                if ((ti != null) && (ti.NodeRow != null))
                {
                    // Each ID is read only if the node row's table has that column, so a node can
                    // supply just some of the IDs. A DBNull value becomes an empty string through
                    // ToString.
                    if (ti.NodeRow.Table.Columns.Contains("TaskClassID"))
                        sTaskClassID = ti.NodeRow["TaskClassID"].ToString();

                    if (ti.NodeRow.Table.Columns.Contains("TaskInfoID"))
                        sTaskInfoID = ti.NodeRow["TaskInfoID"].ToString();

                    if (ti.NodeRow.Table.Columns.Contains("SendTypeID"))
                    {
                        // A DBNull SendTypeID is skipped, so TaskSendType keeps its incoming
                        // value.
                        if (!Convert.IsDBNull(ti.NodeRow["SendTypeID"]))
                        {
                            // The cast unboxes the column object, so it throws unless the stored
                            // value is boxed as the enum's underlying integer type.
                            TaskSendType = (ETaskSendType)(treenod.Tag as TreeNodeInfo).NodeRow["SendTypeID"];
                        }
                    }
                }
            }                 
        }

        /// <summary>
        /// 设置用户数据权限
        /// </summary>
        /// <param name="db"></param>
        /// <param name="user"></param>
        /// <param name="sBizNavClassID"></param>
        /// <param name="sTaskClassID"></param>
        /// <param name="SelectOrganClassSQL"></param>
        /// <param name="SelectTaskClassSQL"></param>
        /// <param name="FilterSQL"></param>
        public static void SetUserFilter(Database db,WinUser user, 
                                         string sBizNavClassID,                                          
                                          string sTaskClassID, ref string SelectOrganClassSQL, 
                                         ref string SelectTaskClassSQL, ref string FilterSQL)  
                                       
        {
            //已接收到接收的任务
            switch (sBizNavClassID)
            {
                //15	24	已发布任务---地区用户
                //16	49	待发布任务（上级收登单位）---地区用户
                case "24":
                // A navigation ID that matches no case leaves all three ref strings exactly as the
                // caller passed them.
                case "49":
                    {
                        // In this case the organisation fragment is the user's own OrganID rather
                        // than a subquery, so the outer DeclareOrganID IN list holds that single
                        // ID.
                        SelectOrganClassSQL = user.OrganID.ToString();//自己单位
                        SelectTaskClassSQL = SelectChildNodeSQL(db, "tbTaskClass", "TaskClassID", sTaskClassID);
                        // SelectChildNodeSQL returns an empty string when the class has no row or
                        // its lookup fails, for example when sTaskClassID is empty. An
                        // always-false subquery is substituted so an IN clause built from it still
                        // parses but matches nothing.
                        if (SelectTaskClassSQL == "")
                        {
                            SelectTaskClassSQL = "select TaskClassID from tbTaskClass where 1>2";
                        }
                        // NEXTACCEPTORGANID is compared with LoginUser.CreateInstance().OrganID,
                        // not with the user parameter, so this case also depends on the global
                        // login.
                        FilterSQL =string.Format(
                        " And ( t1.DeclareOrganID = {0}  AND t1.AcceptStatusNum = {1} AND t1.NEXTACCEPTORGANID = {2})",
                        user.OrganID,
                        2,
                        LoginUser.CreateInstance().OrganID
                        );
                        break;
                    }
                //3 10 31 已接收到的上级发布任务--地区用户
                //4 37 已接收到需要我填报任务--地区用户
                case "31":
                case "37":
                    {
                        // The subquery selects every organisation whose ancestor column at the
                        // user's depth equals the user's organisation. It becomes the
                        // DeclareOrganID IN list.
                        SelectOrganClassSQL = SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", user.OrganID.ToString());
                        if (SelectOrganClassSQL == "")
                        {
                            SelectOrganClassSQL = "select OrganClassID from Sys_OrganClass where 1>2";
                        }
                        SelectTaskClassSQL = SelectChildNodeSQL(db, "tbTaskClass", "TaskClassID", sTaskClassID);
                        if (SelectTaskClassSQL == "")
                        {
                            SelectTaskClassSQL = "select TaskClassID from tbTaskClass where 1>2";
                        }
                        // The status values are inserted as literals through the placeholders. {0}
                        // is used twice, so both the AcceptOrganID match and the DeclareOrganID
                        // exclusion use the user's OrganID.
                        FilterSQL =string.Format(
                         " And t1.AcceptOrganID = {0} and t1.DeclareOrganID <> {0} and (t1.AcceptStatusNum in ({1},{2},{3}) )",
                        
                        user.OrganID,
                        2,
                        3,
                        5);
                        // When user.DBType is true the filter above is discarded entirely. It is
                        // replaced by one keyed on NextAcceptOrganID with four status values.
                        if (user.DBType)
                        {
                            FilterSQL = string.Format(
                                 " and (t1.NextAcceptOrganID = {0}) AND (t1.DeclareOrganID <> {0}) AND t1.AcceptStatusNum in ({1},{2},{3},{4}) ",
                                 user.OrganID,
                                 3,
                                 7,
                                 5,
                                 2);
                        }
                        break;
                    }
                //4	32	管理任务查询---政务外网管理用户（全部权限）
                //5	34	汇总提交（含落地）----政务外网管理用户（含有新带旧的权限）
                case "32":
                case "34":
                    {
                        SelectOrganClassSQL = SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", user.OrganID.ToString());
                        if (SelectOrganClassSQL == "")
                        {
                            SelectOrganClassSQL = "select OrganClassID from Sys_OrganClass where 1>2";
                        }
                        SelectTaskClassSQL = SelectChildNodeSQL(db, "tbTaskClass", "TaskClassID", sTaskClassID);
                        if (SelectTaskClassSQL == "")
                        {
                            SelectTaskClassSQL = "select TaskClassID from tbTaskClass where 1>2";
                        }
                        // The cut-off is six months before now. For example, a task whose EndDate
                        // is five months ago passes and one seven months ago does not.
                        DateTime dt = System.DateTime.Now.AddMonths(-6);
                        // The date text comes from DateTime.ToString with the current culture. It
                        // is wrapped in single quotes for the ManageClient connection type and in
                        // # delimiters for every other type.
                        ClientType Cltype = GALBERIX.ZHTJ.Lib.Controller.Utility.GetClientType2(WinConnectionPool.getInstance());
                        string strDate = dt.ToString();
                        if (Cltype == ClientType.ManageClient)
                            strDate = "'" + strDate + "'";
                        else
                            strDate = "#" + strDate + "#";
                        // The filter references t2.EndDate, so it needs tbTaskInfo joined as t2,
                        // as every query in this class does.
                        FilterSQL ="and (t2.EndDate > " +  strDate + ")";
                        break;
                    }
                //15	55	任务跟踪(查看子孙单位）---政务外网管理用户（含有新带旧的权限）
                case "54":
                case "55":
                    {
                        SelectOrganClassSQL = SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", user.OrganID.ToString());
                        if (SelectOrganClassSQL == "")
                        {
                            SelectOrganClassSQL = "select OrganClassID from Sys_OrganClass where 1>2";
                        }
                        SelectTaskClassSQL = SelectChildNodeSQL(db, "tbTaskClass", "TaskClassID", sTaskClassID);
                        if (SelectTaskClassSQL == "")
                        {
                            SelectTaskClassSQL = "select TaskClassID from tbTaskClass where 1>2";
                        }                        
                        // No extra condition here: rows are limited only by the organisation and
                        // task-class subqueries.
                        FilterSQL = "";
                        break;
                    }
                //11 48 统计局（管理局）下属机构填报情况--地区管理部门用户
                case "30":
                case "36":
                case "48":
                    {
                        SelectOrganClassSQL = SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", user.OrganID.ToString());
                        if (SelectOrganClassSQL == "")
                        {
                            SelectOrganClassSQL = "select OrganClassID from Sys_OrganClass where 1>2";
                        }
                        SelectTaskClassSQL = SelectChildNodeSQL(db, "tbTaskClass", "TaskClassID", sTaskClassID);
                        if (SelectTaskClassSQL == "")
                        {
                            SelectTaskClassSQL = "select TaskClassID from tbTaskClass where 1>2";
                        }
                        // Only rows whose next acceptor is the user's organisation and whose
                        // status equals the literal 8 pass.
                        FilterSQL = string.Format(
                        " And t1.NextAcceptOrganID = {0} and (t1.AcceptStatusNum in ({1}))", 
                                         user.OrganID,
                                        8);
                        break;
                    }
                case "10":
                case "35":
                    {
                        SelectOrganClassSQL = SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", user.OrganID.ToString());
                        if (SelectOrganClassSQL == "")
                        {
                            SelectOrganClassSQL = "select OrganClassID from Sys_OrganClass where 1>2";
                        }
                        SelectTaskClassSQL = SelectChildNodeSQL(db, "tbTaskClass", "TaskClassID", sTaskClassID);
                        if (SelectTaskClassSQL == "")
                        {
                            SelectTaskClassSQL = "select TaskClassID from tbTaskClass where 1>2";
                        }
                        ArrayList parentOrgArray = new ArrayList();


                        CommonGetInfo.GetAllParentManageOrgan(db, user.OrganID.ToString(), out parentOrgArray);                        
                        // Builds a comma list of parent organisation IDs. It stays "-2" when no
                        // parents come back, so the IN clause is never empty. For example, parents
                        // 5 and 9 give "5,9", because the first element overwrites the initial
                        // text.
                        string parentString = "-2";
                        for (int i = 0; i < parentOrgArray.Count; i++)
                        {
                            if (i == 0)
                            {
                                parentString = parentOrgArray[i].ToString();
                            }
                            else
                            {
                                parentString += "," + parentOrgArray[i].ToString();
                            }
                        }
                        // The organisation subquery is embedded again as the NextAcceptOrganID IN
                        // list, with the user's own organisation excluded from it.
                        // t2.ManageOrganID must also be one of the parent organisations.
                        FilterSQL = string.Format(
                         " And t1.NextAcceptOrganID in ({0}) And t1.NextAcceptOrganID<>{1} and t2.ManageOrganID in ({2})",
                         SelectOrganClassSQL,
                         user.OrganID, parentString);

                        break;
                    }
                //11 25 任务查询--地区用户
                //16 45 任务调度(调度权限包括本级及其所有下级) --地区用户
                case "25":
                case "45":
                    {
                        SelectOrganClassSQL = SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", user.OrganID.ToString());
                        if (SelectOrganClassSQL == "")
                        {
                            SelectOrganClassSQL = "select OrganClassID from Sys_OrganClass where 1>2";
                        }
                        SelectTaskClassSQL = SelectChildNodeSQL(db, "tbTaskClass", "TaskClassID", sTaskClassID);
                        if (SelectTaskClassSQL == "")
                        {
                            SelectTaskClassSQL = "select TaskClassID from tbTaskClass where 1>2";
                        }
                        // Keeps rows accepted by the user's organisation whose status is the
                        // literal 6 or 4.
                        FilterSQL = string.Format(
                         " And t1.AcceptOrganID = {0} and (t1.AcceptStatusNum = {1} or t1.AcceptStatusNum = {2}  ) ",
                         user.OrganID, 6, 4);
                        break;
                    }
            }
        }

        /// <summary>
        /// 获得任务的总数
        /// </summary>        
        /// <param name="sBizNavClassID"></param>
        /// <param name="iDataCount"></param>
        /// <returns></returns>
        public static void GetDataCount(Database db,WinUser user, 
            string sBizNavClassID,string sTaskClassID,string sTaskInfoID, out int iDataCount)
        {
            // All fragments start empty. If SetUserFilter matches no case, SelectOrganClassSQL
            // stays empty and the WHERE clause gets an empty IN list.
            string SelectOrganClassSQL = "";
            string SelectTaskClassSQL = "";
            string FilterSQL = "";
            try
            {
                SetUserFilter(db, user, sBizNavClassID, sTaskClassID, ref SelectOrganClassSQL, ref SelectTaskClassSQL, ref FilterSQL);                
                //定义Sql语句             
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(" SELECT COUNT(*) ");
                // This FROM clause is repeated in every query builder in this class. A count from
                // one method matches the rows from another only while these copies stay identical.
                sb.Append(" FROM ((((tbTaskOrganInfo t1 INNER JOIN tbTaskInfo t2 ON t1.TaskInfoID = t2.TaskInfoID)");
                sb.Append(" INNER JOIN tbTaskSendTypeDic t4 ON t2.SendTypeID = t4.SendTypeID) ");
                sb.Append(" LEFT OUTER JOIN tbTaskAcceptStatusDic t3 ON t1.AcceptStatusNum = t3.AcceptStatusNum) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t5 ON t1.AcceptOrganID = t5.OrganClassID) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t6 ON t1.NextAcceptOrganID = t6.OrganClassID ");
                sb.Append(String.Format(" Where t1.DeclareOrganID in ({0}) ", SelectOrganClassSQL));
                // The task-class subquery is applied only when a task class was chosen.
                // sTaskInfoID is inserted directly as a numeric literal.
                if (sTaskClassID != "")
                {
                    sb.Append(string.Format(" and t2.TaskClassID in ({0}) ", SelectTaskClassSQL));
                }
                if (sTaskInfoID != "")
                {
                    sb.Append(string.Format(" and t1.TaskInfoID={0} ", sTaskInfoID));
                }
                sb.Append(FilterSQL);
                // The scalar COUNT is converted through its string form. A null result would throw
                // on ToString and end in the catch.
                iDataCount = Int32.Parse(db.ExecuteScalar(sb.ToString()).ToString());
            }
            catch (Exception e)
            {
                // On any failure the count becomes 0 and the full exception text is shown to the
                // user; nothing is rethrown.
                iDataCount = 0;
                MessageBox.Show("初始化数据失败！原因：" + e.ToString(), "提示", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// 获得任务的总数
        /// </summary>
        /// <param name="treenode"></param>
        /// <param name="iDataCount"></param>
        public static void GetDataCount(System.Windows.Forms.TreeNode treenode, out int iDataCount)
        {
            Database db = null; ;
            string BizNavClassID = "";
            string TaskClassID = "";
            string TaskInfoID = "";
            ETaskSendType TaskSendType = ETaskSendType.AllTask;
            string SelectOrganClassSQL = "";
            string SelectTaskClassSQL = "";
            string FilterSQL = "";

            try
            {
                // Takes the user from the global login and opens the database from its connection
                // string, so the caller supplies only the tree node.
                WinUser user = LoginUser.CreateInstance();
                // The IDs come from the node through InitProperty. The rest follows the same path
                // as the overload above.
                InitProperty(treenode, ref BizNavClassID, ref TaskClassID, ref TaskInfoID, ref TaskSendType);
                db = ConnectionPool.getBaseInstance(user.DbConnString);
                SetUserFilter(db, user, BizNavClassID, TaskClassID, ref SelectOrganClassSQL,
                          ref SelectTaskClassSQL, ref FilterSQL);

                // 取得待办任务总数
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Append(" SELECT COUNT(*) ");
                sb.Append(" FROM ((((tbTaskOrganInfo t1 INNER JOIN tbTaskInfo t2 ON t1.TaskInfoID = t2.TaskInfoID)");
                sb.Append(" INNER JOIN tbTaskSendTypeDic t4 ON t2.SendTypeID = t4.SendTypeID) ");
                sb.Append(" LEFT OUTER JOIN tbTaskAcceptStatusDic t3 ON t1.AcceptStatusNum = t3.AcceptStatusNum) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t5 ON t1.AcceptOrganID = t5.OrganClassID) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t6 ON t1.NextAcceptOrganID = t6.OrganClassID ");
                sb.Append(String.Format(" Where t1.DeclareOrganID in ({0}) ", SelectOrganClassSQL));
                if (TaskClassID != "")
                {
                    sb.Append(string.Format(" and t2.TaskClassID in ({0}) ", SelectTaskClassSQL));
                }
                if (TaskInfoID != "")
                {
                    sb.Append(string.Format(" and t1.TaskInfoID={0} ", TaskInfoID));
                }
                sb.Append(FilterSQL);
                iDataCount = Int32.Parse(db.ExecuteScalar(sb.ToString()).ToString());
            }
            catch (Exception e)
            {
                iDataCount = 0;
                MessageBox.Show("初始化数据失败！原因：" + e.ToString(), "提示", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// 获得任务的总数
        /// </summary>
        /// <param name="sBizNavClassID"></param>
        /// <param name="strFilter"></param>
        /// <param name="iDataCount"></param>
        public static void GetDataCount(string sBizNavClassID,string strFilter, out int iDataCount)
        {
            Database db = null; ;            
            string SelectOrganClassSQL = "";            
            // Unlike the other overloads, SetUserFilter is not called. The organisation subquery
            // is always the user's descendants, no task-class condition is added, and strFilter is
            // appended verbatim after "and 1=1".
            string FilterSQL = strFilter;

            try
            {
                WinUser user = LoginUser.CreateInstance();                
                db = ConnectionPool.getBaseInstance(user.DbConnString);   
                System.Text.StringBuilder sb = new System.Text.StringBuilder();  
                SelectOrganClassSQL = SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", user.OrganID.ToString());
                if (SelectOrganClassSQL == "")
                {
                    SelectOrganClassSQL = "select OrganClassID from Sys_OrganClass where 1>2";
                }
                // 取得待办任务总数                
                sb.Append(" SELECT COUNT(*) ");
                sb.Append(" FROM ((((tbTaskOrganInfo t1 INNER JOIN tbTaskInfo t2 ON t1.TaskInfoID = t2.TaskInfoID)");
                sb.Append(" INNER JOIN tbTaskSendTypeDic t4 ON t2.SendTypeID = t4.SendTypeID) ");
                sb.Append(" LEFT OUTER JOIN tbTaskAcceptStatusDic t3 ON t1.AcceptStatusNum = t3.AcceptStatusNum) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t5 ON t1.AcceptOrganID = t5.OrganClassID) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t6 ON t1.NextAcceptOrganID = t6.OrganClassID ");
                sb.Append(String.Format(" Where t1.DeclareOrganID in ({0}) ", SelectOrganClassSQL));
                sb.Append(" and 1=1 ");                
                sb.Append(FilterSQL);
                iDataCount = Int32.Parse(db.ExecuteScalar(sb.ToString()).ToString());
            }
            catch (Exception e)
            {
                iDataCount = 0;
                MessageBox.Show("初始化数据失败！原因：" + e.ToString(), "提示", MessageBoxButtons.OK);
            }
        }


        public static void GetData(Database db,
            WinUser user,string sTaskClassID,string sTaskInfoID,
            string SelectOrganClassSQL,string SelectTaskClassSQL,string FilterSQL,out DataSet ds, out int iDataCount )
        {
            try
            {
                // A null db falls back to the shared WinConnectionPool instance.
                if ((db) == null) db = WinConnectionPool.getInstance();


                //定义Sql语句
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                System.Text.StringBuilder sbCount = new System.Text.StringBuilder();
                sb.Append(" SELECT t1.AdminAreaNum,t1.StatLevel, t2.Title,t2.CreatDatetime,");
                sb.Append(" t2.EndDate,t1.TaskOrganID,t1.OrganName,t5.ClassName as AcceptOrganName,t3.AcceptStatusName,");
                sb.Append(" t6.ClassName as NextAcceptOrganName,t4.SendTypeName,t2.Creator,t1.TaskInfoID,");
                sb.Append(" t1.DeclareOrganID,t1.AcceptOrganID,t1.NextAcceptOrganID,");
                sb.Append(" t2.IsModified,t2.ManageOrganID,t2.SendTypeID,");
                sb.Append(" t1.StateName,t1.CityName,t1.CountyName,");
                // TaskState joins StatLevel, a literal text, the status name and t7's
                // StatLevelName with +. It therefore relies on + concatenating strings in the
                // target SQL dialect.
                sb.Append(" t1.StatLevel+'数据'+t3.AcceptStatusName+t7.StatLevelName as TaskState ");

                // The row query has one more join than the count query (t7 through t6.StrTarget)
                // and one more opening parenthesis to match it.
                sb.Append(" FROM (((((tbTaskOrganInfo t1 INNER JOIN tbTaskInfo t2 ON t1.TaskInfoID = t2.TaskInfoID)");
                sb.Append(" INNER JOIN tbTaskSendTypeDic t4 ON t2.SendTypeID = t4.SendTypeID) ");
                sb.Append(" LEFT OUTER JOIN tbTaskAcceptStatusDic t3 ON t1.AcceptStatusNum = t3.AcceptStatusNum) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t5 ON t1.AcceptOrganID = t5.OrganClassID) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t6 ON t1.NextAcceptOrganID = t6.OrganClassID) ");
                sb.Append(" LEFT OUTER JOIN tbStatLevelDic t7 ON t7.StatLevelNum = t6.StrTarget ");




                sbCount.Append(" SELECT COUNT(*) ");
                sbCount.Append(" FROM ((((tbTaskOrganInfo t1 INNER JOIN tbTaskInfo t2 ON t1.TaskInfoID = t2.TaskInfoID)");
                sbCount.Append(" INNER JOIN tbTaskSendTypeDic t4 ON t2.SendTypeID = t4.SendTypeID) ");
                sbCount.Append(" LEFT OUTER JOIN tbTaskAcceptStatusDic t3 ON t1.AcceptStatusNum = t3.AcceptStatusNum) ");
                sbCount.Append(" LEFT OUTER JOIN Sys_OrganClass t5 ON t1.AcceptOrganID = t5.OrganClassID) ");
                sbCount.Append(" LEFT OUTER JOIN Sys_OrganClass t6 ON t1.NextAcceptOrganID = t6.OrganClassID ");
                // The WHERE parts go to both builders in lockstep, so the count and the rows share
                // every filter.
                sb.Append(String.Format(" Where t1.DeclareOrganID in ({0}) ", SelectOrganClassSQL));
                sbCount.Append(String.Format(" Where t1.DeclareOrganID in ({0}) ", SelectOrganClassSQL));
                if (sTaskClassID != "")
                {
                    sb.Append(string.Format(" and t2.TaskClassID in ({0}) ", SelectTaskClassSQL));
                    sbCount.Append(string.Format(" and t2.TaskClassID in ({0}) ", SelectTaskClassSQL));
                }
                if (sTaskInfoID != "")
                {
                    sb.Append(string.Format(" and t1.TaskInfoID={0} ", sTaskInfoID));
                    sbCount.Append(string.Format(" and t1.TaskInfoID={0} ", sTaskInfoID));
                }
                sb.Append(FilterSQL);
                sbCount.Append(FilterSQL);

                // Only the row query is ordered. The count runs first, so if it throws, the rows
                // are never fetched and both outputs are reset in the catch.
                sb.Append(" Order by t1.AdminAreaNum");
                iDataCount = Int32.Parse(db.ExecuteScalar(sbCount.ToString()).ToString());
                ds = db.ExecuteDataset(sb.ToString());
                
            }
            catch (Exception e)
            {
                // ds is null after a failure, so callers must check it before reading Tables.
                iDataCount = 0;
                ds = null ;
                MessageBox.Show("初始化数据失败！原因：" + e.ToString(), "提示", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="dgv"></param>
        /// <param name="user"></param>
        /// <param name="sTaskClassID"></param>
        /// <param name="sTaskInfoID"></param>
        /// <param name="SelectOrganClassSQL"></param>
        /// <param name="SelectTaskClassSQL"></param>
        /// <param name="FilterSQL"></param>
        /// <param name="iDataCount"></param>
        public static void SetData(Database db,DataGridView dgv,
            WinUser user,string sTaskClassID,string sTaskInfoID,
            string SelectOrganClassSQL,string SelectTaskClassSQL,string FilterSQL,out int iDataCount)
        {
            try
            {              
                //定义Sql语句
                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    System.Text.StringBuilder sbCount = new System.Text.StringBuilder(); 
                  
                    // Selects fewer columns than GetData (no TaskOrganID, region names or
                    // TaskState) and adds no ordering.
                    sb.Append(" SELECT t1.AdminAreaNum,t1.StatLevel, t2.Title,t2.CreatDatetime,");   
                    sb.Append(" t2.EndDate,t1.OrganName,t5.ClassName as AcceptOrganName,t3.AcceptStatusName,");
                    sb.Append(" t6.ClassName as NextAcceptOrganName,t4.SendTypeName,t2.Creator,t1.TaskInfoID,");
                    sb.Append(" t1.DeclareOrganID,t1.AcceptOrganID,t1.NextAcceptOrganID,");
                    sb.Append(" t2.IsModified,t2.ManageOrganID,t2.SendTypeID");
                    sb.Append(" FROM ((((tbTaskOrganInfo t1 INNER JOIN tbTaskInfo t2 ON t1.TaskInfoID = t2.TaskInfoID)");
                    sb.Append(" INNER JOIN tbTaskSendTypeDic t4 ON t2.SendTypeID = t4.SendTypeID) ");
                    sb.Append(" LEFT OUTER JOIN tbTaskAcceptStatusDic t3 ON t1.AcceptStatusNum = t3.AcceptStatusNum) ");
                    sb.Append(" LEFT OUTER JOIN Sys_OrganClass t5 ON t1.AcceptOrganID = t5.OrganClassID) ");
                    sb.Append(" LEFT OUTER JOIN Sys_OrganClass t6 ON t1.NextAcceptOrganID = t6.OrganClassID ");                  
                    sbCount.Append(" SELECT COUNT(*) ");
                    sbCount.Append(" FROM ((((tbTaskOrganInfo t1 INNER JOIN tbTaskInfo t2 ON t1.TaskInfoID = t2.TaskInfoID)");
                    sbCount.Append(" INNER JOIN tbTaskSendTypeDic t4 ON t2.SendTypeID = t4.SendTypeID) ");
                    sbCount.Append(" LEFT OUTER JOIN tbTaskAcceptStatusDic t3 ON t1.AcceptStatusNum = t3.AcceptStatusNum) ");
                    sbCount.Append(" LEFT OUTER JOIN Sys_OrganClass t5 ON t1.AcceptOrganID = t5.OrganClassID) ");
                    sbCount.Append(" LEFT OUTER JOIN Sys_OrganClass t6 ON t1.NextAcceptOrganID = t6.OrganClassID ");
                    sb.Append(String.Format(" Where t1.DeclareOrganID in ({0}) ", SelectOrganClassSQL));
                    sbCount.Append(String.Format(" Where t1.DeclareOrganID in ({0}) ", SelectOrganClassSQL));
                    if (sTaskClassID != "")
                    {
                        sb.Append(string.Format(" and t2.TaskClassID in ({0}) ", SelectTaskClassSQL));
                        sbCount.Append(string.Format(" and t2.TaskClassID in ({0}) ", SelectTaskClassSQL));
                    }
                    if (sTaskInfoID != "")
                    {
                        sb.Append(string.Format(" and t1.TaskInfoID={0} ", sTaskInfoID));
                        sbCount.Append(string.Format(" and t1.TaskInfoID={0} ", sTaskInfoID));
                    }
                    
                    sb.Append(FilterSQL);
                    sbCount.Append(FilterSQL);
                   
                    // Only the first table is bound, and it is bound before counting. If the count
                    // query then fails, the grid keeps the new rows while iDataCount becomes 0.
                    DataSet dsTask = db.ExecuteDataset(sb.ToString());                    
                    dgv.DataSource = dsTask.Tables[0];
                    iDataCount = Int32.Parse(db.ExecuteScalar(sbCount.ToString()).ToString());

                   
                   
                }
            
            catch (Exception e)
            {
                iDataCount = 0;
                MessageBox.Show("初始化数据失败！原因：" + e.ToString(), "提示", MessageBoxButtons.OK);
            }
           
        }

        /// <summary>
        /// SQL查询辅助类
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ClassIDFieldName"></param>
        /// <param name="ClassID"></param>
        /// <returns></returns>
        public static string SelectChildNodeSQL(Database db,string TableName, string ClassIDFieldName, string ClassID)     
        {
            // Passing -1 asks for descendants at every depth. This is the only path shown that
            // reaches the private overload.
            return SelectChildNodeSQL(db, TableName, ClassIDFieldName, ClassID, -1);
        }

        /// <summary>
        /// SQL查询辅助类，可以用于查询该节点下的子孙节点，可以设置层次
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ClassIDFieldName"></param>
        /// <param name="ClassID"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private static string SelectChildNodeSQL(Database db, string TableName, string ClassIDFieldName, string ClassID, int level)
        {
            try
            {
                // Looks up the node's depth. A missing row gives a null scalar and an empty
                // result, and any query error also returns an empty string. An empty ClassID, for
                // example, produces invalid SQL.
                string strSQL = "select ClassDeep from {0} where {1} = {2}";
                object scalar = db.ExecuteScalar(string.Format(strSQL, TableName, ClassIDFieldName, ClassID));
                if (scalar != null)
                {
                    string deep = scalar.ToString();
                    if (level == -1)
                    {
                        // Returns SQL text without running it. For example, node 12 at depth 3
                        // gives "select OrganClassID from Sys_OrganClass where Class3ID = 12",
                        // which matches every row filed under that node at level 3.
                        strSQL = "select {0} from {1} where {2} = {3}";
                        strSQL = string.Format(strSQL, ClassIDFieldName, TableName, "Class" + deep + "ID", ClassID);
                    }
                    else
                    {
                        strSQL = "select {0} from {1} where {2} = {3} and (ClassDeep between ClassDeep and ClassDeep+{4})";
                        strSQL = string.Format(strSQL, ClassIDFieldName, TableName, "Class" + deep + "ID", ClassID, level);
                    }
                    return strSQL;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// 获得父组织机构编码
        /// </summary>
        /// <param name="OrganID"></param>
        /// <returns></returns>
        public static string GetParentOrganID(Database db, string OrganID)
        {
            // OrganID is inserted directly into the SQL. An unknown ID yields no rows and the
            // result "-2".
            DataSet ds = db.ExecuteDataset(string.Format("select * FROM Sys_OrganClass where OrganClassID={0}", OrganID));
            if (ds.Tables[0].Rows.Count > 0)
            {                
                // The parent is read from the ancestor column one level above the row's own depth.
                // For example, ClassDeep 4 reads Class3ID, and depth 1 reads Class0ID.
                return ds.Tables[0].Rows[0][string.Format("Class{0}ID", int.Parse(ds.Tables[0].Rows[0]["ClassDeep"].ToString()) - 1)].ToString();
            }
            else
            {
                return "-2";
            }
        }

        /// <summary>
        /// 取得当前组织机构的下一级机构（本级是可填报机构时，返回本身）
        /// </summary>
        /// <returns></returns>
        public static string GetChildOrganID(Database db, string CurOrganID, string sDeclareOrganID)
        {
            string strInfo = "";
            string strSQL = string.Format("select * FROM Sys_OrganClass where OrganClassID={0}", CurOrganID);
            string strSQLDeclare = string.Format("select * FROM Sys_OrganClass where OrganClassID={0}", sDeclareOrganID);
            DataSet ds = db.ExecuteDataset(strSQL);
            DataSet ds2 = db.ExecuteDataset(strSQLDeclare);

            // Row 0 of both results is read without a check, so an unknown CurOrganID or
            // sDeclareOrganID throws. The cast also requires CLASSDEEP to come back boxed as int.
            int DeepofCSClass = (int)ds.Tables[0].Rows[0]["CLASSDEEP"];
            // At depth 6 the current organisation itself is returned.
            if (DeepofCSClass == 6)
                return CurOrganID;
            // Otherwise the result is the declaring organisation's ancestor one level below the
            // current one. For example, current depth 2 reads the declaring row's Class3ID.
            string FieldName = string.Format("Class{0}ID", DeepofCSClass + 1);
            strInfo =  ds2.Tables[0].Rows[0][FieldName].ToString();
            return strInfo;

        }
        /// <summary>
        /// 获得已选择任务
        /// </summary>        
        public static ArrayList GetSelectedTasks(DataGridView dgv)
        {
            // An empty grid and a grid with no checked rows both return null rather than an empty
            // list.
            if (dgv.Rows.Count == 0) return null;
            ArrayList alTaskSelect = new ArrayList();
            foreach (System.Windows.Forms.DataGridViewRow r in dgv.Rows)
            {
                // Cell 0 serves as the selection flag. Null cells are skipped, a value whose text
                // is TRUE in any letter case counts as selected, and the DataGridViewRow objects
                // themselves are collected.
                if (r.Cells[0].Value == null) continue;
                if (r.Cells[0].Value.ToString().ToUpper() == "TRUE")
                {
                    alTaskSelect.Add(r);
                }
            }
            if (alTaskSelect.Count == 0)
            {
                return null;
            }
            return alTaskSelect;
        }

        /// <summary>
        /// 任务统计
        /// </summary>
        /// <param name="db"></param>
        /// <param name="user"></param>
        /// <param name="sTaskClassID"></param>
        /// <param name="sTaskInfoID"></param>
        /// <param name="SelectOrganClassSQL"></param>
        /// <param name="SelectTaskClassSQL"></param>
        /// <param name="FilterSQL"></param>
        /// <param name="sSelect"></param>
        /// <param name="sDIYFilter"></param>
        public static DataSet TaskSTAT(Database db, WinUser user,
                    string sTaskClassID, string sTaskInfoID,
                   string SelectOrganClassSQL, string SelectTaskClassSQL, string FilterSQL,
                    string sSelect, string sDIYFilter)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                System.Text.StringBuilder sbCount = new System.Text.StringBuilder();
                // sSelect becomes the raw select list, and sDIYFilter is appended after FilterSQL.
                // Both must therefore be valid SQL text in those positions; an empty sSelect gives
                // an incomplete statement.
                sb.Append(" SELECT " + sSelect);
                sb.Append(" FROM ((((tbTaskOrganInfo t1 INNER JOIN tbTaskInfo t2 ON t1.TaskInfoID = t2.TaskInfoID)");
                sb.Append(" INNER JOIN tbTaskSendTypeDic t4 ON t2.SendTypeID = t4.SendTypeID) ");
                sb.Append(" LEFT OUTER JOIN tbTaskAcceptStatusDic t3 ON t1.AcceptStatusNum = t3.AcceptStatusNum) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t5 ON t1.AcceptOrganID = t5.OrganClassID) ");
                sb.Append(" LEFT OUTER JOIN Sys_OrganClass t6 ON t1.NextAcceptOrganID = t6.OrganClassID ");
                sb.Append(String.Format(" Where t1.DeclareOrganID in ({0}) ", SelectOrganClassSQL));
                if (sTaskClassID != "")
                {
                    sb.Append(string.Format(" and t2.TaskClassID in ({0}) ", SelectTaskClassSQL));
                }
                if (sTaskInfoID != "")
                {
                    sb.Append(string.Format(" and t1.TaskInfoID={0} ", sTaskInfoID));
                }
                sb.Append(FilterSQL);
                sb.Append(sDIYFilter);                
                DataSet ds = db.ExecuteDataset(sb.ToString());
                return ds;
            }
            catch (Exception e)
            {
                MessageBox.Show("初始化数据失败！原因：" + e.ToString(), "提示", MessageBoxButtons.OK);
                // A failure returns null after the message box, so the caller must handle a null
                // DataSet.
                return null;
            }
        }
    }
}
