/*
 * Builds a new Database from the given connection string on every call; nothing is kept or reused
 * here, so each caller owns the returned object and disposes it.
 */
#region Using Directives



#endregion
namespace RALVAZA.Base.DataAccess
{
    /// <summary>
    /// ConnectionPool类负责根据连接字符串创建数据库连接对象
    /// 该链接对象将可以使用System.IDisposable接口来释放，将对象销毁
    /// </summary>
    public class ConnectionPool
    {
        /// <summary>
        /// 返回当前使用连接字符串进行连接的数据库连接
        /// </summary>
        /// <param name="ConnectString">数据库连接字符串</param>
        /// <returns>当前使用连接字符串进行连接的数据库连接</returns>
        public static  Database getBaseInstance(string ConnectString)
        {
            return  new Database(ConnectString);
        }
    }
}
