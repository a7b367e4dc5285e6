/*
 * Hands out Database connections through ConnectionPool.getBaseInstance; the overload with no
 * argument uses the connection string of the shared LoginUser.
 */
using System;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.Controller;

namespace RALVAZA.Windows.DataAccess
{
    /// <summary>
    /// 客户端数据库连接：默认用当前登录用户的连接字符串
    /// </summary>
    public class WinConnectionPool
    {
        /// <summary>
        /// 返回当前登录用户数据库的连接
        /// </summary>
        public static Database getInstance()
        {
            // DbConnString is read on every call, so it must be set, as login does, before the
            // first call; a later change applies to later calls.
            return getInstance(LoginUser.CreateInstance().DbConnString);
        }

        /// <summary>
        /// 返回指定连接字符串的数据库连接
        /// </summary>
        /// <param name="strConnString">数据库连接字符串</param>
        public static Database getInstance(string strConnString)
        {
            return ConnectionPool.getBaseInstance(strConnString);
        }
    }
}
