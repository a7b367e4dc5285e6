/*
 * Reads and writes task-related records. Form definitions and custom check relations are loaded
 * into entity objects, relations are written back through a data adapter, and urgent messages are
 * inserted under newly numbered keys. Every reader goes through Fill, which turns a query
 * exception into a false return, the exception message and a DataSet holding one empty table. So
 * each entity constructor still receives a table. Savers call the entity's CustombeforeSave, push
 * its dsBase through an adapter on the named table, then call afterSave, catching nothing.
 * Messages take two calls: SaveTaskMsgDetailInfo stores the text and yields its number, which
 * SaveTaskMsgInfo then references.
 */
using System;
using System.Data;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using RALVAZA.Base.DataAccess;
using RALVAZA.SystemFrame;

namespace GALBERIX.ZHTJ.Lib.Manager.Tasks
{
    /// <summary>
    /// 任务数据管理：任务报表定义、自定义勾稽关系的读取与保存，催办消息的保存
    /// 读取方法出错时实体为空集、错误信息写入 strErrMsg；保存方法出错时抛出，由调用方回滚事务
    /// </summary>
    public class TaskDataManage
    {
        #region 读取
        /// <summary>
        /// 任务的报表定义(Sys_FormDef，附任务报表ID、是否多记录与业务视图名)
        /// </summary>
        public static bool CreateTaskFormEntity(Database db, string strTaskInfoID, out FormEntity oFormEntity, out string strErrMsg)
        {
            const string sSql = @"SELECT F.*,T.TaskFormInfoID,T.IsMultied,T.IsPublic,B.BizView_NAME
                                  FROM (tbTaskFormInfo T INNER JOIN Sys_FormDef F ON T.TaskFormID = F.FORM_ID)
                                  LEFT JOIN Sys_BizViewDef B ON F.BizView_ID = B.BizView_ID
                                  WHERE T.TaskInfoID = @TaskInfoID";
            DataSet ds;
            // The task ID is bound as a parameter, and the entity is built even when the query
            // failed, from Fill's placeholder table.
            bool ok = Fill(db, sSql, new object[] { strTaskInfoID }, new string[] { "TaskInfoID" }, out ds, out strErrMsg);
            oFormEntity = new FormEntity(ds);
            return ok;
        }

        /// <summary>
        /// 任务的自定义表内勾稽关系
        /// </summary>
        public static bool CreateCustomFormFieldRelationEntity(Database db, string strTaskInfoID, out FieldRelation oEntity, out string strErrMsg)
        {
            DataSet ds;
            bool ok = Fill(db, "select * from tbCustomFormFieldRelation where TaskInfoID=@TaskInfoID",
                new object[] { strTaskInfoID }, new string[] { "TaskInfoID" }, out ds, out strErrMsg);
            oEntity = new FieldRelation(ds);
            return ok;
        }

        /// <summary>
        /// 任务的自定义记录间勾稽关系(iRelationNum 为 -1 时取全部)
        /// </summary>
        public static bool CreateCustomRecordFieldRelationEntity(Database db, int iRelationNum, string strTaskInfoID, out RecordFieldRelation oEntity, out string strErrMsg)
        {
            DataSet ds;
            // The table name concatenated into the SQL by FillCustom is a constant chosen here,
            // while the IDs are bound as parameters.
            bool ok = FillCustom(db, "tbCustomRecordFieldRelation", iRelationNum, strTaskInfoID, out ds, out strErrMsg);
            oEntity = new RecordFieldRelation(ds);
            return ok;
        }

        /// <summary>
        /// 任务的自定义表间勾稽关系(iRelationNum 为 -1 时取全部)
        /// </summary>
        public static bool CreateCustomTableFieldRelationEntity(Database db, int iRelationNum, string strTaskInfoID, out TableFieldRelation oEntity, out string strErrMsg)
        {
            DataSet ds;
            bool ok = FillCustom(db, "tbCustomTableFieldRelation", iRelationNum, strTaskInfoID, out ds, out strErrMsg);
            oEntity = new TableFieldRelation(ds);
            return ok;
        }
        #endregion

        #region 保存
        /// <summary>
        /// 保存自定义表间勾稽关系
        /// </summary>
        public static bool saveCustomTableFieldRelationEntity(Database db, int iTaskInfoID, ref TableFieldRelation oEntity, out string strErrMsg)
        {
            // The method either returns true with an empty message or throws; if the adapter write
            // throws, afterSave is skipped.
            strErrMsg = "";
            // CustombeforeSave must run before the write and afterSave only after it, as the same
            // order is kept by all three savers.
            oEntity.CustombeforeSave(db, iTaskInfoID.ToString());
            Save(db, "tbCustomTableFieldRelation", oEntity.dsBase);
            oEntity.afterSave();
            return true;
        }

