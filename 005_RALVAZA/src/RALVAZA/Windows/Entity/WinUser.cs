/*
 * Client user entity that adds database connection and server settings to the base user. Each DB*
 * property reparses DbConnString, picks SQL Server or Jet key names according to DBType, and
 * returns an empty string when a key is absent or the string cannot be parsed.
 */
using System;
using System.Data.Common;

namespace RALVAZA.Windows.Entity
{
    /// <summary>
    /// 客户端用户实体类：在 RALVAZA.Base.User 之上加入服务器地址、代理与数据库连接信息
    /// </summary>
    [Serializable]
    public class WinUser : RALVAZA.Base.User
    {
        #region members
        private string m_DbConnString = "";
        private string m_ServerIP = null;
        private string m_ServerProxy = "";
        private bool m_NetConnect = false;
        #endregion

        #region properties
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string DbConnString
        {
            get { return m_DbConnString; }
            set { m_DbConnString = value; }
        }
        /// <summary>
        /// 服务器地址(为 null 时用代理类自带的地址)
        /// </summary>
        public string ServerIP
        {
            get { return m_ServerIP; }
            set { m_ServerIP = value; }
        }
        /// <summary>
        /// 代理服务器地址,空串表示不用代理
        /// </summary>
        public string ServerProxy
        {
            get { return m_ServerProxy; }
            set { m_ServerProxy = value; }
        }
        /// <summary>
        /// 网络是否连通
        /// </summary>
        public bool NetConnect
        {
            get { return m_NetConnect; }
            set { m_NetConnect = value; }
        }
        /// <summary>
        /// 数据库类型：true 为 SQL Server，false 为 Access(Jet)
        /// </summary>
        public bool DBType
        {
            get
            {
                // 与 Database 的判断一致：没有 Provider 的是 SqlClient，SQLOLEDB 也是 SQL Server
                string s = (m_DbConnString ?? "").ToUpper();
                // The test runs on the uppercased string: no PROVIDER keyword means SQL Server,
                // and so does SQLOLEDB after the start. For example, "Provider=SQLOLEDB;..." gives
                // true and "Provider=Microsoft.Jet.OLEDB.4.0;..." gives false.
                return s.IndexOf("PROVIDER") == -1 || s.IndexOf("SQLOLEDB") > 0;
            }
        }
        /// <summary>
        /// 数据库用户名
        /// </summary>
        public string DBUserID
        {
            get { return GetConnValue("User ID", "UID"); }
        }
        /// <summary>
        /// 数据库密码(Access 为数据库密码)
        /// </summary>
        public string DBPWD
        {
            // For Jet, the database password key is tried before the plain Password key.
            get { return DBType ? GetConnValue("Password", "PWD") : GetConnValue("Jet OLEDB:Database Password", "Password"); }
        }
        /// <summary>
        /// 数据库名(Access 为数据库文件)
        /// </summary>
        public string DBName
        {
            get { return DBType ? GetConnValue("Initial Catalog", "DataBase") : GetConnValue("Data Source"); }
        }
        /// <summary>
        /// 数据库服务器
        /// </summary>
        public string DBServer
        {
            // Jet connections name no server, so this is empty for them.
            get { return DBType ? GetConnValue("Data Source", "Server") : ""; }
        }
        #endregion

        #region 连接字符串解析
        /// <summary>
        /// 从连接字符串中取出第一个存在的键的值
        /// </summary>
        private string GetConnValue(params string[] keys)
        {
            // Every call builds a new builder, so each read reflects the current DbConnString.
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            try
            {
                builder.ConnectionString = m_DbConnString ?? "";
            }
            catch (ArgumentException)
            {
                // A malformed string makes the setter throw ArgumentException, and this method
                // turns that into an empty value instead of failing the property.
                return "";
            }
            // Keys are tried in order and matched case-insensitively, so the first listed synonym
            // present in the string wins.
            foreach (string key in keys)
            {
                object value;
                if (builder.TryGetValue(key, out value))
                    return value.ToString();
            }
            return "";
        }
        #endregion
    }
}
