/*
 * Maps a database type to its table processor: Access and SqlServer each get a new instance per
 * call, and any other value yields null, so callers must check the result before use.
 */
namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// 自定义系统表处理工厂
    /// </summary>
    public class SysTableProcessorFactory
    {
        /// <summary>
        /// 创建自定义系统表处理工厂的工厂方法
        /// </summary>
        /// <param name="DbType">数据库类型</param>
        /// <returns></returns>
        internal static AbstractTableProcessor CreateTableProcessor(GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DatabaseType DbType)
        {
            switch (DbType)
            {
                case DatabaseType.Access:
                    return new AccessTableProcessor();
                case DatabaseType.SqlServer:
                    return new SqlServerTableProcessor();
                default:
                    return null;
            }

        }
    }
}
