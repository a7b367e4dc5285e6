/*
 * Turns user-defined exception codes into a name, cause and solution by looking them up in the
 * Sys_ExceptionDic table. The constructor loads every row for one business code into a
 * process-wide static cache. FetchException then searches that cached table for a single exception
 * code and writes the texts onto the exception it is given. Any missing text becomes 未知.
 */
using System;
using System.Collections;
using System.Data;
using RALVAZA.Base.DataAccess;

namespace RALVAZA.Base.Exceptions
{
    /// <summary>
    /// 自定义异常解析类
    /// 将用户定义的异常码解析为异常名称、异常理由、异常解决方案
    /// </summary>
    public class ExceptionDic
    {
        /// <summary>
        /// Static, so one cache is shared by all instances. Entries are never removed or refreshed,
        /// so edits to the table are seen only by a new process.
        /// </summary>
        private static Hashtable m_hashExpTable;
        private string m_ExBizCode;
        /// <summary>
        /// 构造函数
        /// 根据传入的捕捉到异常的业务代码将相关业务的异常dataset放入hashtable中
        /// </summary>
        /// <param name="strExBizCode">业务代码</param>
        public ExceptionDic(string strExBizCode)
        {
            Database db = null;
            try
            {
                m_ExBizCode = strExBizCode;
                if (m_hashExpTable == null)
                    m_hashExpTable = new Hashtable();

                // A business code that is already cached skips the query, so each code reaches the
                // database at most once per process.
                if (m_hashExpTable.ContainsKey(strExBizCode))
                    return;

                string strTemp = "select ExCode,ExName,ExCause,ExSolution from Sys_ExceptionDic where ExBizCode='{0}'";
                // Single quotes are doubled before insertion, and ToUpper then applies to the
                // whole statement, including the inserted code value.
                strTemp = string.Format(strTemp, strExBizCode.Replace("'", "''")).ToUpper();

                db = new Database();
                // Only the first result table is kept. If the query or Add throws, the empty catch
                // swallows it and nothing is cached, so a later instance for the same code runs
                // the query again.
                m_hashExpTable.Add(strExBizCode, db.ExecuteDataset(strTemp).Tables[0]);
            }
            catch
            {
            }
            finally
            {
                if (db != null)
                    db.Dispose();
            }
        }

        /// <summary>
        /// 根据异常码取出异常详细信息。
        /// </summary>
        /// <param name="code">24位数字，两个6位数为异常集合的编号，三个4位数分别代表异常类、异常方法和错误类型。</param>
        /// <param name="ex">自定义的异常类。</param>
        public void FetchException(string code, Exception ex)
        {
            if (m_hashExpTable.ContainsKey(m_ExBizCode))
            {
                DataTable dt = m_hashExpTable[m_ExBizCode] as DataTable;
                if (dt != null)
                {
                    DataRow[] dr = null;
                    // A null code formats as an empty string, giving the filter EXCODE=''.
                    dr = dt.Select(string.Format("EXCODE='{0}'", code == null ? null : code.Replace("'", "''")));

                    if (dr != null && dr.Length > 0)
                    {
                        // Only the first matching row is used, and each DBNull column becomes 未知
                        // independently of the others.
                        if (dr[0]["EXNAME"] != System.DBNull.Value)
                            ex.Name = (string)dr[0]["EXNAME"];
                        else
                            ex.Name = "未知";

                        if (dr[0]["EXCAUSE"] != System.DBNull.Value)
                            ex.Cause = (string)dr[0]["EXCAUSE"];
                        else
                            ex.Cause = "未知";

                        if (dr[0]["EXSOLUTION"] != System.DBNull.Value)
                            ex.Solution = (string)dr[0]["EXSOLUTION"];
                        else
                            ex.Solution = "未知";

                        return;
                    }
                }
            }
            // Reached when there is no cached table or no matching row. Only this path overwrites
            // ex.Code; a match leaves Code as the caller set it.
            ex.Code = "未知";
            ex.Name = "未知";
            ex.Cause = "未知";
            ex.Solution = "未知";
        }
    }
}
