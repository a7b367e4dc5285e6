/*
 * Reads task, form, business-view, data-table and organisation-hierarchy metadata through a
 * Database object and turns it into ID lists, SQL filter fragments and DataPackage contents for
 * exchanging task data. Hierarchy tables such as Sys_OrganClass and the *Class tables are
 * navigated through their ClassDeep column and their Class1ID…Class6ID columns, which hold a row's
 * ancestor at each level. The small static helpers each run one or two queries and return a
 * success flag plus an ArrayList. GetExpotData and GetExportTaskData chain those helpers, turn the
 * lists into IN (...) filters with GetInFilter, and pass the filters to
 * AbstractTableProcessor.FillTable to load rows into a DataPackage. CompareVersion, RemoveTasks
 * and GetTaskVerInfo compare or prune the task set a DataPackage carries, checking it against
 * version rows and organ rights. No state is kept between calls, and every member except the empty
 * constructor is static.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

using System.Data;
using System.Globalization;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Tools;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate.UpdateHandle.TaskHandle
{
    /// <summary>
    /// Holds no fields, so an instance carries nothing; every helper is called through the type
    /// name and works only with the Database and packages passed in.
    /// </summary>
    public class CommonGetInfo
    {
        /// <summary>
        /// Nothing to initialise, because the class has no instance state.
        /// </summary>
        public CommonGetInfo()
        {
        }

        /// <summary>
        /// Validates that an ID string is an integer before it is spliced into SQL text. It returns
        /// the same string on success and throws ArgumentException otherwise.
        /// </summary>
        private static string ToIntegerID(string id)
        {
            long value;
            // NumberStyles.Integer accepts leading and trailing whitespace and a leading sign, so
            // " 42" and "-7" pass. Null, "", "4.2" and values outside the long range throw.
            if (id == null || !long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                throw new ArgumentException("ID必须为整数: " + id);
            }
            // Returns the original text, not the parsed number, so any surrounding spaces in the
            // input are kept exactly as given.
            return id;
        }
        /// <summary>
        /// 获取新任务的数据表名
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="strTaskInfoID">任务表ID</param>
        /// <param name="arrlTableDef">返回的数据表名的集合</param>
        /// <returns>成功或失败</returns>
        public static bool GetNewTableNames(Database db, string strTaskInfoID, out ArrayList arrlTableDef)
        {
            // The output list is created before the try, so every exit, including the catch, hands
            // back a non-null list.
            ArrayList arrlOut = new ArrayList();
            try
            {
                //SYS_TABLEDEF，
                //TBTASKINFO—> TBTASKFORMINFO  ->SYS_FORMDEF ->BIZVIEW_ID =
                //SYS_BIZVIEWTABLEDEF->TABLE_ID = SYS_TABLEDEF-> TABLE_ID


                string strSql = "SELECT SYS_TABLEDEF.* "
                                + "FROM ((((TBTASKINFO INNER JOIN   TBTASKFORMINFO ON "
                                + "TBTASKINFO.TASKINFOID =TBTASKFORMINFO.TASKINFOID )INNER JOIN  "
                                + "    SYS_FORMDEF ON "
                                + "    TBTASKFORMINFO.TASKFORMID = SYS_FORMDEF.FORM_ID) INNER JOIN "
                                + "     SYS_BIZVIEWTABLEDEF ON "
                                + "    SYS_FORMDEF.BIZVIEW_ID = SYS_BIZVIEWTABLEDEF.VIEW_ID)INNER JOIN "
                               + "SYS_TABLEDEF ON "
                                + "    SYS_BIZVIEWTABLEDEF.TABLE_ID   = SYS_TABLEDEF.TABLE_ID "
                                + ")WHERE (NOT (SYS_TABLEDEF.TABLE_NAME IN  "
                                + "('TBTASKORGANFORMINFO', " //--任务子机构表单表或对应基础数据表或相关表
                                + "     'TBTASKORGANINFO', " //--任务子机构表或对应基础数据表或相关表
                                + "     'TBTASKINFO', "      //--任务表或对应基础数据表或相关表
                                + "     'TBTASKFORMINFO', "  //--任务简表或对应基础数据表或相关表
                                + "     'SYS_FORMDEF'))) "   //--系统表单表或对应基础数据表或相关表

                                + "AND  (TBTASKINFO.TASKINFOID = " + strTaskInfoID + ")" ;


                // The join walks task → task form → form definition → the form's business view →
                // the view's tables → table definitions, so one row comes back per table per path.
                // The NOT IN list drops the task bookkeeping tables themselves. strTaskInfoID is
                // inserted as raw text; callers in this class pass it only after ToIntegerID.
                System.Data.DataSet DataSetTemp = db.ExecuteDataset(strSql);
                // A task with no matching tables returns false with an empty list, so false does
                // not by itself mean a query error.
                if (DataSetTemp.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in DataSetTemp.Tables[0].Rows)
                    {

                        // Names are not de-duplicated: a table reached through two forms or two
                        // views appears once per path.
                        arrlOut.Add(dr["TABLE_NAME"].ToString());
                    }

                    arrlTableDef = arrlOut;
                    return true;
                }

                arrlTableDef = arrlOut;
                return false;
            }
            catch
            {

                // A failure returns false together with whatever names were collected before the
                // exception.
                arrlTableDef = arrlOut; ;
                return false;
            }
        }
        /// <summary>
        /// 获取新任务业务视图ID
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="strTaskInfoID">任务表ID</param>
        /// <param name="arrlTableViewID">任务中的业务视图集合</param>
        /// <param name="altDicTableName">任务中的业务视图对应的表名集合</param>
        /// <returns>成功或失败</returns>
        public static bool GetNewTableViewID(Database db, string strTaskInfoID, out ArrayList arrlTableViewID, out ArrayList altDicTableName)
        {
            // Receives one BizView_ID per task form row; a view shared by two forms of the task is
            // listed twice.
            ArrayList arrlOut = new ArrayList();
            altDicTableName = new ArrayList();
            try
            {
                //BIZVIEW_ID
                //tbTaskInfo -> tbTaskFormInfo -> Sys_FormDef 

                string strSql = "SELECT Sys_FormDef.* "
                                + "FROM ((tbTaskInfo INNER JOIN "
                                + "      tbTaskFormInfo ON "
                                + "      tbTaskInfo.TaskInfoID = tbTaskFormInfo.TaskInfoID "
                                + ")INNER JOIN "
                                + "      Sys_FormDef ON "
                                + "      tbTaskFormInfo.TaskFormID = Sys_FormDef.FORM_ID) "
                                + "WHERE (tbTaskInfo.TaskInfoID = " + strTaskInfoID + ")";

                // Joins task → task form → form definition and returns whole Sys_FormDef rows, of
                // which only BizView_ID is read.
                System.Data.DataSet DataSetTemp = db.ExecuteDataset(strSql);
                string strselectsql = "(";
                if (DataSetTemp.Tables[0].Rows.Count > 0)
                {

                    foreach (DataRow dr in DataSetTemp.Tables[0].Rows)
                    {
                        arrlOut.Add(dr["BizView_ID"].ToString());
                        strselectsql = strselectsql + dr["BizView_ID"].ToString() + ",";
                    }
                    strselectsql = strselectsql.Substring(0, strselectsql.Length - 1) + ")";

                    // true only when the task has at least one form; otherwise the empty list is
                    // returned with false.
                    arrlTableViewID = arrlOut;
                    return true;
                }
                arrlTableViewID = arrlOut;
                return false;
            }
            catch
            {

                // Exceptions are swallowed; the caller gets false and the IDs gathered before the
                // failure.
                arrlTableViewID = arrlOut; ;
                return false;
            }
        }
        /// <summary>
        /// 获取任务表单ID
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="strTaskInfoID">任务表ID</param>
        /// <param name="arrlFormID">任务表单ID集合</param>
        /// <returns>成功或失败</returns>
        public static bool GetNewFormID(Database db, string strTaskInfoID, out ArrayList arrlFormID)
        {
            // Collects the distinct TaskFormID values of one task from tbTaskFormInfo.
            ArrayList arrlOut = new ArrayList();
            try
            {
                string strSql = "SELECT tbTaskFormInfo.TaskFormID "
                                + " FROM tbTaskInfo "
                                + " INNER JOIN "
                                + " tbTaskFormInfo ON "
                                + "   tbTaskInfo.TaskInfoID = tbTaskFormInfo.TaskInfoID "
                                + "WHERE (tbTaskInfo.TaskInfoID =" + strTaskInfoID + ")";

                System.Data.DataSet DataSetTemp = db.ExecuteDataset(strSql);
                if (DataSetTemp.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in DataSetTemp.Tables[0].Rows)
                    {
                        // The Contains check de-duplicates form IDs: rows 3, 3, 8 give [3, 8].
                        if (!arrlOut.Contains(dr["TaskFormID"].ToString()))
                            arrlOut.Add(dr["TaskFormID"].ToString());
                    }

                    arrlFormID = arrlOut;
                    return true;
                }
                // Unlike the sibling lookups, no rows or an exception give a null list rather than
                // an empty one. GetInFilter treats null as false, but any code that reads Count on
                // this result must check for null first.
                arrlFormID = null;
                return false;
            }
            catch
            {
                arrlFormID = null;
                return false;
            }
        }
        /// <summary>
        /// 获取管理机构的儿子节点
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="strManageOrganID">管理机构ID</param>
        /// <param name="arrlTableDef">管理机构儿子节点</param>
        /// <returns>成功或失败</returns>
        public static bool GetAllChildManageOrgan(Database db, string strManageOrganID, out ArrayList arrlTableDef)
        {
            // Works in two steps. It reads the organ's ClassDeep, then selects every row whose
            // Class{depth}ID column equals the organ, which gives its subtree.
            ArrayList arrlOut = new ArrayList();
            try
            {
                string strSql = "SELECT ClassDeep FROM Sys_OrganClass WHERE (OrganClassID = " + strManageOrganID + ")";
                // If ExecuteScalar yields null, ToString throws and the catch turns that into
                // false with an empty list.
                string strDepth = db.ExecuteScalar(strSql).ToString();
                // With depth 2 and organ 15 the second query reads "WHERE class2ID =15". The depth
                // value becomes part of the column name, so it must be a plain number.
                strSql = "SELECT OrganClassID FROM Sys_OrganClass WHERE class" + strDepth + "ID =" + strManageOrganID;

                DataSet DataSetTemp = db.ExecuteDataset(strSql);
                if (DataSetTemp.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in DataSetTemp.Tables[0].Rows)
                    {
                        arrlOut.Add(dr["OrganClassID"].ToString());
                    }

                    arrlTableDef = arrlOut;
                    return true;
                }
                arrlTableDef = arrlOut;
                return false;
            }
            catch
            {

                arrlTableDef = arrlOut; ;
                return false;
            }
        }
        /// <summary>
        /// 获取父节点关系
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="strManageOrganID">机构ID</param>
        /// <param name="altOrganList">父节点关系</param>
        /// <returns>成功或失败</returns>
        public static bool GetAllParentManageOrgan(Database db, string strManageOrganID, out ArrayList altOrganList)
        {
            // There is no try/catch here, so query errors propagate to the caller, unlike most
            // lookups in this class.
            altOrganList = new ArrayList();
            string strSql = "SELECT * FROM Sys_OrganClass WHERE (OrganClassID = " + strManageOrganID + ")";
            //　级次管理机构编码；１级编码不为０，其他级编码为０
            DataSet DataSetTemp = db.ExecuteDataset(strSql);
            // Only the first matching row is read; an unknown organ returns false with the empty
            // list.
            if (DataSetTemp.Tables[0].Rows.Count > 0)
            {
                DataRow drClass = DataSetTemp.Tables[0].Rows[0];

                // Levels are appended in order 1 to 6, and only DBNull columns are skipped, so a
                // stored 0 is still added. Class1ID…Class6ID = 1, 4, 9, null, null, null gives [1,
                // 4, 9].
                if (!Convert.IsDBNull(drClass["Class1ID"]))
                {
                    altOrganList.Add(drClass["Class1ID"].ToString());
                }
                if (!Convert.IsDBNull(drClass["Class2ID"]))
                {
                    altOrganList.Add(drClass["Class2ID"].ToString());
                }
                if (!Convert.IsDBNull(drClass["Class3ID"]))
                {
                    altOrganList.Add(drClass["Class3ID"].ToString());
                }
                if (!Convert.IsDBNull(drClass["Class4ID"]))
                {
                    altOrganList.Add(drClass["Class4ID"].ToString());
                }
                if (!Convert.IsDBNull(drClass["Class5ID"]))
                {
                    altOrganList.Add(drClass["Class5ID"].ToString());
                }
                if (!Convert.IsDBNull(drClass["Class6ID"]))
                {
                    altOrganList.Add(drClass["Class6ID"].ToString());
                }


                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取两个级别间整数
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="strManageOrganID1">机构ID</param>
        /// <param name="strManageOrganID2">机构ID</param>
        /// <returns>整数</returns>
        public static int GetOrganInterval(Database db, string strManageOrganID1, string strManageOrganID2)
        {
            // Both IDs go into one query. The two rows can come back in either order, so the
            // OrganClassID comparison below decides which depth is the start.
            string strSql = "SELECT OrganClassID,ClassDeep FROM Sys_OrganClass WHERE (OrganClassID={0} or OrganClassID={1})";

            DataSet DataSetTemp = db.ExecuteDataset(string.Format(strSql, strManageOrganID1, strManageOrganID2));
            // Exactly two rows are required. Equal IDs, or an organ that does not exist, give
            // fewer rows and the method returns 0.
            if (DataSetTemp.Tables[0].Rows.Count == 2)
            {
                int iStart, iEnd;

                if (DataSetTemp.Tables[0].Rows[0]["OrganClassID"].ToString() == strManageOrganID1)
                {
                    // The (int) cast is an unboxing cast, so ClassDeep must arrive as a 32-bit
                    // integer. Any other stored type throws InvalidCastException, and nothing here
                    // catches it.
                    iStart = (int)DataSetTemp.Tables[0].Rows[0]["ClassDeep"];
                    iEnd = (int)DataSetTemp.Tables[0].Rows[1]["ClassDeep"];
                }
                else
                {
                    iStart = (int)DataSetTemp.Tables[0].Rows[1]["ClassDeep"];
                    iEnd = (int)DataSetTemp.Tables[0].Rows[0]["ClassDeep"];
                }

                // Subtracts the depth of ID1 from the depth of ID2. ID1 at depth 2 and ID2 at
                // depth 5 gives 3; swapping the arguments gives -3.
                return iEnd - iStart;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取类表的所有父节点关系
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="strClassTableName">类表的名称</param>
        /// <param name="strClassTablePkID">类表主键字段名称</param>
        /// <param name="arrlClassID">类表的ID</param>
        /// <param name="arrlTableDef">父节点关系</param>
        /// <returns>成功失败</returns>
        public static bool GetClassTableAllParent(Database db, string strClassTableName, string strClassTablePkID, ArrayList arrlClassID, out ArrayList arrlTableDef)
        {
            // Starts empty, so an empty arrlClassID returns true with no IDs. A null arrlClassID,
            // or any query failure, ends in the catch, which returns false and a null list.
            arrlTableDef = new ArrayList();
            try
            {
                if (arrlClassID.Count > 0)
                {
                    for (int i = 0; i < arrlClassID.Count; i++)
                    {
                        // The first query fetches the class row to learn its depth and its
                        // ancestor columns. The class ID and key field name are inserted as text.
                        string strSql = "SELECT * FROM " + strClassTableName + " WHERE (" + strClassTablePkID + "= " + arrlClassID[i].ToString() + ")";
                        DataSet DataSetTemp = db.ExecuteDataset(strSql);
                        string strSqlWhere = "";
                        if (DataSetTemp.Tables[0].Rows.Count > 0)
                        {
                            // The class's own key is added before its ancestors. Every add is
                            // guarded by Contains, so classes that share ancestors still yield one
                            // entry per ID.
                            if (!arrlTableDef.Contains(DataSetTemp.Tables[0].Rows[0][strClassTablePkID].ToString()))
                                arrlTableDef.Add(DataSetTemp.Tables[0].Rows[0][strClassTablePkID].ToString());
                            // Depth N builds an OR over Class1ID…Class(N-1)ID, which are the
                            // levels above the row. Depth 3 with Class1ID=1, Class2ID=4 and key
                            // field TableClassID gives "TableClassID = 1 or TableClassID = 4".
                            switch (DataSetTemp.Tables[0].Rows[0]["ClassDeep"].ToString())
                            {
                                // "1>2" keeps the follow-up query valid while matching no row.
                                case "1":
                                    //没有父节点
                                    strSqlWhere = "1>2";
                                    break;
                                case "2":
                                    strSqlWhere = strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class1ID"].ToString();
                                    break;
                                case "3":
                                    strSqlWhere = strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class1ID"].ToString()
                                                 + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class2ID"].ToString();
                                    break;
                                case "4":
                                    strSqlWhere = strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class1ID"].ToString()
                                                + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class2ID"].ToString()
                                                + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class3ID"].ToString();
                                    break;
                                case "5":
                                    strSqlWhere = strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class1ID"].ToString()
                                                 + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class2ID"].ToString()
                                                 + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class3ID"].ToString()
                                                 + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class4ID"].ToString();
                                    break;
                                case "6":
                                    strSqlWhere = strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class1ID"].ToString()
                                                 + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class2ID"].ToString()
                                                 + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class3ID"].ToString()
                                                 + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class4ID"].ToString()
                                                 + " or " + strClassTablePkID + " = " + DataSetTemp.Tables[0].Rows[0]["Class5ID"].ToString();
                                    break;
                            }

                            // A depth outside 1–6 leaves strSqlWhere empty, producing "WHERE ()".
                            // That query fails, and the catch returns false with a null list.
                            strSql = "SELECT " + strClassTablePkID + " FROM " + strClassTableName + " WHERE (" + strSqlWhere + ")";
                            // Re-reading the ancestor rows means only ancestor IDs that actually
                            // exist in the class table are added.
                            DataSet DataSetTemp1 = db.ExecuteDataset(strSql);
                            if (DataSetTemp1.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in DataSetTemp1.Tables[0].Rows)
                                {
                                    if (!arrlTableDef.Contains(dr[strClassTablePkID].ToString()))
                                        arrlTableDef.Add(dr[strClassTablePkID].ToString());
                                }
                            }


                        }
                    }

                }
                return true;
            }
            catch
            {
                arrlTableDef = null;
                return false;
            }
        }
        /// <summary>
        /// 获取类表的所有孩子节点关系
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="strClassTableName">类表的名称</param>
        /// <param name="strClassTablePkID">类表主键字段名称</param>
        /// <param name="arrlClassID">类表的ID</param>
        /// <param name="arrlTableDef">孩子节点关系</param>
        public static bool GetClassTableAllChild(Database db, string strClassTableName, string strClassTablePkID, ArrayList arrlClassID, out ArrayList arrlTableDef)
        {
            // Same contract as GetClassTableAllParent: empty input gives true with an empty list,
            // and any exception gives false with null.
            arrlTableDef = new ArrayList();
            try
            {
                if (arrlClassID.Count > 0)
                {
                    for (int i = 0; i < arrlClassID.Count; i++)
                    {
                        string strSql = "SELECT * FROM " + strClassTableName + " WHERE (" + strClassTablePkID + "= " + arrlClassID[i].ToString() + ")";
                        DataSet DataSetTemp = db.ExecuteDataset(strSql);
                        string strSqlWhere = "";
                        if (DataSetTemp.Tables[0].Rows.Count > 0)
                        {
                            // The requested class itself is always part of the result, added ahead
                            // of its descendants.
                            if (!arrlTableDef.Contains(DataSetTemp.Tables[0].Rows[0][strClassTablePkID].ToString()))
                                arrlTableDef.Add(DataSetTemp.Tables[0].Rows[0][strClassTablePkID].ToString());
                            // The variable is reused to hold the depth, which becomes the number
                            // in the ancestor column name.
                            strSqlWhere = DataSetTemp.Tables[0].Rows[0]["ClassDeep"].ToString();

                            // Selects every row whose ancestor column at this class's own depth
                            // equals the class ID. Class 12 at depth 2 gives "WHERE (Class2ID
                            // =12)".
                            strSql = "SELECT " + strClassTablePkID + " FROM " + strClassTableName + " WHERE (Class" + strSqlWhere + "ID  =" + arrlClassID[i].ToString() + ")";
                            DataSet DataSetTemp1 = db.ExecuteDataset(strSql);
                            if (DataSetTemp1.Tables[0].Rows.Count > 0)
                            {
                                foreach (DataRow dr in DataSetTemp1.Tables[0].Rows)
                                {
                                    // Contains keeps the list free of repeats when subtrees of
                                    // several requested classes overlap.
                                    if (!arrlTableDef.Contains(dr[strClassTablePkID].ToString()))
                                        arrlTableDef.Add(dr[strClassTablePkID].ToString());
                                }
                            }


                        }
                    }

                }
                return true;
            }
            catch
            {
                arrlTableDef = null;
                return false;
            }
        }
        /// <summary>
        /// 获取类表的所有ClassID
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="arrl">数据类表类名或ID</param>
        /// <param name="strFlag">数据类表ClassName iD 标志</param>
        /// <param name="strPKField">类表对应的主键字段</param>
        /// <param name="arrlClassID">类表的ID</param>
        /// <returns>成功失败</returns>
        public static bool GetClassTableAllClassID(Database db, ArrayList arrl, string strFlag, string strPKField, ref ArrayList arrlClassID)
        {
            // Looks up the class rows that own the given items and appends each row's ancestor
            // columns to arrlClassID. The list is passed by ref and grows across calls, so callers
            // can accumulate several lookups into one list.
            string strSql = "";
            string strSqlWhere = "";
            try
            {
                if (arrl.Count > 0)
                {
                    for (int i = 0; i < arrl.Count; i++)
                    {
                        // With "NAME", each entry is quoted and embedded apostrophes are doubled,
                        // so ["T_A", "O'B"] becomes 'T_A','O''B',. Any other flag inserts values
                        // bare, so those IDs must be numeric text.
                        if (strFlag == "NAME")
                        {
                            strSqlWhere = strSqlWhere + "'" + arrl[i].ToString().Replace("'", "''") + "',";
                        }
                        else
                        {
                            strSqlWhere = strSqlWhere + arrl[i].ToString() + ",";
                        }
                    }

                    // Removes the trailing comma. This runs only when arrl is non-empty, so the
                    // string is never empty here.
                    strSqlWhere = strSqlWhere.Substring(0, strSqlWhere.Length - 1);
                    // The flag picks the class table: table classes by table name, view classes by
                    // BizView_ID, form classes by FORM_ID, task classes by TaskInfoID. Any other
                    // flag leaves strSql empty.
                    switch (strFlag)
                    {
                        case "NAME":
                            strSql = "SELECT Sys_TableClass.* FROM Sys_TableDef "
                                    + "  INNER JOIN "
                                    + "  Sys_TableClass ON "
                                    + "      Sys_TableDef.TableClassID = Sys_TableClass.TableClassID "
                                     + " WHERE (Sys_TableDef.TABLE_NAME IN (" + strSqlWhere + "))";
                            break;
                        case "ID":
                            strSql = "SELECT Sys_BizViewClass.* FROM Sys_BizViewDef"
                                    + "  INNER JOIN "
                                    + " Sys_BizViewClass ON "
                                    + "      Sys_BizViewDef.BizViewClassID = Sys_BizViewClass.BizViewClassID"
                                    + " WHERE (Sys_BizViewDef.BizView_ID IN (" + strSqlWhere + "))";
                            break;
                        case "FORM":
                            strSql = "SELECT  Sys_FormClass.* FROM "
                                     + " Sys_FormDef "
                                     + " INNER JOIN  "
                                     + "   Sys_FormClass ON "
                                     + "       Sys_FormDef.FormClassID =  "
                                     + " Sys_FormClass.FormClassID  "
                                     + "WHERE ( Sys_FormDef.FORM_ID IN (" + strSqlWhere + "))";
                            break;
                        case "TASK":
                            strSql = " SELECT tbTaskClass.* FROM tbTaskInfo "
                                    + " INNER JOIN  "
                                    + "  tbTaskClass ON "
                                    + "      tbTaskInfo.TaskClassID = tbTaskClass.TaskClassID "
                                    + "WHERE (tbTaskInfo.TaskInfoID IN " // 任务类
                                    + " (" + strSqlWhere + "))";
                            break;


                    }

                    DataSet DataSetTemp = db.ExecuteDataset(strSql);
                    if (DataSetTemp.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in DataSetTemp.Tables[0].Rows)
                        {
                            // For each class row, the non-null Class1ID…Class6ID values are
                            // appended in level order. Each add is skipped when the row's
                            // strPKField value is already in arrlClassID; the test reads that key
                            // column, not the ClassNID value being added.
                            if ((!Convert.IsDBNull(dr["Class1ID"])) && !arrlClassID.Contains(dr[strPKField].ToString()))
                            {
                                arrlClassID.Add(dr["Class1ID"].ToString());
                            }


                            if ((!Convert.IsDBNull(dr["Class2ID"])) && !arrlClassID.Contains(dr[strPKField].ToString()))
                            {
                                arrlClassID.Add(dr["Class2ID"].ToString());
                            }


                            if ((!Convert.IsDBNull(dr["Class3ID"])) && !arrlClassID.Contains(dr[strPKField].ToString()))
                            {
                                arrlClassID.Add(dr["Class3ID"].ToString());
                            }


                            if ((!Convert.IsDBNull(dr["Class4ID"])) && !arrlClassID.Contains(dr[strPKField].ToString()))
                            {
                                arrlClassID.Add(dr["Class4ID"].ToString());
                            }


                            if ((!Convert.IsDBNull(dr["Class5ID"])) && !arrlClassID.Contains(dr[strPKField].ToString()))
                            {
                                arrlClassID.Add(dr["Class5ID"].ToString());
                            }


                            if ((!Convert.IsDBNull(dr["Class6ID"])) && !arrlClassID.Contains(dr[strPKField].ToString()))
                            {
                                arrlClassID.Add(dr["Class6ID"].ToString());
                            }


                        }
                    }
                }

                return true;
            }
            catch
            {
                // On failure the caller's reference is set to null, which discards everything the
                // list held before the call.
                arrlClassID = null;
                return false;
            }
        }
        /// <summary>
        /// 生成in用的sql过滤条件
        /// </summary>
        /// <param name="arrl">集合</param>
        /// <param name="strINSqlFilter">返回的sql</param>
        /// <param name="strType">类型</param>
        /// <returns>成功失败</returns>
        public static bool GetInFilter(ArrayList arrl, out string strINSqlFilter, string strType)
        {
            // Builds a parenthesised IN list from arrl and reports whether one was built.
            strINSqlFilter = "";
            try
            {
                if (arrl != null && arrl.Count > 0)
                {
                    strINSqlFilter = "(";
                    // "str" in any letter case selects quoting; every other type writes values
                    // bare. A null strType throws here, and the catch returns false.
                    string strMark = (strType.ToUpper() == "STR" ? "'" : "");
                    for (int i = 0; i < arrl.Count; i++)
                    {
                        // Quoted values have apostrophes doubled so they stay inside their
                        // literal.
                        string strValue = (strMark == "'" ? arrl[i].ToString().Replace("'", "''") : arrl[i].ToString());
                        strINSqlFilter = strINSqlFilter + strMark + strValue + strMark + ",";
                    }
                    // Swaps the last comma for ")". ["a", "b'c"] with "str" gives ('a','b''c');
                    // [3, 8] with "int" gives (3,8).
                    strINSqlFilter = strINSqlFilter.Substring(0, strINSqlFilter.Length - 1) + ")";

                    return true;
                }
                else
                {
                    // Null or empty input gives false with "". Callers use the false result to
                    // skip their FillTable call, so no IN clause is built from nothing.
                    strINSqlFilter = "";
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 返回树形表层次选定的递归sql语句
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="TableName">目标表名</param>
        /// <param name="ClassIDFieldName">目标表ID字段</param>
        /// <param name="ClassID">目标表ID值</param>
        /// <param name="level">控制权限范围：-1全部下级节点；其他值按ClassDeep范围过滤</param>
        private static string SelectChildNodeSQL(Database db, string TableName, string ClassIDFieldName, string ClassID, int level)
        {
            // Returns SQL text selecting the nodes under ClassID without running it; callers embed
            // the text inside an IN (...) subquery.
            try
            {
                // A non-integer ClassID throws inside ToIntegerID and falls to the catch, which
                // returns "".
                ClassID = ToIntegerID(ClassID);
                string strSqlTmp = "select ClassDeep from {0} where {1} = {2}";
                // The node's ClassDeep decides which ancestor column the child query matches on.
                object obj_classDeep = db.ExecuteScalar(string.Format(strSqlTmp, TableName, ClassIDFieldName, ClassID));
                if (obj_classDeep != null)
                {
                    string class_deep = obj_classDeep.ToString();
                    if (level == -1)
                    {
                        strSqlTmp = "select {0} from {1} where {2} = {3}";
                        // With level -1 the text selects every row whose ancestor at the node's
                        // depth is the node. OrganClassID 12 at depth 3 gives "select OrganClassID
                        // from Sys_OrganClass where Class3ID = 12".
                        strSqlTmp = string.Format(strSqlTmp, ClassIDFieldName, TableName, "Class" + class_deep + "ID", ClassID);
                    }
                    else
                    {
                        strSqlTmp = "select {0} from {1} where {2} = {3} and (ClassDeep between ClassDeep and ClassDeep+{4})";
                        strSqlTmp = string.Format(strSqlTmp, ClassIDFieldName, TableName, "Class" + class_deep + "ID", ClassID, level);
                    }
                    return strSqlTmp;
                }
                else
                {
                    // A null scalar, meaning no such node, gives "", which callers must handle
                    // before embedding the text.
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Classifies the server's live tasks for the user's organ against the client versions in
        /// dp.Tasks. Value 1 means the client needs the task; value 2 means its version is current.
        /// Any exception gives false and a null map.
        /// </summary>
        public static bool CompareVersion(Database db, DataPackage dp, out Dictionary<string, int> taskStatus, bool IsComparaAll)
        {
            try
            {
                taskStatus = new Dictionary<string, int>();

                // The user's organ ID is validated before it reaches SQL text.
                string orgID = ToIntegerID(dp.UserInfo.OrgID);
                string childNodeSQL = SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", orgID, -1);
                if (childNodeSQL == "")
                {
                    childNodeSQL = "select OrganClassID from Sys_OrganClass where 1>2";
                }
                string strSql = "select Sys_OrganClass.ClassDeep from sys_organclass where OrganClassID = " + orgID;
                // The organ's ClassDeep picks which ClassNID column the declaring-organ subquery
                // filters on. A missing organ makes ToString throw, and the call returns false.
                string classDeep = db.ExecuteScalar(strSql).ToString();

                System.Text.StringBuilder declareOrgans = new System.Text.StringBuilder();
                declareOrgans.Append("SELECT tbVersion.VersionNum, tbVersion.PKValue, tbVersion.VerNumber  ");
                declareOrgans.Append("FROM tbVersion INNER JOIN tbTaskInfo ON tbVersion.PKValue = tbTaskInfo.TaskInfoID   ");
                declareOrgans.Append("inner join  ");
                declareOrgans.Append("(  ");
                // The subquery keeps tasks that have at least one declaring organ whose ancestor
                // at the user's depth is the user's organ. DISTINCT yields each task once, however
                // many such organs it has.
                declareOrgans.Append(" SELECT DISTINCT tbTaskOrganInfo.TaskInfoID FROM tbTaskOrganInfo INNER JOIN Sys_OrganClass ON tbTaskOrganInfo.DeclareOrganID = Sys_OrganClass.OrganClassID  ");
                declareOrgans.Append(" WHERE (Sys_OrganClass.Class{1}ID = {2})  ");
                declareOrgans.Append(") as tb1 on tb1.TaskInfoID = tbVersion.PKValue  ");
                declareOrgans.Append("WHERE  ");
                // Restricts to tbVersion rows of task records where TaskStatusNum is 2, the task
                // was created on or before today or has no creation date, and the end date is
                // today or later.
                declareOrgans.Append("(tbVersion.TableName = 'TBTASKINFO') AND (tbTaskInfo.TaskStatusNum = 2) AND  ");
                declareOrgans.Append("(tbTaskInfo.CreatDatetime <= '{0}' or tbTaskInfo.CreatDatetime is null) AND  ");
                declareOrgans.Append("(tbTaskInfo.EndDate >= '{0}') ");

                // Placeholders: {0} is today's date as yyyy-MM-dd text, {1} is the depth and {2}
                // is the organ ID. Depth 2 and organ 15 give "Class2ID = 15".
                string sql = string.Format(declareOrgans.ToString(), DateTime.Now.ToString("yyyy-MM-dd"), classDeep, orgID);

                System.Data.DataSet DataSetTemp = db.ExecuteDataset(sql);
                if (DataSetTemp.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in DataSetTemp.Tables[0].Rows)
                    {

                        //客户端没有此版本的任务
                        if (!dp.Tasks.ContainsKey(dr["PKValue"].ToString()))
                        {
                            // Tasks the client does not have are reported as 1 only when
                            // IsComparaAll is true; otherwise they are left out of the map.
                            if (IsComparaAll && !taskStatus.ContainsKey(dr["PKValue"].ToString()))
                            {
                                taskStatus.Add(dr["PKValue"].ToString(), 1);
                            }
                            continue;
                        }

                        //客户端版本小于库中的版本
                        if (dp.Tasks[dr["PKValue"].ToString()] < int.Parse(dr["VerNumber"].ToString()))
                        {
                            // A lower client version, for example 3 against VerNumber 5, marks the
                            // task 1. The ContainsKey guard stops a repeated row from throwing.
                            if (!taskStatus.ContainsKey(dr["PKValue"].ToString()))
                            {
                                taskStatus.Add(dr["PKValue"].ToString(), 1);
                            }
                        }
                        else
                        {
                            // A client version equal to or above VerNumber, for example 5 against
                            // 5, marks the task 2. This Add has no guard, so a task ID returned
                            // twice makes Add throw and the call returns false with a null map.
                            taskStatus.Add(dr["PKValue"].ToString(), 2);
                        }
                    }
                }

                return true;
            }
            catch
            {
                taskStatus = null;
                return false;
            }
        }

        /// <summary>
        /// 获取改变的任务的数据表和记录
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="TableProcessor">数据表处理者</param>
        /// <param name="strTaskInfoID">任务ID</param>
        /// <param name="strOrganInfo">机构ID</param>
        /// <param name="iExportType">导出类型</param>
        public static void GetExpotData(Database db, AbstractTableProcessor TableProcessor, string strTaskInfoID, string strOrganInfo, int iExportType, ref DataPackage outData)
        {
            // Any exception in this method is logged through ErrProcessor and swallowed. The
            // caller learns of a failure only from what outData lacks.
            string filter = "";
            try
            {
                // The task ID is validated once here and then concatenated into every filter
                // below.
                strTaskInfoID = ToIntegerID(strTaskInfoID);
                #region 任务的基础数据，创建任务用
                //任务 －》表单
                ArrayList arrlTableName;//表名
                ArrayList arrlTableClassID = new ArrayList();//数据表统类
                ArrayList arrlTableClassParentID;//数据表统类父子关系
                ArrayList arrlTableView;//业务视图
                ArrayList arrlViewTableName;//业务视图对应的表名
                // These two lookups run for every export type. Everything after them needs
                // iExportType 1, so other values leave outData untouched.
                CommonGetInfo.GetNewTableViewID(db, strTaskInfoID, out arrlTableView, out arrlViewTableName);//获得业务视图和表名
                CommonGetInfo.GetNewTableNames(db, strTaskInfoID, out arrlTableName);//有些表名不对应视图


                ArrayList arrlTableViewClassID = new ArrayList();//数据视图统类
                ArrayList arrlTableFormID;//任务表单
                ArrayList arrlTableFormClassID = new ArrayList();//任务表单统类
                ArrayList arrlTableFormClassParentID;//任务表单统类父子关系
                if (iExportType == 1)
                {
                    //1、任务基本数据的装载
                    //统类

                    CommonGetInfo.GetClassTableAllClassID(db, arrlTableName, "NAME", "TableClassID", ref arrlTableClassID);//表名和视图对应的统类
                    // Table classes of view source tables go into the same arrlTableClassID, which
                    // GetClassTableAllClassID fills by ref.
                    if (arrlViewTableName.Count > 0)
                        CommonGetInfo.GetClassTableAllClassID(db, arrlViewTableName, "NAME", "TableClassID", ref arrlTableClassID);


                    // Expands the collected table classes with all their ancestors, so the
                    // exported class rows include every level above each class.
                    CommonGetInfo.GetClassTableAllParent(db, "Sys_TableClass", "TableClassID", arrlTableClassID, out arrlTableClassParentID);
                    // View classes are collected from the business view IDs of the task's forms.
                    CommonGetInfo.GetClassTableAllClassID(db, arrlTableView, "ID", "BizViewClassID", ref arrlTableViewClassID);

                    CommonGetInfo.GetNewFormID(db, strTaskInfoID, out arrlTableFormID);
                    // The form list from GetNewFormID can be null; GetClassTableAllClassID then
                    // fails inside its own try and sets arrlTableFormClassID to null.
                    CommonGetInfo.GetClassTableAllClassID(db, arrlTableFormID, "FORM", "FormClassID", ref arrlTableFormClassID);
                    CommonGetInfo.GetClassTableAllParent(db, "Sys_FormClass", "FormClassID", arrlTableFormClassID, out arrlTableFormClassParentID);

                    //  2导出数据并产生sql
                    //  数据类表
                    if (CommonGetInfo.GetInFilter(arrlTableName, out filter, "str"))
                    {
                        // TABLE_NAME values are quoted through the "str" mode. Names from view
                        // source tables are OR-ed in when that list is non-empty.
                        filter = "SYS_TABLEDEF.TABLE_NAME in " + filter;
                        if (arrlViewTableName.Count > 0)
                        {

                            string strViewName = String.Empty;
                            if (CommonGetInfo.GetInFilter(arrlViewTableName, out strViewName, "str"))
                            {
                                filter = filter + " or SYS_TABLEDEF.TABLE_NAME in " + strViewName;
                            }
                        }



                        // Two-argument FillTable calls pass a table name and a condition. The
                        // four-argument calls below also pass a join expression for the rows to be
                        // read through.
                        TableProcessor.FillTable("SYS_TABLEDEF", filter, ref outData);
                    }



                    //数据统类
                    if (CommonGetInfo.GetInFilter(arrlTableClassParentID, out filter, "int"))
                    {
                        filter = "Sys_TableClass.TableClassID in " + filter;
                        TableProcessor.FillTable("SYS_TABLECLASS", filter, ref outData);
                    }
                    //数据字段
                    if (CommonGetInfo.GetInFilter(arrlTableName, out filter, "str"))
                    {
                        // Field definitions are selected through their parent table's name, so the
                        // join to Sys_TableDef supplies TABLE_NAME for the condition.
                        string strSql = "  Sys_TableDef "
                                        + " INNER JOIN "
                                        + "  Sys_TableFieldDef ON "
                                        + "   Sys_TableDef.TABLE_ID =  Sys_TableFieldDef.TABLE_ID";

                        string strSql2 = " (Sys_TableDef.TABLE_NAME IN " + filter + ")";
                        if (arrlViewTableName.Count > 0)
                        {

                            string strViewName = string.Empty;
                            if (CommonGetInfo.GetInFilter(arrlViewTableName, out strViewName, "str"))
                            {
                                strSql2 = strSql2 + " or (Sys_TableDef.TABLE_NAME in " + strViewName + ")";
                            }
                        }
                        TableProcessor.FillTable("SYS_TABLEFIELDDEF", strSql, strSql2, ref outData);
                    }

                    //业务视图类表
                    //业务视图统类

                    //数据统类
                    if (CommonGetInfo.GetInFilter(arrlTableViewClassID, out filter, "int"))
                    {
                        filter = "Sys_BizViewClass.BizViewClassID in " + filter;
                        // View classes, view definitions, view tables, view fields and view joins
                        // are all filtered by the same task view ID list.
                        TableProcessor.FillTable("Sys_BizViewClass", filter, ref outData);
                    }
                    //任务业务视图
                    if (CommonGetInfo.GetInFilter(arrlTableView, out filter, "int"))
                    {
                        filter = "Sys_BizViewDef.BizView_ID in " + filter;
                        TableProcessor.FillTable("Sys_BizViewDef", filter, ref outData);
                    }
                    //任务业务视图包含的表
                    if (CommonGetInfo.GetInFilter(arrlTableView, out filter, "int"))
                    {
                        filter = "Sys_BizViewTableDef.View_ID in " + filter;
                        TableProcessor.FillTable("Sys_BizViewTableDef", filter, ref outData);

                    }
                    //任务业务视图包含字段
                    if (CommonGetInfo.GetInFilter(arrlTableView, out filter, "int"))
                    {
                        // View fields are reached through their view table, because the VIEW_ID
                        // condition lives on Sys_BizViewTableDef.
                        string strSql = "   Sys_BizViewTableDef INNER JOIN "
                                        + "    Sys_BizViewFieldDef ON "
                                        + "     Sys_BizViewTableDef.BizTable_ID =  Sys_BizViewFieldDef.BizTable_ID";

                        string strSql2 = " (Sys_BizViewTableDef.VIEW_ID IN  " + filter + ")";
                        TableProcessor.FillTable("Sys_BizViewFieldDef", strSql, strSql2, ref outData);

                    }
                    //任务业务视图包含关联
                    if (CommonGetInfo.GetInFilter(arrlTableView, out filter, "int"))
                    {
                        filter = "Sys_BizViewTableJoinDef.BizVIEW_ID in " + filter;
                        TableProcessor.FillTable("Sys_BizViewTableJoinDef", filter, ref outData);

                    }

                    //表单
                    //数据统类
                    if (CommonGetInfo.GetInFilter(arrlTableFormClassParentID, out filter, "int"))
                    {
                        filter = "Sys_FormClass.FormClassID in " + filter;
                        // Form classes include the ancestors gathered by GetClassTableAllParent;
                        // form definitions are limited to the task's own forms.
                        TableProcessor.FillTable("Sys_FormClass", filter, ref outData);
                    }
                    //系统表单
                    if (CommonGetInfo.GetInFilter(arrlTableFormID, out filter, "int"))
                    {
                        filter = "Sys_FormDef.FORM_ID in " + filter;
                        TableProcessor.FillTable("Sys_FormDef", filter, ref outData);

                    }
                #endregion

                    #region	 基础数据处理完毕
                    //任务相关导出的内容
                    ArrayList arrlStrTaskInfoID = new ArrayList();
                    // The list holds just this task, so it can be passed to
                    // GetClassTableAllClassID with the "TASK" flag.
                    if (!arrlStrTaskInfoID.Contains(strTaskInfoID))
                    {
                        arrlStrTaskInfoID.Add(strTaskInfoID);
                    }
                    ArrayList arrlTaskClassID = new ArrayList();//任务统类
                    ArrayList arrlTaskClassParentID;//任务统类父子关系
                    CommonGetInfo.GetClassTableAllClassID(db, arrlStrTaskInfoID, "TASK", "TaskClassID", ref arrlTaskClassID);
                    // Task classes are expanded to their ancestors in the same way as table and
                    // form classes.
                    CommonGetInfo.GetClassTableAllParent(db, "tbTaskClass", "TaskClassID", arrlTaskClassID, out arrlTaskClassParentID);
                    //任务统类
                    if (CommonGetInfo.GetInFilter(arrlTaskClassParentID, out filter, "int"))
                    {
                        filter = "tbTaskClass.TaskClassID in " + filter;
                        TableProcessor.FillTable("tbTaskClass", filter, ref outData);
                    }



                    filter = "tbTaskInfo.TaskInfoID = " + strTaskInfoID;
                    // The task's own row is loaded by its validated ID.
                    TableProcessor.FillTable("TBTASKINFO", filter, ref outData);



                    // Declaring-organ rows are limited to the subtree of strOrganInfo through
                    // SelectChildNodeSQL with level -1. The same subquery is repeated for
                    // tbTaskOrganFormInfo so it picks the form rights of exactly those organ rows.
                    filter = "tbTaskOrganInfo.DeclareOrganID in (" + CommonGetInfo.SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", strOrganInfo, -1) + ") and TaskInfoID = " + strTaskInfoID;
                    TableProcessor.FillTable("tbTaskOrganInfo", filter, ref outData);

                    filter = "tbTaskOrganFormInfo.TaskOrganID in (SELECT TaskOrganID FROM tbTaskOrganInfo WHERE (DeclareOrganID IN ("
                            + CommonGetInfo.SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", strOrganInfo, -1) + ")) and (TaskInfoID=" + strTaskInfoID + "))";
                    TableProcessor.FillTable("tbTaskOrganFormInfo", filter, ref outData);

                    filter = "tbTaskFormInfo.TaskInfoID = " + strTaskInfoID;
                    // Task-form, record-field and table-field relation rows are all tied to the
                    // task by TaskInfoID.
                    TableProcessor.FillTable("tbTaskFormInfo", filter, ref outData);

                    filter = "tbRecordFieldRelation.TaskInfoID = " + strTaskInfoID;
                    TableProcessor.FillTable("tbRecordFieldRelation", filter, ref outData);

                    filter = "tbTableFieldRelation.TaskInfoID = " + strTaskInfoID;
                    TableProcessor.FillTable("tbTableFieldRelation", filter, ref outData);
                    //任务表单相关的关联，限制
                    if (CommonGetInfo.GetInFilter(arrlTableFormID, out filter, "int"))
                    {
                        // Form-field relations are keyed by form, so the integer form ID list is
                        // used instead of the task ID.
                        filter = "tbFormFieldRelation.TASKFORMID in " + filter;
                        TableProcessor.FillTable("tbFormFieldRelation", filter, ref outData);
                    }
                    #endregion

                    // Each data table of the task that is not yet in outData (keys compared in
                    // upper case) is added with "1<>1", a condition that matches no row. The
                    // business view named after the table is fetched as well.
                    foreach (string strTableLoadName in arrlTableName)
                    {
                        if (strTableLoadName != "" && !outData.Tables.ContainsKey(strTableLoadName.ToUpper()))
                        {
                            //数据是独立的数据表
                            TableProcessor.FillTable(strTableLoadName, "1<>1", ref outData);
                            TableProcessor.FillTable("Sys_BizViewDef", "BizView_NAME='" + strTableLoadName.Replace("'", "''") + "'", ref outData);
                        }
                    }

                    if (arrlViewTableName.Count > 0)
                    {
                        foreach (string strTableViewLoadName in arrlViewTableName)
                        {
                            if (strTableViewLoadName != "" && !outData.Tables.ContainsKey(strTableViewLoadName.ToUpper()))
                                //业务视图来源表，但表不在业务视图数据表中
                                //，判断是否包含，防止下边表覆盖导致数据丢失
                                TableProcessor.FillTable(strTableViewLoadName, "2>1", ref outData);
                        }
                    }
                    // The task's own version row is loaded last.
                    filter = "tableName='TBTASKINFO' AND PKValue=" + strTaskInfoID;
                    TableProcessor.FillTable("tbVersion", filter, ref outData);
                }
            }
            catch (Exception ex)
            {
                // The error is logged with the "任务导出" label and not rethrown.
                ErrProcessor.WriteLog(ex, "任务导出", false);
            }
        }
        /// <summary>
        /// 获取改变的任务的创建任务的数据
        /// </summary>
        /// <param name="db">数据库</param>
        /// <param name="TableProcessor">数据表处理者</param>
        /// <param name="dp">数据包</param>
        /// <returns>成功失败</returns>
        public static bool GetExportTaskData(Database db, AbstractTableProcessor TableProcessor, DataPackage dp, ref DataPackage outData)
        {
            try
            {
                ArrayList arrlTableName;
                string filter = "";
                string tempSql = "";
                // Join template for data tables, with {0} as the table name. For T_DATA it reads
                // "((tbTaskOrganInfo INNER JOIN tbTaskOrganFormInfo ON …) INNER JOIN T_DATA ON
                // tbTaskOrganFormInfo.TaskFormStorePKID = T_DATA.FieldFKID)".
                string strTableHase = " ((tbTaskOrganInfo INNER JOIN       tbTaskOrganFormInfo ON       tbTaskOrganInfo.TaskOrganID = tbTaskOrganFormInfo.TaskOrganID ) INNER JOIN      {0} ON       tbTaskOrganFormInfo.TaskFormStorePKID = {0}.FieldFKID)";
                // Condition template: {0} is the task ID and {1} is the organ subtree SQL. Task 7
                // gives "(tbTaskOrganInfo.TaskInfoID = 7) AND (tbTaskOrganInfo.DeclareOrganID IN
                // (<subtree select>))".
                string strHwaWhere = " (tbTaskOrganInfo.TaskInfoID = {0}) AND  (tbTaskOrganInfo.DeclareOrganID IN ({1}))";
                string childNodeSQL = "";

                List<string> taskids = new List<string>();

                #region 创建任务,添加 tbtaskinfo,tbversion表的数据
                string str_taskID;
                #region 添加tbtaskinfo和tbversion

                // Every requested task is validated, recorded, and its task row and version row
                // are loaded.
                foreach (string taskid in dp.Tasks.Keys)
                {
                    str_taskID = ToIntegerID(taskid);
                    taskids.Add(str_taskID);
                    TableProcessor.FillTable("TBTASKINFO", "tbTaskInfo.TaskInfoID =" + str_taskID, ref outData);
                    TableProcessor.FillTable("tbVersion", "tableName='TBTASKINFO' AND PKValue=" + str_taskID, ref outData);
                }
                // Keys of TBTASKINFO rows already in outData are added to the loop, so those tasks
                // are exported too; IndexOf keeps each ID once.
                if (outData.Tables.ContainsKey("TBTASKINFO") && outData.Tables["TBTASKINFO"].DataRows.Count > 0)
                {
                    //加入数据包中已有但未列出的任务
                    foreach (string t_str_TaskinfoID in outData.Tables["TBTASKINFO"].DataRows.Keys)
                    {
                        str_taskID = t_str_TaskinfoID;
                        if (taskids.IndexOf(str_taskID) == -1)
                        {
                            taskids.Add(str_taskID);
                        }
                    }
                }

                #endregion
                foreach (string task in taskids)
                {
                    // Keys taken from outData rows are validated here as well; a non-integer key
                    // throws and the method returns false.
                    str_taskID = ToIntegerID(task);

                    // A task with no data tables gets an empty list, so its inner table loop does
                    // nothing.
                    CommonGetInfo.GetNewTableNames(db, str_taskID, out arrlTableName);

                    // Subtree SQL for the user's organ. It is the same for every task but is
                    // rebuilt on each pass.
                    childNodeSQL = CommonGetInfo.SelectChildNodeSQL(db, "Sys_OrganClass", "OrganClassID", dp.UserInfo.OrgID, -1);

                    #region 添加tbtaskorganinfo  -4//任务子机构表或对应基础数据表或相关表

                    filter = "tbTaskOrganInfo.DeclareOrganID in (" + childNodeSQL + ") and TaskInfoID = " + str_taskID;
                    // Organ rows of this task are limited to declaring organs in the user's
                    // subtree.
                    TableProcessor.FillTable("tbTaskOrganInfo", filter, ref outData);

                    #endregion

                    #region 导出本机构或上级机构在此任务中的记录或上传局部机构的数据


                    filter = "tbTaskOrganFormInfo.TaskOrganID in (SELECT TaskOrganID FROM tbTaskOrganInfo WHERE (DeclareOrganID IN ("
                            + childNodeSQL + ")) and (TaskInfoID=" + str_taskID + "))";
                    // Form rights and log rows are tied to those same organ rows through a
                    // TaskOrganID subquery.
                    TableProcessor.FillTable("tbTaskOrganFormInfo", filter, ref outData);

                    filter = "tbTaskLogInfo.TaskOrganID in (Select TaskOrganID from tbTaskOrganInfo where DeclareOrganID in ("
                            + childNodeSQL + ") and TaskInfoID=" + str_taskID + ")";
                    TableProcessor.FillTable("tbTaskLogInfo", filter, ref outData);
                    #endregion

                    #region 导出任务def结构----SYS_FORMDEF、SYS_BIZVIEWTABLEDEF、SYS_TABLEDEF、Sys_BizViewDef和每个表中的数据


                    foreach (string tablename in arrlTableName)
                    {
                        tempSql = string.Format(strTableHase, tablename);
                        filter = string.Format(strHwaWhere, str_taskID, childNodeSQL);
                        // Loads only the records of each data table that are stored under form
                        // rights of organs in the subtree, joined as shown in strTableHase.
                        TableProcessor.FillTable(tablename, tempSql, filter, ref outData);
                    }

                    #endregion
                }
                #endregion


                return true;
            }
            catch
            {
                // Unlike GetExpotData, the exception here is not logged; the caller only sees
                // false.
                return false;
            }
        }


        /// <summary>
        /// 移除不属于本机构和下属机构的任务
        /// </summary>
        /// <param name="OrganIDs">机构满足条件的机构ＩＤ</param>
        /// <param name="data">数据包</param>
        /// <returns>成功失败</returns>
        public static bool RemoveTasks(Database db, ArrayList OrganIDs, ref DataPackage data)
        {
            // Any exception, including a missing table key in data.Tables, is logged and returns
            // false; data may already be partly pruned by then.
            try
            {
                // IDs of dropped tasks are removed from data.Tasks only after the loop over its
                // Keys has finished, so the collection being enumerated is not changed mid-loop.
                List<string> taskids = new List<string>();
                #region 移除不属于本机构和下属机构的任务
                foreach (string taskID in data.Tasks.Keys)
                {
                    // Returns this task's organ rows keyed by TaskOrganID; the keys are later used
                    // to remove rows directly.
                    Dictionary<string, DataRowInfo> dictDecOrgan = data.Tables["TBTASKORGANINFO"].Filter("TaskInfoID", "=", taskID);
                    //keyword 一个机构许可的任务
                    bool hasTaskID = false;
                    List<string> taskOrganIdList = new List<string>();
                    foreach (string keyword in dictDecOrgan.Keys)
                    {
                        string str_TaskOrganID = keyword;
                        string str_DecOrganID = dictDecOrgan[str_TaskOrganID].ValueLst["DECLAREORGANID"].ToString();
                        bool isfalse = false;
                        // The first organ row whose declaring organ is in OrganIDs keeps the task
                        // and stops the scan. Rows checked before it are queued for removal; rows
                        // after it are not examined. With OrganIDs {10, 11} and rows A(20), B(10),
                        // C(30), A is queued, B keeps the task and C stays.
                        if (OrganIDs.Contains(str_DecOrganID))
                        {
                            isfalse = true;
                            hasTaskID = true;
                            break;
                        }
                        if (!isfalse)
                        {
                            taskOrganIdList.Add(str_TaskOrganID);
                        }
                    }
                    // When no organ is permitted, the task row, its form rows, its organ rows and
                    // their organ-form rows are all removed.
                    if (!hasTaskID)
                    {
                        //移除此任务下的任务
                        data.Tables["TBTASKINFO"].DataRows.Remove(taskID);
                        taskids.Add(taskID);

                        //移除次任务相关的表单简表
                        data.Tables["TBTASKFORMINFO"].RemovRowValues("TASKINFOID", "=", taskID);
                        // RemovRowValues returns the TaskOrganIDs it removed, and those drive the
                        // organ-form cleanup.
                        List<string> taskOrganIds = data.Tables["TBTASKORGANINFO"].RemovRowValues("TASKINFOID", "=", taskID);
                        foreach (string taskOrganId in taskOrganIds)
                        {
                            string str_TaskOrganID = taskOrganId;
                            //移除此任务下的单位可读写的表单
                            data.Tables["TBTASKORGANFORMINFO"].RemovRowValues("TASKORGANID", "=", str_TaskOrganID);
                        }
                    }
                    // Organ rows queued during the scan, and their form-right rows, are removed
                    // even when the task itself is kept.
                    foreach (string tempTaskOrganId in taskOrganIdList)
                    {
                        string str_TaskOrganID = tempTaskOrganId;
                        data.Tables["TBTASKORGANFORMINFO"].RemovRowValues("TASKORGANID", "=", str_TaskOrganID);
                        data.Tables["TBTASKORGANINFO"].DataRows.Remove(str_TaskOrganID);
                    }
                }
                //数据库没有的，移除
                foreach (string taskId in taskids)
                {
                    data.Tasks.Remove(taskId);
                }

                //移除所有与此任务无关的记录集
                if (data.Tables.ContainsKey("TBVERSION"))
                {
                    //放入变量中，提高效率
                    GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo table = data.Tables["TBVERSION"];
                    // Version rows for task records are checked, and any row whose PKVALUE is no
                    // longer a key of data.Tasks is deleted.
                    Dictionary<string, DataRowInfo> drs = table.Filter("TABLENAME", "=", "TBTASKINFO");
                    foreach (string rs in drs.Keys)
                    {
                        //数据库没有的，移除
                        if (!data.Tasks.ContainsKey(drs[rs].ValueLst["PKValue".ToUpper()].ToString()))
                        {
                            table.DataRows.Remove(rs);
                        }
                    }
                }

                #endregion
                return true;
            }
            catch (Exception ex)
            {
                // The error is logged with the "移除不属于本机构和下属机构的任务" label and the method returns
                // false.
                ErrProcessor.WriteLog(ex, "移除不属于本机构和下属机构的任务", false);
                return false;
            }
        }
        /// <summary>
        /// 获取任务的版本号
        /// </summary>
        /// <param name="outData">数据</param>
        public static int GetTaskVerInfo(ref DataPackage outData, Database database)
        {
            // Refreshes outData.Tasks with the VerNumber stored in tbVersion for each task record.
            System.Text.StringBuilder strSQL = new System.Text.StringBuilder("");
            strSQL.AppendLine(" SELECT tbVersion.PKValue, tbVersion.VerNumber ");
            strSQL.AppendLine(" FROM tbVersion ");
            strSQL.AppendLine("  WHERE ( tbVersion.TableName='tbTaskInfo' ");
            // With no tasks the PKValue filter is left out, so every task version row is read and
            // every one of them is added to outData.Tasks.
            if (outData.Tasks.Count > 0)
            {
                strSQL.Append(" AND PKValue in (");
                foreach (string task in outData.Tasks.Keys)
                {
                    string str_taskID = task;
                    // Each key is validated here. A bad key throws ArgumentException before the
                    // try, so it reaches the caller without being logged.
                    strSQL.Append(ToIntegerID(str_taskID));
                    strSQL.Append(",");
                }
                // Drops the trailing comma. Tasks 3 and 8 give " AND PKValue in (3,8)", followed
                // by the ")" that closes the WHERE group.
                strSQL.Remove(strSQL.Length - 1, 1);
                strSQL.Append(")");
            }
            strSQL.Append(")");
            try
            {
                using (System.Data.IDataReader reader = database.ExecuteReader(strSQL.ToString()))
                while (reader.Read())
                {
                    string id = reader["PKValue"].ToString();
                    int version = Convert.ToInt32(reader["VerNumber"]);

                    // Known tasks get the database version written over their old value, and
                    // unknown ones are added. Tasks without a version row keep their previous
                    // value.
                    if (outData.Tasks.ContainsKey(id))
                    {
                        outData.Tasks[id] = version;
                    }
                    else
                    {
                        outData.Tasks.Add(id, version);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged together with the SQL text and rethrown as a new generic
                // Exception, without the original attached as inner exception.
                ErrProcessor.WriteLog(ex, "获取任务版号" + strSQL.ToString(), false);
                throw(new Exception("获取任务版号失败！"));
            }
            // Always returns 0; the versions are delivered through outData.Tasks.
            return 0;
        }

    }
}
