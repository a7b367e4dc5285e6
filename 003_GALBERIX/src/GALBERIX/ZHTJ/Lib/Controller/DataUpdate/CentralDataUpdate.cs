/*
 * Coordinates data exchange for a central database by chaining a system-table processor, a task
 * processor that shares it, and an ordered list of dictionary-table processors, then adding up the
 * counts they return. Imports run the task step before the package's system tables are saved.
 * Exports write into a caller-supplied DataPackage, and each step adds to what the previous one
 * left. SendTaskData exports task data and then drops every table whose name contains SYS_.
 * CentralDataUpdate builds the processors for SQL Server.
 */
using System.Collections.Generic;
using System;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// The base class never assigns sysTableProcessor or TaskProcessor, so a subclass constructor
    /// must set both before any method here runs. The order of the dictTableProcessor entries is
    /// the order in which the dictionary steps run.
    /// </summary>
    public abstract class AbstractDataUpdateClient : IDataUpdate
    {
        /// <summary>
        /// 系统表处理器
        /// </summary>
        protected AbstractTableProcessor sysTableProcessor;
        /// <summary>
        /// 数据字典表处理器
        /// </summary>
        protected List<AbstractDicTableProcessor> dictTableProcessor = new List<AbstractDicTableProcessor>();
        /// <summary>
        /// 任务处理器
        /// </summary>
        protected TaskProcessor TaskProcessor;
        /// <summary>
        /// 数据库类型
        /// </summary>
        internal DatabaseType DbType = DatabaseType.SqlServer;

         #region IDataUpdate 成员

        /// <summary>
        /// 中心库数据保存
        /// </summary>
        /// <param name="data"></param>
        /// <exception cref="DataUpdateException"></exception>
        /// <returns></returns>
        public virtual int ImportData(DataPackage data, bool IsRewrite)
        {
            // The result is the task count plus the system-table count. The task import runs first
            // and uses IsRewrite; the system tables are then saved from the same incoming package.
            int Count = 0;
            Count += TaskProcessor.ImportTaskData(data, IsRewrite);
            Count += sysTableProcessor.SaveDataPackage(data);
            return Count;
        }

        /// <summary>
        /// 自动验证数据包，返回可以导入的数据包
        /// </summary>
        /// <param name="data">数据或验证报文</param>
        /// <param name="outdata">返回结果</param>
        /// <returns></returns>
        public virtual int ImportData(DataPackage data, ref DataPackage outdata)
        {
            int Count = 0;
            // The task processor fills outdata with what it accepts, but the system-table save
            // below still receives the original data, not outdata.
            Count += TaskProcessor.AutoImportTaskData(data, ref outdata);

            Count += sysTableProcessor.SaveDataPackage(data);
            return Count;
        }

        /// <summary>
        /// 任务导入
        /// </summary>
        /// <param name="data">用于导入的数据包（需全部表数据）</param>
        /// <returns>影响的行数</returns>
        /// <exception cref="DataUpdateException"></exception>
        public virtual int ImportTask(DataPackage data)
        {
            int Count = 0;
            Count += TaskProcessor.ImportTask(data);
            // Each dictionary processor gets data by reference and may replace it, so later
            // processors see what earlier ones left. In CentralDataUpdate the version table runs
            // before the max-key table.
            foreach (AbstractDicTableProcessor dictTable in dictTableProcessor)
            {
                Count += dictTable.ImportDataPackage(ref data);
            }
            return Count;
        }

        /// <summary>
        /// 导出本地信息
        /// </summary>
        /// <param name="outdata">输出参数：导出的数据内容，分类的表：信息、键集</param>
        /// <returns>影响的行数</returns>
        public virtual int ExportLocInfo(ref DataPackage outdata)
        {
            int Count = 0;
            Count += sysTableProcessor.ExprotTableInfo(ref outdata);
            Count += TaskProcessor.ExportTaskVerInfo(ref outdata);
            return Count;
        }

        /// <summary>
        /// 导出可供制定的任务描述信息
        /// </summary>
        /// <param name="data">根据制定后的数据包导出</param>
        /// <param name="outdata">输出参数：导出的数据内容，分类的表：信息、键集</param>
        /// <returns>影响的行数</returns>
        public virtual int ExportTask(DataPackage data, ref DataPackage outdata)
        {
            int Count = 0;
            Count += TaskProcessor.ExportTask(data, ref outdata);
            foreach (AbstractDicTableProcessor dictTable in dictTableProcessor)
            {
                Count += dictTable.ExportDataPackage(data, ref outdata);
            }
            return Count;
        }

        /// <summary>
        /// 执行导出任务
        /// </summary>
        /// <param name="data">导出指定任务</param>
        /// <param name="outdata">输出参数：导出的数据内容，分类的表：信息、键集</param>
        /// <returns>影响的行数</returns>
        /// <exception cref="DataUpdateException">处理异常</exception>
        public virtual int ExportTaskData(DataPackage data, ref DataPackage outdata)
        {
            int Count = 0;
            // Organisation classes go into outdata before the task data and dictionary tables;
            // apart from this first step the export matches ExportTask.
            Count += sysTableProcessor.ExportSys_OrganClass(data, ref outdata);
            Count += TaskProcessor.ExportTaskData(data, ref outdata);
            foreach (AbstractDicTableProcessor dictTable in dictTableProcessor)
            {
                Count += dictTable.ExportDataPackage(data, ref outdata);
            }

            return Count;
        }

        /// <summary>
        /// 发送任务到中心库
        /// </summary>
        /// <remarks>
        /// 发送的时候不可以发送系统表数据
        /// </remarks>
        /// <param name="taskdata">需要发送的任务</param>
        /// <param name="outdata">输出任务</param>
        /// <returns></returns>
        /// <exception cref="DataUpdateException"></exception>
        public virtual int SendTaskData(DataPackage taskdata, ref DataPackage outdata)
        {
            int Count = 0;
            Count += TaskProcessor.ExportTaskData(taskdata, ref outdata);
            List<string> removetable = new List<string>();
            // Names are collected first and removed in a second loop, because removing from Tables
            // while enumerating its Keys would break the enumeration. The match is case-sensitive
            // and can fall anywhere in the name: SYS_ORGAN and T_SYS_X are removed, while
            // Sys_Organ is kept.
            foreach (string tname in outdata.Tables.Keys)
            {
                if (tname.IndexOf("SYS_") != -1)
                {
                    removetable.Add(tname);
                }
            }
            foreach (string tname in removetable)
            {
                outdata.Tables.Remove(tname);
            }
            // DataType is set after the filtering, so the returned package carries 3 whatever the
            // processor wrote there.
            outdata.DataType = 3;
            return Count;
        }

        /// <summary>
        /// 服务器收到任务数据
        /// </summary>
        /// <param name="data"></param>
        /// <exception cref="DataUpdateException"></exception>
        /// <returns></returns>
        public virtual int AcceptTaskData(DataPackage data)
        {
            int Count = 0;
            // Unlike the two-argument ImportData, this calls the auto-import overload that takes
            // no output package.
            Count += TaskProcessor.AutoImportTaskData(data);
            Count += sysTableProcessor.SaveDataPackage(data);
            return Count;
        }
        #endregion
    }

    public class CentralDataUpdate : AbstractDataUpdateClient
    {
        internal CentralDataUpdate()
        {
            // The system-table processor is built first because the task processor and both
            // dictionary processors are handed it. DbType still holds its SqlServer initial value
            // here, since field initializers run before constructor bodies.
            sysTableProcessor = SysTableProcessorFactory.CreateTableProcessor(DbType);
            TaskProcessor = new TaskProcessor(sysTableProcessor);
            // The order of adding sets the processing order: the version table, then the max-key
            // table.
            dictTableProcessor.Add(AbstractDicTableProcessor.Instance(AbstractTable.VerTableType, sysTableProcessor));
            dictTableProcessor.Add(AbstractDicTableProcessor.Instance(AbstractTable.MaxKeyTableType, sysTableProcessor));
        }
    }
}
