/*
 * Checks a client-supplied digest against database records. IsSecretKey binds a login's staff
 * record to the first digest it sees and afterwards accepts only that digest. IsSuperKey accepts
 * any digest listed in a table's SuperKeyDigestNum column. Both return false on any database
 * error; string values are quoted through SqlText, while the table name is inserted as given.
 */
using System;
using System.Text;
using System.Data;
using RALVAZA.Base.DataAccess;

namespace RALVAZA.Base.Utility
{
    public class KeyCheckerUtility
    {
        /// <summary>
        /// 判断是否授权的硬件密钥
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="ClientDigest">客户端摘要</param>
        /// <param name="TableName">表名</param>
        /// <param name="LoginName">登录用户名</param>
        /// <returns>客户端摘要及服务器记录是否一致</returns>
        public static bool IsSecretKey(Database db, string ClientDigest, string TableName, string LoginName)
        {
            IDataReader dr = null;

            try
            {
                //获取硬件信息中的内存序列号
                dr = db.ExecuteReader(String.Format("select HardwareMemoryInfo,HardwareDigestNumber from {0} where ST_ID=(select ST_ID from Sys_StaffDef where ST_LoginName = '{1}')", TableName, SqlText(LoginName)));

                // With no matching row, the method skips both branches and returns true at the
                // end.
                if (dr.Read())
                {
                    // An empty or NULL stored digest means none is bound yet. The reader is closed
                    // before the update so it no longer holds the connection, the client's digest
                    // is stored, and the call returns true.
                    if (Convert.IsDBNull(dr.GetValue(1)) || dr.GetValue(1).ToString() == "")
                    {
                        //还未授权          
                        dr.Close();
                        //更新客户端的摘要
                        db.ExecuteNonQuery(String.Format("update {0} set HardwareDigestNumber='{1}' where ST_ID=(select ST_ID from Sys_StaffDef where ST_LoginName = '{2}') ",
                                                               TableName, SqlText(ClientDigest), SqlText(LoginName)));
                    }
                    else
                    {
                        // The comparison is ordinal and case-sensitive: a stored "ab12" rejects a
                        // client "AB12".
                        if (dr.GetString(1) != ClientDigest)
                        {
                            return false;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                //可能出错，一律认为不授权。
                string s = e.Message;
                // Errors, including a missing table, deny access instead of propagating.
                return false;
            }
            finally
            {
                if (dr != null)
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
            return true;
        }

        /// <summary>
        /// 判断是否授权的超级密钥
        /// </summary>
        /// <param name="db">数据库连接</param>
        /// <param name="ClientDigest">客户端摘要</param>
        /// <param name="TableName">表名</param>
        /// <returns>客户端摘要及服务器记录是否一致</returns>
        public static bool IsSuperKey(Database db, string ClientDigest, string TableName)
        {

            try
            {
                // A zero count means the digest is unknown. A null scalar would throw at ToString
                // and also end in false through the catch.
                if (db.ExecuteScalar(String.Format("select count(*) from {0} where SuperKeyDigestNum = '{1}'", TableName, SqlText(ClientDigest))).ToString() == "0")
                {
                    //不是已知的超级加密狗
                    return false;
                }
            }
            catch (Exception)
            {
                //可能出错，一律认为不是超级密钥
                return false;
            }
            return true;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside its SQL string literal: a'b
            // becomes a''b, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
