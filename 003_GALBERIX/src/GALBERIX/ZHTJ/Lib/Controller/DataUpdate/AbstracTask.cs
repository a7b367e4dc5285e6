/*
 * Imports a data package of tasks, reporting units and form data into the local database, and
 * builds outgoing packages when task data is requested. ImportTaskData runs three stages in order,
 * each in its own try block: version reconciliation, pruning of unit rows, then deletion of stored
 * view rows that the package will replace. A failure in any stage is logged and returns 1, and the
 * later stages do not run. Pruning goes through HandleTaskData or HandleReWriteTaskData, which
 * edit the package in place. The export methods compare versions and copy each task's data into
 * outData through CommonGetInfo. Both paths use the TableProcessor that a subclass sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate.UpdateHandle.TaskHandle;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using RALVAZA.Base.Tools;
using RALVAZA.Base.DataAccess;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate.UpdateHandle.Data;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// Base for task importers and exporters: the virtual methods return 0 for success and 1 for
    /// failure, and DataPackage arguments are edited in place.
    /// </summary>
    public abstract class AbstracTask : ITask
    {
        /// <summary>
        /// 表格处理器
        /// </summary>
        protected AbstractTableProcessor TableProcessor;

        /// <summary>
        /// Round-trips the value through long so that only a plain integer is spliced into SQL or
        /// DataTable filter text; for example " 42" becomes "42". Text such as "4.2", a value
        /// outside the long range, or null (which Convert.ToString turns into "") throws, and the
        /// caller's catch turns that into a return of 1.
        /// </summary>
        private static string ToSqlNumber(object value)
        {
            return long.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture)
                .ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 导入报送数据
        /// </summary>
        /// <param name="data">报送数据内容</param>
        /// <returns>是否成功</returns>
        public virtual int ImportTask(DataPackage data)
        {
            // The base implementation imports nothing and reports success.
            return 0;
        }

        /// <summary>
        /// 导入任务数据
        /// </summary>
        /// <param name="data">任务数据内容</param>
        /// <returns>是否成功</returns>
        public virtual int ImportTaskData(DataPackage data, bool IsRewrite)
        {
            //处理版本表，清除有变化的任务单位
            try
            {
                // A null-type package or one with no tasks counts as success and leaves the
                // database untouched.
                if (data.DataType == CommonEnumer.DataType.Null || data.Tasks.Count == 0)
                {
                    return 0;
                }
                // Version cleanup and organ-class replacement are skipped when the local user is
                // the WebService account named here.
                if (DataUpdateModule.LocalUser.UserName != "国土WebService")
                {
                    //任务单元删除了，在发回来的包里MASTERURGANFORMIFO表也就没有了，
                    //删除master单位唯一编码与数据表中实际数据的对应关系，以便在发分单，补漏包时重建
                    bool verChanged = false;
                    // Local TBTASKINFO version rows: VERSIONNUM is matched against the package's
                    // TBVERSION keys, and PKVALUE holds the task id used in the delete below.
                    DataSet ds = DataUpdateModule.database.ExecuteDataset("select VERSIONNUM,PKVALUE,VERNUMBER from tbVersion where TABLENAME='TBTASKINFO'");
                    // Only keys that already exist locally with a different VERNUMBER cause a
                    // delete; keys that are new or unchanged are left alone.
                    foreach (string key in data.Tables["TBVERSION"].DataRows.Keys)
                    {
                        // If a key is not numeric, ToSqlNumber throws, so this stage logs the
                        // error and returns 1.
                        DataRow[] rows = ds.Tables[0].Select("VERSIONNUM=" + ToSqlNumber(key));
                        if (rows != null && rows.Length > 0)
                        {
                            if (data.Tables["TBVERSION"].DataRows[key].ValueLst["VERNUMBER"].ToString() != rows[0]["VERNUMBER"].ToString())
                            {
                                verChanged = true;
                                // Removes all local unit rows of a task whose version changed, so
                                // the package's unit rows can replace them.
                                string sql = "delete from tbTaskOrganInfo where TaskInfoID =" + rows[0]["PKVALUE"];
                                DataUpdateModule.database.ExecuteNonQuery(sql);
                            }
                        }

                    }
                    // Orphaned unit-form rows are cleared once after the loop, and only if at
                    // least one task's units were deleted.
                    if (verChanged)
                        DataUpdateModule.database.ExecuteNonQuery("DELETE FROM tbTaskOrganFormInfo WHERE (NOT (TaskOrganID IN (SELECT TaskOrganID FROM tbTaskOrganInfo)))");


                    // The organ-class table is replaced as a whole. All local rows are deleted,
                    // the package rows are inserted, and the version row is set to the package's
                    // version.
                    if (data.Tables.ContainsKey("SYS_ORGANCLASS"))
                    {
                        DataUpdateModule.database.ExecuteNonQuery("delete from SYS_ORGANCLASS");
                        AbstractTable tableinfo = TableFactory.CreateTable(data.Tables["SYS_ORGANCLASS"], (DatabaseType)DataUpdateModule.database.DataBaseType);
                        tableinfo.Database = DataUpdateModule.database;
                        tableinfo.AddALL();
                        DataUpdateModule.database.ExecuteNonQuery(string.Format("UPDATE TBVERSION  SET VERNUMBER ={0} WHERE TableName = 'SYS_ORGANCLASS'", tableinfo.Info.Version));
                        // Removed from the package once written, so the later stages and the
                        // caller no longer see it.
                        data.Tables.Remove("SYS_ORGANCLASS");
                    }
                }
            }
            catch (Exception ex)
            {
                // Returns before the pruning and deletion stages run.
                ErrProcessor.WriteLog(ex, "导入任务数据处理错误！",false);
                return 1;
            }

            //处理多出来的任务数据
            try
            {
                ///处理任务数据,处理各级单位自己看到的任务数据情况
                string strUserOrganID = DataUpdateModule.LocalUser.OrganID.ToString();
                // The child list drives RemoveTasks; the parent list is passed to the handlers,
                // which use it to decide who the next acceptor is.
                ArrayList arrAllChild = null;
                CommonGetInfo.GetAllChildManageOrgan(DataUpdateModule.database, strUserOrganID, out arrAllChild);
                ArrayList arrAllParent = null;
                CommonGetInfo.GetAllParentManageOrgan(DataUpdateModule.database, strUserOrganID, out arrAllParent);

                // Receives the package by ref and may drop tasks before the per-unit handling
                // below.
                CommonGetInfo.RemoveTasks(DataUpdateModule.database, arrAllChild, ref data);
                // A rewrite import resets acceptance fields without consulting local rows; the
                // normal import compares each unit against the rows already stored.
                if (IsRewrite)
                {
                    this.HandleReWriteTaskData(data, strUserOrganID, arrAllParent);
                }
                else
                {
                    this.HandleTaskData(data, strUserOrganID, arrAllParent);
                }

            }
            catch (Exception ex)
            {
                ErrProcessor.WriteLog(ex, "导入任务数据处理错误！", false);
                return 1;
            }

            //处理报送数据

            try
            {
                //处理报送数据
                List<string> pkids = new List<string>();
                DataRowInfo dr;
                // Collects the store keys of the unit-form rows left after pruning; data rows that
                // point to any other key are dropped below.
                foreach (DataRowInfo item in data.Tables["TBTASKORGANFORMINFO"].DataRows.Values)
                {
                    dr = item;
                    pkids.Add(dr.ValueLst["TASKFORMSTOREPKID"].ToString());
                }

                List<string> tablenames = new List<string>();
                // A table that has a FIELDFKID column is treated as a form data table. Its code is
                // upper-cased and then used as the key into data.Tables.
                foreach (TableInfo tableinfo in data.Tables.Values)
                {
                    if (tableinfo.Columns.ContainsKey("FIELDFKID"))
                    {
                        tablenames.Add(tableinfo.Code.ToUpper());
                    }
                }
                // Row ids are gathered first and removed afterwards, because removing from
                // DataRows while enumerating it would throw InvalidOperationException.
                foreach (string tablename in tablenames)
                {
                    List<string> rowids = new List<string>();
                    foreach (DataRowInfo row in data.Tables[tablename].DataRows.Values)
                    {
                        dr = row;
                        if (!pkids.Contains(dr.ValueLst["FIELDFKID"].ToString()))
                        {
                            rowids.Add(dr.ValueLst["FIELDPKID"].ToString());
                        }
                    }
                    foreach (string rowid in rowids)
                    {
                        data.Tables[tablename].DataRows.Remove(rowid);
                    }
                }

                // For each unit in the package, looks up its task's forms together with the view
                // table that holds each form's stored data.
                foreach (DataRowInfo row in data.Tables["TBTASKORGANINFO"].DataRows.Values)
                {
                    //删除指定数据的已存在数据
                    string sql = string.Format(@"SELECT F.*,T.TaskFormInfoID,T.IsMultied,T.IsPublic,B.BizView_NAME  
                                                        FROM (tbTaskFormInfo T  inner  join Sys_FormDef F on   T.TaskFormID = F.FORM_ID) 
                                                         left join Sys_BizViewDef B 
                                                        on F.BizView_ID = B.BizView_ID  
                                                        where TaskInfoID ={0} "
                                        , ToSqlNumber(row.ValueLst["TASKINFOID"]));

                    DataSet ds = DataUpdateModule.database.ExecuteDataset(sql);
                    foreach (DataRow row1 in ds.Tables[0].Rows)
                    {
                        // Every distinct FieldFKID stored for the unit in this view is checked,
                        // and each one the package replaces is deleted.
                        sql = string.Format(@"select distinct c.FieldFKID
                                    from 
                                    {0} c
                                    left join tbTaskOrganFormInfo b
                                    on c.FieldFKID=b.TASKFORMSTOREPKID 
                                    where b.TASKORGANID={1}"
                                        , row1["BizView_NAME"], ToSqlNumber(row.ValueLst["TASKORGANID"]));
                        // A stored key that the package does not carry in TBTASKORGANFORMINFO is
                        // kept. So units whose rows were pruned keep their existing data.
                        foreach (DataRow fkRow in DataUpdateModule.database.ExecuteDataset(sql).Tables[0].Rows)
                        {
                        object obj = fkRow[0];
                        if (obj != null)
                        {
                            //处理变更数据的情况
                            if (data.Tables["TBTASKORGANFORMINFO"].DataRows.ContainsKey(obj.ToString()))
                            {
                                try
                                {
                                    sql = string.Format("delete from {0} where FieldFKID={1}"
                                        , row1["BizView_NAME"], obj);

                                    DataUpdateModule.database.ExecuteNonQuery(sql);
                                }
                                catch
                                {
                                    throw new Exception();
                                }
                            }
                        }
                        }

                    }
                }
                // Reached only when all three stages finished without an exception.
                return 0;
            }
            catch (Exception ex)
            {
                ErrProcessor.WriteLog(ex, "导入任务数据处理错误！", false);
                return 1;
            }
        }

        /// <summary>
        /// 根据数据包的填报级次类型，自动处理导入的任务数据
        /// </summary>
        /// <param name="clientData">要导入的数据包</param>
        /// <param name="outData">返回的反馈数据包</param>
        /// <returns>是否成功</returns>
        public virtual int AutoImportTaskData(DataPackage clientData, ref DataPackage outData)
        {

            // The base implementation leaves outData unchanged and reports success.
            return 0;
        }

        /// <summary>
        /// Runs a normal (non-rewrite) import, then strips every table with TableTypeNr of 8 or
        /// less except TBTASKORGANINFO. The stripping happens even when the import returned 1, and
        /// the import's code is returned.
        /// </summary>
        public virtual int AutoImportTaskData(DataPackage data)
        {
            int result = 0;
            result += ImportTaskData(data, false);
            // Codes are collected first because data.Tables cannot be changed while its Values are
            // being enumerated.
            List<string> removeTables = new List<string>();
            foreach (TableInfo ti in data.Tables.Values)
            {
                if (ti.TableTypeNr <= 8)
                {
                    if (ti.Code.ToUpper() != "TBTASKORGANINFO")
                        removeTables.Add(ti.Code);
                }
            }
            foreach (string key in removeTables)
            {
                data.Tables.Remove(key);
            }
            return result;
        }

        /// <summary>
        /// Rewrite handling: unit rows that the local unit may accept are re-pointed to it and
        /// marked Send. Rows with no acceptor are dropped unless the task's manage organ is the
        /// package sender's organ. Local rows are not read.
        /// </summary>
        protected virtual int HandleReWriteTaskData(DataPackage data, string strUserOrganID, ArrayList arrAllParent)
        {
            foreach (string key in data.Tasks.Keys)
            {
                Dictionary<string, DataRowInfo> TaskOrganInfos = data.Tables["TBTASKORGANINFO"].Filter("TaskInfoID", "=", key);
                string sendTypeID = data.Tables["TBTASKINFO"].DataRows[key].ValueLst["SENDTYPEID"].ToString();
                string manageOrgID = data.Tables["TBTASKINFO"].DataRows[key].ValueLst["MANAGEORGANID"].ToString();

                List<string> removeTaskOrganIDs = new List<string>();

                foreach (string key1 in TaskOrganInfos.Keys)
                {
                    // Units the local unit declared itself: they are claimed only when they are
                    // already addressed to it and are neither Rejected nor Repeal.
                    if (TaskOrganInfos[key1].ValueLst["DECLAREORGANID"].ToString() == strUserOrganID)
                    {
                       
                        if (TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString() == strUserOrganID)
                        {
                            if (TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Rejected).ToString()
                                               && TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Repeal).ToString())
                            {
                                TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] = strUserOrganID;
                                TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"] = strUserOrganID;
                                TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"] = ((int)AcceptStatus.Send).ToString();
                            }
                        }
                    }
                    else
                    {
                        // SENDTYPEID "1": another unit's row is claimed only when the local unit
                        // manages the task, the row is addressed to it, and the status is
                        // StartSend.
                        if (sendTypeID == "1")
                        {
                            if (manageOrgID == strUserOrganID
                                && strUserOrganID == TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString()
                                && TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() == ((int)AcceptStatus.StartSend).ToString())
                            {
                                TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] = strUserOrganID;
                                TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"] = strUserOrganID;
                                if (TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Rejected).ToString())
                                    TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"] = ((int)AcceptStatus.Send).ToString();
                            }
                        }
                        else
                        {
                            // A row with an acceptor is claimed when its next acceptor is the
                            // local unit or one of its parents. A Repeal status is kept; any other
                            // status becomes Send.
                            if (TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] != null
                                    && !string.IsNullOrEmpty(TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"].ToString()))
                            {
                                if (arrAllParent.Contains(TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString())
                                    || strUserOrganID == TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString())
                                {
                                    TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] = strUserOrganID;
                                    TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"] = strUserOrganID;
                                    if (TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Repeal).ToString())
                                        TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"] = ((int)AcceptStatus.Send).ToString();
                                }
                                else
                                {
                                    if (strUserOrganID == TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString()
                                        && TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() == ((int)AcceptStatus.BackWait).ToString())
                                    {
                                        TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] = strUserOrganID;
                                        TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"] = strUserOrganID;
                                        TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"] = ((int)AcceptStatus.Send).ToString();
                                    }
                                }
                            }
                            else
                            {
                                // A row with no acceptor is dropped from the package unless the
                                // task is managed by the organ that sent the package.
                                if (manageOrgID != data.UserInfo.OrgID )
                                {
                                    removeTaskOrganIDs.Add(key1);
                                }
                            }
                        }
                    }
                }

                // Each unit's form rows are removed before the unit row itself, and only after the
                // scan, so that the TaskOrganInfos filter result is not changed mid-loop.
                foreach (string taskOrganID in removeTaskOrganIDs)
                {
                    data.Tables["TBTASKORGANFORMINFO"].RemovRowValues("TASKORGANID", "=", taskOrganID);
                    data.Tables["TBTASKORGANINFO"].DataRows.Remove(taskOrganID);
                }
            }
            return 0;
        }

        /// <summary>
        /// Normal import: each package unit row is compared with the local tbTaskOrganInfo row that
        /// has the same id. A unit is dropped from the package when the local state should win;
        /// otherwise its acceptance fields are re-pointed to the local unit.
        /// </summary>
        protected virtual int HandleTaskData(DataPackage data, string strUserOrganID, ArrayList arrAllParent)
        {
            foreach (string key in data.Tasks.Keys)
            {
                Dictionary<string, DataRowInfo> TaskOrganInfos = data.Tables["TBTASKORGANINFO"].Filter("TaskInfoID", "=", key);
                string sendTypeID = data.Tables["TBTASKINFO"].DataRows[key].ValueLst["SENDTYPEID"].ToString();
                string manageOrgID = data.Tables["TBTASKINFO"].DataRows[key].ValueLst["MANAGEORGANID"].ToString();

                List<string> removeTaskOrganIDs = new List<string>();
                // One query per task fetches every local unit row of that task; the rows are then
                // matched by TaskOrganID in memory.
                DataSet ds = TableProcessor.Database.ExecuteDataset(string.Format("SELECT TaskOrganID, DeclareOrganID, AcceptOrganID, AcceptStatusNum, NextAcceptOrganID FROM tbTaskOrganInfo WHERE (TaskInfoID = {0})", ToSqlNumber(key)));
                foreach (string key1 in TaskOrganInfos.Keys)
                {
                    DataRow[] rows = ds.Tables[0].Select(string.Format("TaskOrganID={0}", ToSqlNumber(key1)));
                    //多出来的已有数据给它去掉
                    if (rows.Length == 0 && DataUpdateModule.LocalUser.UserName == "国土WebService")
                    {
                        // Under the WebService account, a unit the local database does not already
                        // hold is dropped.
                        removeTaskOrganIDs.Add(key1);
                    }
                    else if (TaskOrganInfos[key1].ValueLst["DECLAREORGANID"].ToString() == strUserOrganID)
                    {
                       
                        // A self-declared unit with no status and no acceptor is dropped if it
                        // already exists locally; otherwise it is initialised as sent by the local
                        // unit.
                        if (String.IsNullOrEmpty(TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString())
                                            && TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"].ToString() == "")
                        {
                            if (rows.Length != 0)
                            {
                                removeTaskOrganIDs.Add(key1);
                            }
                            else
                            {
                                TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] = strUserOrganID;
                                TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"] = strUserOrganID;
                                TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"] = ((int)AcceptStatus.Send).ToString();
                            }

                        }
                        //主要处理自已在单机或在Web报送上传的情况,这样要是上发的数据状态为退回或重新报送才可上发
                        if (rows.Length != 0 && (rows[0]["ACCEPTSTATUSNUM"].ToString()==((int)AcceptStatus.BackWait).ToString()
                            || (rows[0]["ACCEPTORGANID"].ToString() == strUserOrganID && rows[0]["ACCEPTSTATUSNUM"].ToString() == ((int)AcceptStatus.Send).ToString())))
                        {
                            // The local row wins when it is BackWait, or when it was already sent
                            // by this unit. Such a key can be listed twice here, which the removal
                            // loop below tolerates.
                            removeTaskOrganIDs.Add(key1);
                        }
                    }
                    else
                    {
                        // SENDTYPEID "1": the manage organ claims StartSend rows not yet addressed
                        // to itself. Rows it has already accepted are dropped so they are not
                        // imported again.
                        if (sendTypeID == "1")
                        {
                                if (manageOrgID == strUserOrganID
                                    && TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() == ((int)AcceptStatus.StartSend).ToString()
                                    && TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString() != manageOrgID)
                                {
                                    TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] = strUserOrganID;
                                    TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"] = strUserOrganID;
                                    if (TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Repeal).ToString())
                                        TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"] = ((int)AcceptStatus.Send).ToString();
                                }
                                else if (TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"].ToString() == strUserOrganID)
                                {
                                    removeTaskOrganIDs.Add(key1);
                                }
                        }
                        else
                        {
                            // A row with an acceptor is compared against the local row's state.
                            // Any of the checks below can drop it, and each later check guards
                            // against adding the same key twice.
                            if (TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] != null 
                                && TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"].ToString() != "")
                            {

                                // Rows addressed to the local unit in StartSend or Rejected state
                                // are claimed. Rejected stays Rejected; StartSend becomes Send.
                                if ( TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString() == strUserOrganID
                                    && (TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() == ((int)AcceptStatus.StartSend).ToString()
                                    || TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() == ((int)AcceptStatus.Rejected).ToString()))
                                {
                                    TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"] = strUserOrganID;
                                    TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"] = strUserOrganID;
                                    if (TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Rejected).ToString()
                                        && TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Repeal).ToString())
                                        TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"] = ((int)AcceptStatus.Send).ToString();
                                }
                                else if (arrAllParent.Contains(TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString()))
                                {
                                    if (rows.Length != 0)
                                    {
                                        int orgInterval = CommonGetInfo.GetOrganInterval(DataUpdateModule.database, rows[0]["NEXTACCEPTORGANID"].ToString(), TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString());
                                        if (orgInterval > 0 && TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Rejected).ToString())
                                        {
                                            removeTaskOrganIDs.Add(key1);
                                        }
                                    }
                                }
                                else
                                {
                                    if (rows.Length != 0)
                                    {
                                        int orgInterval = CommonGetInfo.GetOrganInterval(DataUpdateModule.database, rows[0]["NEXTACCEPTORGANID"].ToString(), TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString());
                                        if (orgInterval > 0 && TaskOrganInfos[key1].ValueLst["ACCEPTSTATUSNUM"].ToString() != ((int)AcceptStatus.Rejected).ToString())
                                        {
                                            removeTaskOrganIDs.Add(key1);
                                        }
                                    }
                                }
                                // A local row that is waiting (BackWait or Waiting) keeps
                                // precedence over the package.
                                if (rows.Length != 0 && (rows[0]["ACCEPTSTATUSNUM"].ToString() == ((int)AcceptStatus.BackWait).ToString() ||rows[0]["ACCEPTSTATUSNUM"].ToString()==((int)AcceptStatus.Waiting).ToString()))
                                {
                                    if (!removeTaskOrganIDs.Contains(key1))
                                    {
                                        removeTaskOrganIDs.Add(key1);
                                    }
                                }
                                // If the package row's acceptor and next acceptor match the local
                                // row, it carries no change and is dropped. The one exception is
                                // both being "1", which keeps the row.
                                if (rows.Length != 0 && TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"].ToString() == rows[0]["ACCEPTORGANID"].ToString()&& TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString() == rows[0]["NEXTACCEPTORGANID"].ToString())
                                {
                                    if (TaskOrganInfos[key1].ValueLst["ACCEPTORGANID"].ToString() == "1" && TaskOrganInfos[key1].ValueLst["NEXTACCEPTORGANID"].ToString() == "1")
                                    {

                                    }
                                    else if (!removeTaskOrganIDs.Contains(key1))
                                    {
                                        removeTaskOrganIDs.Add(key1);
                                    }
                                }
                            }
                            else
                            {
                                // A row with no acceptor is dropped when a local row already
                                // exists; otherwise it is imported as it stands.
                                if (rows.Length != 0)
                                {
                                    removeTaskOrganIDs.Add(key1);
                                }
                            }
                        }
                    }
                }

                // Same removal order as the rewrite path: form rows first, then the unit row.
                foreach (string taskOrganID in removeTaskOrganIDs)
                {
                    data.Tables["TBTASKORGANFORMINFO"].RemovRowValues("TASKORGANID", "=", taskOrganID);
                    data.Tables["TBTASKORGANINFO"].DataRows.Remove(taskOrganID);
                }
            }
            return 0;
        }

        /// <summary>
        /// 导出报送数据
        /// </summary>
        /// <param name="data">请求导出数据包</param>
        /// <param name="outData">报送数据内容</param>
        /// <returns>是否成功</returns>
        public virtual int ExportTask(DataPackage data, ref DataPackage outData)
        {
            // Filled by CompareVersion with task id → flag; each flag is passed to GetExpotData.
            Dictionary<string, int> arrTaskFlag_Version = null;
            Database DB = null;
            try
            {
                DB = DataUpdateModule.database;
                switch (data.DataType)
                {
                    case CommonEnumer.DataType.GetAllData:
                    case CommonEnumer.DataType.GetVerInfo:
                        // A version request asks CompareVersion to copy unit info as well; a
                        // full-data request does not.
                        bool needCopyTaskOrganInfo = true;
                        if (data.DataType == CommonEnumer.DataType.GetAllData)
                        {
                            needCopyTaskOrganInfo = false;
                        }
                        // A failed comparison returns 1 with nothing exported.
                        if (CommonGetInfo.CompareVersion(DB, data, out arrTaskFlag_Version, needCopyTaskOrganInfo))
                        {
                            foreach (string key in arrTaskFlag_Version.Keys)
                            {
                                CommonGetInfo.GetExpotData(DB, this.TableProcessor, key, data.UserInfo.OrgID, arrTaskFlag_Version[key], ref outData);
                                // For flag 1, the requesting unit's own row for the task is marked
                                // Send to itself, but only if its status is still empty.
                                // ExecuteScalar gives null when no row exists, and the UPDATE then
                                // matches nothing.
                                if (arrTaskFlag_Version[key] == 1)
                                {
                                    object objstatus = DB.ExecuteScalar(string.Format(@"select  AcceptStatusNum from  tbTaskOrganInfo  where (TaskInfoID = {1} and DeclareOrganID = {0})",
                                ToSqlNumber(data.UserInfo.OrgID), ToSqlNumber(key)));
                                    if(objstatus==null||objstatus ==DBNull.Value)
                                        DB.ExecuteNonQuery(string.Format(@"UPDATE tbTaskOrganInfo SET AcceptStatusNum={2},NextAcceptOrganID={0}, AcceptOrganID={0} where (TaskInfoID = {1} and DeclareOrganID = {0})",
                                ToSqlNumber(data.UserInfo.OrgID), ToSqlNumber(key), (int)AcceptStatus.Send));
                                }
                            }
                            // Tells the receiver to write the package as a task update.
                            outData.DataType = CommonEnumer.DataType.WriteDataUpdateTask;
                            return 0;
                        }
                        return 1;
                    // These request types skip version comparison and export every requested task
                    // with flag 1.
                    case CommonEnumer.DataType.DownJoinTask: //分布更新
                    case CommonEnumer.DataType.KillingTask://继续报送
                    case CommonEnumer.DataType.GetTaskData://获取单个任务的最新版本数据
                        foreach (string key in data.Tasks.Keys)
                        {
                            CommonGetInfo.GetExpotData(DB, this.TableProcessor, key, data.UserInfo.OrgID, 1, ref outData);
                        }
                        outData.DataType = CommonEnumer.DataType.WriteDataUpdateTask;
                        return 0;
                    // Unknown request types report success without filling outData.
                    default:
                        return 0;
                }
            }
            catch
            {
                return 1;
            }
            finally
            {
                // Runs on every exit path, including the returns inside the switch, and disposes
                // the module's shared database object.
                DB.Dispose();
            }

        }

        /// <summary>
        /// 导出任务数据
        /// </summary>
        /// <param name="data">请求导出数据包</param>
        /// <param name="outData">任务数据内容</param>
        /// <returns>是否成功</returns>
        public virtual int ExportTaskData(DataPackage data, ref DataPackage outData)
        {
            Database DB = null;
            try
            {
                DB = DataUpdateModule.database;
                if (ExportTask(data, ref outData) == 0)
                {
                    if (!CommonGetInfo.GetExportTaskData(DB, this.TableProcessor, data, ref outData))
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
                outData.DataType = CommonEnumer.DataType.TaskData;
                return 0;
            }
            catch
            {
                return 1;
            }
            finally
            {
                DB.Dispose();
            }
        }

        /// <summary>
        /// 导出任务版本信息
        /// </summary>
        /// <param name="outData">任务数据内容</param>
        /// <returns>是否成功</returns>
        public virtual int ExportTaskVerInfo(ref DataPackage outData)
        {
            // Delegates entirely to CommonGetInfo and returns its status code.
            return CommonGetInfo.GetTaskVerInfo(ref outData, DataUpdateModule.database);
        }


    }
}
