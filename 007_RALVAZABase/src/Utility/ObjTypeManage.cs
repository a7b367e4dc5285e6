/*
 * Looks up one object type definition by ID in the Sys_ObjTypeDef table through a Database
 * instance, and copies the first matching row's columns into a new ObjType. It returns null in
 * three cases: a null or empty ID, no matching row, or any exception. Only after an exception does
 * strErrMsg hold a message; in the other two cases it stays empty.
 */
using System;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Entity;

namespace RALVAZA.Base.Utility
{
    /// <summary>
    /// 通用服务参数
    /// </summary>
    public class ObjTypeManage
    {
        /// <summary>
        /// 取得对象定义实体类
        /// </summary>
        /// <param name="clsDB"></param>
        /// <param name="strObjTypeID"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static ObjType CreateObjTypeEntity(Database clsDB, string strObjTypeID, out string strErrMsg)
        {
            strErrMsg = string.Empty;
            if (strObjTypeID == null || strObjTypeID == "")
            {
                return null;
            }
            try
            {
                ObjType objObjType = new ObjType();
                string strSQL = "SELECT * From Sys_ObjTypeDef  where ObjTypeID ='{0}'";
                // Quotes are doubled before the ID goes into the quoted literal, so an ID of A'B
                // becomes 'A''B' in the SQL and matches the stored value A'B.
                DataSet ds = clsDB.ExecuteDataset(string.Format(strSQL, strObjTypeID.Replace("'", "''")));
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read. Each value goes through ToString, so a database
                    // null becomes an empty string.
                    objObjType.ObjTypeID = ds.Tables[0].Rows[0]["ObjTypeID"].ToString();
                    objObjType.ObjTypeName = ds.Tables[0].Rows[0]["ObjTypeName"].ToString();
                    objObjType.ClassTableName = ds.Tables[0].Rows[0]["ClassTableName"].ToString();
                    objObjType.IDField = ds.Tables[0].Rows[0]["IDField"].ToString();
                    objObjType.NameField = ds.Tables[0].Rows[0]["NameField"].ToString();
                    objObjType.TableFilter = ds.Tables[0].Rows[0]["TableFilter"].ToString();
                    return objObjType;
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                return null;
            }
        }
    }
}
