using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.DataAccess;

namespace RALVAZA.SystemFrame
{
    /// <summary>
    /// 参数化语句的辅助方法
    /// </summary>
    public class ReflectionHelper
    {
        /// <summary>
        /// 按值和名称生成参数数组，参数的种类随数据库类型(SqlClient 或 OleDb)
        /// </summary>
        /// <param name="values">参数值</param>
        /// <param name="names">参数名(不带@)</param>
        /// <param name="dbType">数据库类型</param>
        public static IDataParameter[] GetSqlParameterArray(object[] values, string[] names, EDataBaseType dbType)
        {
            IDataParameter[] result = new IDataParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
                result[i] = Database.MakeInParam(dbType == EDataBaseType.SQL_SERVER, names[i].StartsWith("@") ? names[i] : "@" + names[i], values[i]);
            return result;
        }
    }

    /// <summary>
    /// 当前登录用户的数据库
    /// </summary>
    public class DB
    {
        /// <summary>
        /// 当前连接的参数种类
        /// </summary>
        public static EDataBaseType DbType
        {
            get { return Kind(WinConnectionPool.getInstance()); }
        }

        /// <summary>
        /// 连接的参数种类：SqlClient 连接为 SQL_SERVER，OleDb 连接为 ACCESS
        /// </summary>
        public static EDataBaseType Kind(Database db)
        {
            return db.lnIsSqlClient ? EDataBaseType.SQL_SERVER : EDataBaseType.ACCESS;
        }
    }
}
