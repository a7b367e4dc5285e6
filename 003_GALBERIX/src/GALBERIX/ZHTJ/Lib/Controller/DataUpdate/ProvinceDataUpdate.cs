/*
 * Sets up the province-side data update client. Its internal constructor builds one system table
 * processor for the client's DbType, wraps it in a TaskProcessor, and registers dictionary table
 * processors for the version and max-key table types.
 */
using System.Data;
using RALVAZA.Base.DataAccess;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 省级用户端
    /// </summary>
    public class ProvinceDataUpdate : AbstractDataUpdateClient
    {
        #region === 范型单例调用实现的构造函数 ===

        internal ProvinceDataUpdate()
        {
            // The system table processor must be created first, because the task processor and
            // both dictionary processors below are built on it.
            sysTableProcessor = SysTableProcessorFactory.CreateTableProcessor(DbType);
            TaskProcessor = new TaskProcessor(sysTableProcessor);
            dictTableProcessor.Add(AbstractDicTableProcessor.Instance(AbstractTable.VerTableType, sysTableProcessor));
            dictTableProcessor.Add(AbstractDicTableProcessor.Instance(AbstractTable.MaxKeyTableType, sysTableProcessor));
        }
        #endregion

    }
}