        /// <summary>
        /// 保存自定义表内勾稽关系
        /// </summary>
        public static bool saveCustomFieldRelationEntity(Database db, string strTaskInfoID, ref FieldRelation oEntity, out string strErrMsg)
        {
            strErrMsg = "";
            oEntity.CustombeforeSave(db, strTaskInfoID);
            Save(db, "tbCustomFormFieldRelation", oEntity.dsBase);
            oEntity.afterSave();
            return true;
        }

        /// <summary>
        /// 保存自定义记录间勾稽关系
        /// </summary>
        public static bool saveCustomRecordFieldRelationEntity(Database db, string strTaskInfoID, ref RecordFieldRelation oEntity, out string strErrMsg)
        {
            strErrMsg = "";
            oEntity.CustombeforeSave(db, strTaskInfoID);
            Save(db, "tbCustomRecordFieldRelation", oEntity.dsBase);
            oEntity.afterSave();
            return true;
        }

        /// <summary>
        /// 保存催办消息内容，返回新的消息内容编号
        /// </summary>
        public static bool SaveTaskMsgDetailInfo(Database db, string strMsg, ref string strDetailNum)
        {
            // The new key is fetched before the insert, returned as a string, and parsed back to
            // int for the parameter. strDetailNum is set even when the insert affects no row, and
            // success means exactly one row affected.
            strDetailNum = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, "tbTaskMsgDetailInfo", "TaskMsgDetailNum", 0);
            return db.ExecuteNonQuery("INSERT INTO tbTaskMsgDetailInfo (TaskMsgDetailNum, TaskMsgInfo) VALUES (@TaskMsgDetailNum, @TaskMsgInfo)",
                ReflectionHelper.GetSqlParameterArray(new object[] { int.Parse(strDetailNum), strMsg },
                    new string[] { "TaskMsgDetailNum", "TaskMsgInfo" }, DB.Kind(db))) == 1;
        }

        /// <summary>
        /// 保存一条催办消息(任务单位、消息内容、发送单位、接收单位)
        /// </summary>
        public static bool SaveTaskMsgInfo(Database db, string strTaskOrganID, string strDetailNum, string strSendOrganID, string strReceiveOrganID)
        {
            // All IDs arrive as strings and go through int.Parse while the parameter array is
            // built, so an empty or non-numeric ID throws before the insert runs.
            string num = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, "tbTaskMsgInfo", "UrgentMsgNum", 0);
            return db.ExecuteNonQuery("INSERT INTO tbTaskMsgInfo (UrgentMsgNum, TaskOrganID, TaskMsgDetailNum, SendManageOrganID, ReceiveManageOrganID) VALUES (@UrgentMsgNum, @TaskOrganID, @TaskMsgDetailNum, @SendManageOrganID, @ReceiveManageOrganID)",
                ReflectionHelper.GetSqlParameterArray(new object[] { int.Parse(num), int.Parse(strTaskOrganID), int.Parse(strDetailNum), int.Parse(strSendOrganID), int.Parse(strReceiveOrganID) },
                    new string[] { "UrgentMsgNum", "TaskOrganID", "TaskMsgDetailNum", "SendManageOrganID", "ReceiveManageOrganID" }, DB.Kind(db))) == 1;
        }
        #endregion

        #region 私有方法
        private static bool Fill(Database db, string sql, object[] values, string[] names, out DataSet ds, out string strErrMsg)
        {
            strErrMsg = "";
            try
            {
                ds = db.ExecuteDataset(sql, ReflectionHelper.GetSqlParameterArray(values, names, DB.Kind(db)));
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                // The one empty table lets the entity constructors receive a table instead of an
                // empty DataSet.
                ds = new DataSet();
                ds.Tables.Add();
                return false;
            }
        }

        private static bool FillCustom(Database db, string table, int iRelationNum, string strTaskInfoID, out DataSet ds, out string strErrMsg)
        {
            // A value of -1 selects all relations of the task; any other value adds a RelationNum
            // filter, so 3 returns only relation 3.
            if (iRelationNum == -1)
                return Fill(db, "select * from " + table + " where TaskInfoID=@TaskInfoID",
                    new object[] { strTaskInfoID }, new string[] { "TaskInfoID" }, out ds, out strErrMsg);
            return Fill(db, "select * from " + table + " where TaskInfoID=@TaskInfoID and RelationNum=@RelationNum",
                new object[] { strTaskInfoID, iRelationNum }, new string[] { "TaskInfoID", "RelationNum" }, out ds, out strErrMsg);
        }

        /// <summary>
        /// 通过数据适配器把 DataSet 的增删改写回表
        /// </summary>
        private static void Save(Database db, string table, DataSet ds)
        {
            // IDataAdapter.Update writes only rows whose RowState is Added, Modified or Deleted,
            // so unchanged rows in dsBase issue no statements.
            IDataAdapter da = db.ExecuteDataAdapter("select * from " + table);
            da.Update(ds);
        }
        #endregion
    }
}
