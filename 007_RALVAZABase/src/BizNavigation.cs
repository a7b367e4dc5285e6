/*
 * Reads every row of Sys_BizNavigation into a DataTable, sorted by PBizNavID and then SortNum so
 * that entries sharing a parent sit together in order. One overload creates and disposes its own
 * Database. The other uses the caller's connection and reports a failure as a null table plus a
 * message.
 */
using System;
using System.Data;
using System.Data.OleDb;
using RALVAZA.Base.Exceptions;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base;
using RALVAZA.Base.Entity;
using RALVAZA.Base.Entity.Business;

namespace RALVAZA.Base
{
    /// <summary>
    /// 浏览项定义工具类，主要用于与浏览项对象定义表进行交互
    /// </summary>
    public class BizNavigation
    {
        #region 获取浏览项信息

        /// <summary>
        /// 获取浏览项信息
        /// </summary>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static DataTable getECABizNavigation(out string strErrMsg)
        {
            // The connection is created here and released in finally, so it is disposed on every
            // path out of the inner call.
            Database m_Database = new Database();

            try
            {
                return getECABizNavigation(m_Database, out strErrMsg);
            }
            finally
            {
                if (m_Database != null) m_Database.Dispose();
            }
 
        }
        /// <summary>
        /// 获取对象浏览项数据
        /// </summary>
        /// <param name="strErrMsg">返回的错误码</param>
        /// <returns>返回的数据集</returns>
        public static DataTable getECABizNavigation(Database clsDB ,out string strErrMsg)
        {
            // Cleared first, so an empty message with a non-null table means success.
            strErrMsg = string.Empty;

            string strSQL = "SELECT * From Sys_BizNavigation order by PBizNavID,SortNum";

            try
            {
                return clsDB.ExecuteDataset(strSQL).Tables[0];
            }
            catch (System.Exception err)
            {
                // Any failure, including a missing table, becomes a null return with the exception
                // text in strErrMsg. Nothing is rethrown.
                strErrMsg = err.Message;
                return null;
            }
        }

        #endregion
    }
}
