/*
 * Loads the Sys_BizNavigation rows whose Implement is not 1, ordered by PBizNavID and SortNum,
 * using the caller's connection. A failure returns null with the error text in strErrMsg.
 */
using System;
using RALVAZA.Base.DataAccess;

namespace RALVAZA.Base.Utility
{
    public class NavUtility
    {

        #region 获取对象浏览项数据

        /// <summary>
        /// 获取对象浏览项数据
        /// </summary>
        /// <param name="strErrMsg">返回的错误码</param>
        /// <returns>返回的数据集</returns>
        public static System.Data.DataTable getECABizNavigation(Database clsDB, out string strErrMsg)
        {
            strErrMsg = string.Empty;

            // Under standard SQL, rows where Implement is NULL also fail the <> test and are left
            // out.
            string strSQL = "SELECT * From Sys_BizNavigation  where Implement <> 1 order by PBizNavID,SortNum";

            try
            {
                return clsDB.ExecuteDataset(strSQL).Tables[0];
            }
            catch (Exception err)
            {
                strErrMsg = err.Message;
                return null;
            }
        }

        #endregion
    }
}
