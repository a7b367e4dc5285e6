/*
 * Reads business-view metadata: the list of views, one view's fields with their lookup settings,
 * the lookup fields reached from a field, and a single view's row. Two static exclusion lists
 * filter the field-detail query. They are set beforehand through the write-only
 * ExcludeBizTableNames and ExcludeFieldNames properties, which turn them into quoted SQL lists.
 * Every query takes its own connection from WinConnectionPool and disposes it when done. A failure
 * returns null, with the message in strErrMsg where that parameter exists.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using RALVAZA.Base;


namespace RALVAZA.Windows.FormDesign.Controller
{
    public class OperationLogic
    {
        /// <summary>
        /// Holds comma-separated quoted literals ready for NOT IN, where null or empty means no
        /// filter. Because the field is static, a value set once applies to every later
        /// GetBizViewFieldDetails call in the process until it is replaced.
        /// </summary>
        private static string m_ExcludeBizTableNames = null;
        private static  string m_ExcludeFieldNames = null;

        /// <summary>
        /// The private constructor means the class is used only through its static members.
        /// </summary>
        private OperationLogic()
        {
           
        }

        /// <summary>
        /// Wraps a value in single quotes after doubling any quotes inside it; null becomes an
        /// empty literal. For example, ab'c becomes 'ab''c'.
        /// </summary>
        private static string QuoteLiteral(string value)
        {
            return "'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// 获取业务视图数据列表供选择
        /// </summary>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static DataTable GetBizViewList(out string strErrMsg)
        {
            strErrMsg = "";

            RALVAZA.Base.DataAccess.Database db = null;
            DataSet result = null;

            // A constant nIndex of 1 and BizView_ID repeated as DATA_ID are placed before all the
            // view's columns, and rows are sorted by view name.
            string strSql = " SELECT 1 as nIndex,BizView_ID AS DATA_ID,AliasName,*  FROM Sys_BizViewDef " +
                            "ORDER BY BizView_NAME";

            try
            {
                db = RALVAZA.Windows.DataAccess.WinConnectionPool.getInstance();

                result = new DataSet();
                result = db.ExecuteDataset(strSql);

                return result.Tables[0];
            }
            catch (Exception err)
            {
                strErrMsg = err.Message;
                return null;
            }
            finally
            {
                if (db != null) db.Dispose();
                result = null;
            }
        }

        /// <summary>
        /// 获取指定视图字段详细信息列表
        /// </summary>
        /// <param name="strView_ID"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static DataTable GetBizViewFieldDetails(string strView_ID, out string strErrMsg)
        {
            strErrMsg = "";

            RALVAZA.Base.DataAccess.Database db = null;
            DataSet result = null;

            string strSql = "SELECT BizField_ID ,ShowName AS ATTR_SHOWNAME, AliasName AS ALIAS_NAME," +
                            "    isLookup AS HASLOOKUP, LKField_Name AS LKFIELD_NAME, " +
                            "    LKValueField_Name AS LKKEYFIELD_NAME, " +
                            "    LKBizTable_ID AS ATTR_LOOKUPTABLE   ,DataType  FROM    " +
                            " Sys_BizViewFieldDef INNER JOIN    " +
                            " Sys_BizViewTableDef ON    " +
                            " Sys_BizViewFieldDef.BizTable_ID = Sys_BizViewTableDef.BizTable_ID INNER JOIN    " +
                            " Sys_TableDef ON    " +
                            " Sys_BizViewTableDef.TABLE_ID = Sys_TableDef.TABLE_ID " +
                            " WHERE " +
                            " (Sys_BizViewTableDef.VIEW_ID = {0})";

            // The view ID is compared as a quoted literal, so an ID of 12 becomes '12'.
            strSql = string.Format(strSql, QuoteLiteral(strView_ID));

            string strExcBizTablesSQL = "";
            string strExcFieldsSQL = "";

            // Each exclusion clause begins with AND and is appended after the WHERE condition. For
            // example, with tables A and B excluded, the query gains AND ( Sys_TableDef.TABLE_NAME
            // NOT IN ('B','A') ).
            if (m_ExcludeBizTableNames != null && m_ExcludeBizTableNames != "")
                strExcBizTablesSQL = string.Format("AND " +
                                                   " (" +
                                                   "  Sys_TableDef.TABLE_NAME NOT IN ({0}) " +
                                                   ") ", m_ExcludeBizTableNames);

            if (m_ExcludeFieldNames != null && m_ExcludeFieldNames != "")
                strExcFieldsSQL = string.Format("AND " +
                                                "(" +
                                                "   Sys_BizViewFieldDef.AliasName NOT IN ({0}))", m_ExcludeFieldNames);

            strSql = strSql + strExcBizTablesSQL + strExcFieldsSQL;



            try
            {
                db = RALVAZA.Windows.DataAccess.WinConnectionPool.getInstance();

                result = new DataSet();
                result = db.ExecuteDataset(strSql);

                // The returned table carries the view ID string, exactly as passed, as its
                // TableName.
                result.Tables[0].TableName = strView_ID;

                return result.Tables[0];
            }
            catch (Exception err)
            {
                strErrMsg = err.Message;
                return null;
            }
            finally
            {
                if (db != null) db.Dispose();
                result = null;
            }
        }

        /// <summary>
        /// 获取指定字段查找关联详细信息列表
        /// </summary>
        public static DataTable GetFieldLookUpDetails(string FieldID)
        {
            RALVAZA.Base.DataAccess.Database db = null;
            DataSet result = null;

            // Follows the given field's LKBizTable_ID to view-table rows whose VIEW_ID matches it,
            // then lists the distinct fields of those tables. No error text is returned, so null
            // alone signals failure, and the result table is named after FieldID.
            string strSql =
                string.Format(" SELECT DISTINCT Sys_BizViewFieldDef_1.BizField_ID, Sys_BizViewFieldDef_1.ShowName, " +
                             "      Sys_BizViewFieldDef_1.AliasName  FROM Sys_BizViewFieldDef INNER JOIN    " +
                             "      Sys_BizViewTableDef ON  " +
                             "      Sys_BizViewFieldDef.LKBizTable_ID = Sys_BizViewTableDef.VIEW_ID INNER JOIN    " +
                             "      Sys_BizViewFieldDef Sys_BizViewFieldDef_1 ON  " +
                             "      Sys_BizViewTableDef.BizTable_ID = Sys_BizViewFieldDef_1.BizTable_ID  " +
                             "WHERE " +
                             " (Sys_BizViewFieldDef.BizField_ID  = {0}) ", QuoteLiteral(FieldID));
            try
            {
                db = RALVAZA.Windows.DataAccess.WinConnectionPool.getInstance();

                result = new DataSet();
                result = db.ExecuteDataset(strSql);

                result.Tables[0].TableName = FieldID;

                return result.Tables[0];
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (db != null) db.Dispose();
                result = null;
            }
        }

        /// <summary>
        /// 获取视图的详细信息
        /// </summary>
        public static DataTable GetBizViewInfo(string BizView_ID)
        {
            RALVAZA.Base.DataAccess.Database db = null;
            DataSet result = null;

            // An ID with no matching row gives an empty table, not null.
            string strSql = " SELECT * FROM Sys_BizViewDef " +
                            " where BizView_ID = " + QuoteLiteral(BizView_ID);

            try
            {
                db = RALVAZA.Windows.DataAccess.WinConnectionPool.getInstance();

                result = new DataSet();
                result = db.ExecuteDataset(strSql);

                return result.Tables[0];
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (db != null) db.Dispose();
                result = null;
            }
        }


        /// <summary>
        /// 排除业务视图定义表中的表
        /// </summary>
        public static ArrayList ExcludeBizTableNames
        {
            // Items are quoted and joined with commas, and each new item goes in front, so the
            // list comes out reversed: A, B, C gives 'C','B','A', which NOT IN treats the same
            // way. A null or empty list stores an empty string and so clears the filter. ToString
            // is called on each item, so a null item throws.
            set
            {
                ArrayList excBizTableNames = value;
                string strExcBizTableNames = "";

                if (excBizTableNames != null && excBizTableNames.Count > 0)
                {
                    int nCount = excBizTableNames.Count;

                    for (int i = 0; i < nCount; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    strExcBizTableNames = "'" + excBizTableNames[i].ToString().Replace("'", "''") + "'";
                                    break;
                                }
                            default:
                                {
                                    strExcBizTableNames = "'" + excBizTableNames[i].ToString().Replace("'", "''") + "'" + "," + strExcBizTableNames;
                                    break;
                                }
                        }
                    }
                }

                m_ExcludeBizTableNames = strExcBizTableNames;
            }
        }

        /// <summary>
        /// 排除字段名称
        /// </summary>
        public static ArrayList ExcludeFieldNames
        {
            // Builds the field filter the same way as the table filter; the query matches it
            // against Sys_BizViewFieldDef.AliasName.
            set
            {
                string strExcFieldNames = "";
                ArrayList excFiledNames = value;

                if (excFiledNames != null && excFiledNames.Count > 0)
                {
                    int nCount = excFiledNames.Count;

                    for (int i = 0; i < nCount; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                {
                                    strExcFieldNames = "'" + excFiledNames[i].ToString().Replace("'", "''") + "'";
                                    break;
                                }
                            default:
                                {
                                    strExcFieldNames =
                                        "'" + excFiledNames[i].ToString().Replace("'", "''") + "'" + "," + strExcFieldNames;
                                    break;
                                }
                        }
                    }
                }

                m_ExcludeFieldNames = strExcFieldNames;
            }
        }


    }
}
