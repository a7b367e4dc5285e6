/*
 * Server-side data updater. The constructor builds a system table processor for the current
 * DbType, wraps it in a TaskProcessor, and registers dictionary processors for the version table
 * and the max-key table. ImportData sends an incoming package through these in a fixed order and
 * adds up their results.
 */
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using RALVAZA.Base.DataAccess;


namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 用于网络服务端的数据更新类
    /// </summary>
    public class WebSrvDataUpdate : AbstractDataUpdateClient
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        internal WebSrvDataUpdate()
        {
            sysTableProcessor = SysTableProcessorFactory.CreateTableProcessor(DbType); 
            TaskProcessor = new TaskProcessor(sysTableProcessor);
            //"服务端自动初始化的表"
            this.dictTableProcessor.Add(
                AbstractDicTableProcessor.Instance(AbstractTable.VerTableType, sysTableProcessor)
                );
            this.dictTableProcessor.Add(
                AbstractDicTableProcessor.Instance(AbstractTable.MaxKeyTableType, sysTableProcessor)
                );
        }

        /// <summary>
        /// 导入数据
        /// 1、任务数据的导入――要转换一次
        /// 2、basecode的数据导入，不需要转换
        /// 3、merge系统自带配置数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public override int ImportData(DataPackage data, ref DataPackage outdata)
        {
            int ret = 0;
            // Task data is imported first. It also fills outdata, including its task/version list.
            ret += TaskProcessor.AutoImportTaskData(data, ref outdata);
            foreach (AbstractDicTableProcessor processor in this.dictTableProcessor)
            {
                // The package is passed by reference, so each dictionary processor may change it
                // before the next processor and the final save see it.
                ret += processor.ImportDataPackage(ref data);
            }
            // Saves the package as the dictionary processors left it.
            ret += sysTableProcessor.SaveDataPackage(data);
            return ret;
        }
    }
}
