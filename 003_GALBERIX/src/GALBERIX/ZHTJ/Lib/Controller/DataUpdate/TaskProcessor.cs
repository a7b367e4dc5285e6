/*
 * Fans each data-package operation out to a list of child tasks and adds up their return values,
 * acting as one composite task. The child list comes from TaskFactory, built from the table
 * processor passed to the constructor. The operations that fill an output package
 * (AutoImportTaskData with outData, ExportTask and ExportTaskData) then rebuild outData.Tasks from
 * the task-info and version tables the children wrote into it. That rebuild has to run after every
 * child has finished, because it reads only what is already in outData.Tables.
 */
using System;
using System.Collections.Generic;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 任务数据包的处理算法
    /// 采用“组合模式”思路进行实现
    /// </summary>
    public class TaskProcessor:ITask
    {
        /// <summary>
        /// 表操作的处理器
        /// </summary>
        private AbstractTableProcessor tableProcessor = null;
        #region  任务的抽象数据
        /// <summary>
        /// 与任务相关数据集
        /// 每一个与任务相关的部分都是一个任务
        /// </summary>
        private List<ITask> TaskList = new List<ITask>();
        #endregion 
        public TaskProcessor(AbstractTableProcessor tableProcessor)
        {
            // Replaces the empty list from the field initializer, so the tasks that run are
            // exactly those TaskFactory returns for this table processor.
            TaskList = TaskFactory.CreateTasks(tableProcessor);
            this.tableProcessor = tableProcessor;
        }
        /// <summary>
        /// 从任务数据包中导入任务
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int ImportTask(DataPackage data)
        {
            // Unlike the other methods, this one does not add up the children's results, so it
            // returns 0 whatever they return.
            int ret = 0;
            foreach (ITask task in TaskList)
            {
                task.ImportTask(data);
            }
            return ret;
        }
        /// <summary>
        /// 从任务数据包中导入任务
        /// 需要数据转换，功能是做数据存盘
        /// </summary>
        /// <param name="data">任务数据包</param>
        /// <returns></returns>
        public int ImportTaskData(DataPackage data, bool IsRewrite)
        {
            int ret = 0;
            foreach (ITask task in TaskList)
            {
                ret += task.ImportTaskData(data, IsRewrite);
            }
            return ret;
        }
        /// <summary>
        /// 从任务数据包中导入任务
        /// 需要数据转换，功能是做数据存盘
        /// </summary>
        /// <param name="clientData">任务数据包</param>
        /// <returns></returns>
        public int AutoImportTaskData(DataPackage clientData, ref DataPackage outData)
        {
            int ret = 0;
            foreach (ITask task in TaskList)
            {
                ret += task.AutoImportTaskData(clientData, ref outData);
            }
            // Runs only after every child has added its tables to outData, because the
            // task/version list is computed from those tables.
            TaskInfoToLst(ref outData);
            return ret;
        }
        /// <summary>
        /// 从任务数据包中导入任务
        /// 需要数据转换，功能是做数据存盘
        /// </summary>
        /// <param name="data">任务数据包</param>
        /// <returns></returns>
        public int AutoImportTaskData(DataPackage data)
        {
            int ret = 0;
            foreach (ITask task in TaskList)
            {
                ret += task.AutoImportTaskData(data);
            }
            return ret;
        }

        /// <summary>
        /// 将任务导出数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public int ExportTask(DataPackage data, ref DataPackage outData)
        {
            int ret = 0;
            foreach (ITask task in TaskList)
            {
                ret += task.ExportTask(data, ref outData);
            }
            TaskInfoToLst(ref outData);
            return ret;
        }

        /// <summary>
        /// 将客户端获取任务的请求转换为返回任务数据结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        public int ExportTaskData(DataPackage data, ref DataPackage outData)
        {
            int ret = 0;
            foreach (ITask task in TaskList)
            {
                ret += task.ExportTaskData(data, ref outData);
            }
            TaskInfoToLst(ref outData);
            return ret;
        }

        /// <summary>
        /// 导出当前数据库里，关于任务的 所有任务版本信息
        /// </summary>
        /// <returns></returns>
        public int ExportTaskVerInfo(ref DataPackage outData)
        {
            int ret = 0;
            foreach (ITask task in TaskList)
            {
                ret += task.ExportTaskVerInfo(ref outData);
            }
            return ret;
        }

        /// <summary>
        /// 通过任务包中的数据 ,计算处 任务信息列表总对应的任务数据版本信息
        /// 结果结果数据转入到 outData.Tasks = lst
        /// 'Tasks'数据内容是  <任务ID,版本号>
        /// </summary>
        /// <param name="outData"></param>
        protected void TaskInfoToLst(ref DataPackage outData)
        {
            // The table and column names are upper-cased before use, so every lookup in Tables and
            // ValueLst below is done with upper-case keys.
            string taskinfo = "tbTaskInfo".ToUpper();
            string taskinfo_key = "TaskInfoID".ToUpper();
            string taskinfo_verkey = "VerNumber".ToUpper();
            string ver = "tbVersion".ToUpper();
            // Tasks is cleared first, so it reflects only the current tables. If either the
            // task-info table or the version table is absent, it stays empty.
            outData.Tasks.Clear();
            if ((outData.Tables.ContainsKey(taskinfo))&&(outData.Tables.ContainsKey(ver)))
            {
                TableInfo tableInfo1 = outData.Tables[taskinfo];
                TableInfo tableInfo2 = outData.Tables[ver];
                foreach (var DataRow in tableInfo1.DataRows.Values)
                {
                    // A task with no matching version row gets version 1.
                    int verNumber = 1;
                    string key = Convert.ToString(DataRow.ValueLst[taskinfo_key]);
                    // The version rows for this task are those whose PKValue equals the task ID.
                    // If several match, the last one read wins. Values below 1 are raised to 1: a
                    // VerNumber of 0 gives 1, and 5 stays 5.
                    var ll = tableInfo2.Filter("PKValue", "=", key);
                    foreach (var dr in ll.Values)
                    {
                        verNumber = Convert.ToInt32(dr.ValueLst[taskinfo_verkey.ToUpper()]);
                        verNumber = verNumber <1?1:verNumber;
                    }
                    outData.Tasks.Add(key, verNumber);
                }
            }
        }
    }
}
