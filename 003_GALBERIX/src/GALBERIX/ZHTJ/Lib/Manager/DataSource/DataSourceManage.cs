/*
 * Reads a table's design from the system tables. LoadTalbe fills a Sys_TableDefInfo from
 * Sys_TableDef left-joined to its business-view table. LoadField rebuilds the field list by
 * joining the view's fields to the physical field definitions on field name. Both bind the table
 * ID through TableID, which parses the string as a long and builds one provider-specific
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using GALBERIX.ZHTJ.Lib.Entity.DataSource;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;

namespace GALBERIX.ZHTJ.Lib.Manager.DataSource
{
    /// <summary>
    /// 数据表定义的读取(表设计)
    /// </summary>
    public class DataSourceManage
    {
        /// <summary>
        /// 读取表定义(Sys_TableDef 与其业务视图、业务视图表)
        /// </summary>
        public static void LoadTalbe(Database db, string strTableID, ref Sys_TableDefInfo tableInfo)
        {
            DataSet ds = db.ExecuteDataset(@"SELECT T.*, V.BizTable_ID, V.VIEW_ID FROM Sys_TableDef T
                LEFT JOIN Sys_BizViewTableDef V ON T.TABLE_ID = V.TABLE_ID WHERE T.TABLE_ID = @TABLE_ID", TableID(db, strTableID));
            // No matching row leaves tableInfo untouched, even when it is null.
            if (ds.Tables[0].Rows.Count == 0) return;
            DataRow dr = ds.Tables[0].Rows[0];
            // An existing object is updated in place; a new one is created only for a null
            // reference.
            if (tableInfo == null) tableInfo = new Sys_TableDefInfo();
            tableInfo.TABLE_ID = Convert.ToInt32(dr["TABLE_ID"]);
            tableInfo.TABLE_NAME = dr["TABLE_NAME"].ToString();
            // The old name starts equal to the loaded name.
            tableInfo.TABLE_NAME_OLD = tableInfo.TABLE_NAME;
            // Description, label and creation date are read only when the result has those
            // columns, and a NULL creation date leaves the previous value in place.
            if (dr.Table.Columns.Contains("TABLE_DESC")) tableInfo.TABLE_DESC = dr["TABLE_DESC"].ToString();
            if (dr.Table.Columns.Contains("TABLE_LABEL")) tableInfo.TABLE_LABEL = dr["TABLE_LABEL"].ToString();
            if (dr.Table.Columns.Contains("TABLE_CREATEDATE") && dr["TABLE_CREATEDATE"] != DBNull.Value) tableInfo.TABLE_CREATEDATE = Convert.ToDateTime(dr["TABLE_CREATEDATE"]);
            tableInfo.TableClassID = dr["TableClassID"].ToString();
            // Through the LEFT JOIN, a table without a business-view table yields NULLs here, so
            // both IDs keep whatever values they already held.
            if (dr["BizTable_ID"] != DBNull.Value) tableInfo.BizViewTableID = Convert.ToInt32(dr["BizTable_ID"]);
            if (dr["VIEW_ID"] != DBNull.Value) tableInfo.TABLE_VIEWID = Convert.ToInt32(dr["VIEW_ID"]);
        }

        /// <summary>
        /// 读取表的字段定义(业务视图字段连同表字段的长度、精度、主键和可空)
        /// </summary>
        public static void LoadField(Database db, string strTableID, ref List<Sys_BizViewFieldDefInfo> fieldList)
        {
            // The LEFT JOIN on name keeps view fields that have no matching physical field; their
            // length, precision, key and nullable columns come back NULL and go through
            // Utility.ToInt.
            DataSet ds = db.ExecuteDataset(@"SELECT B.*, F.FIELD_LEN, F.FIELD_PRE, F.FIELD_PK, F.FIELD_ISNULL
                FROM (Sys_BizViewFieldDef B INNER JOIN Sys_BizViewTableDef V ON B.BizTable_ID = V.BizTable_ID)
                LEFT JOIN Sys_TableFieldDef F ON F.TABLE_ID = V.TABLE_ID AND F.FIELD_NAME = B.AliasName
                WHERE V.TABLE_ID = @TABLE_ID", TableID(db, strTableID));
            // The list is cleared before filling, so a reused list never carries entries from an
            // earlier load.
            if (fieldList == null) fieldList = new List<Sys_BizViewFieldDefInfo>();
            fieldList.Clear();
            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                Sys_BizViewFieldDefInfo info = new Sys_BizViewFieldDefInfo();
                info.BizField_ID = Utility.ToInt(dr["BizField_ID"]);
                info.AliasName = dr["AliasName"].ToString();
                info.OldAliasName = info.AliasName;
                info.ShowName = dr["ShowName"].ToString();
                info.DataType = dr["DataType"].ToString();
                info.Length = Utility.ToInt(dr["FIELD_LEN"]);
                info.Prec = Utility.ToInt(dr["FIELD_PRE"]);
                info.isBizKey = Utility.ToInt(dr["FIELD_PK"]);
                info.FIELD_ISNULL = Utility.ToInt(dr["FIELD_ISNULL"]);
                info.isLookup = Utility.ToInt(dr["isLookup"]);
                info.LKBizTable_ID = Utility.ToInt(dr["LKBizTable_ID"]);
                info.LKField_Name = dr["LKField_Name"].ToString();
                info.LKValueField_Name = dr["LKValueField_Name"].ToString();
                fieldList.Add(info);
            }
        }

        private static IDataParameter[] TableID(Database db, string strTableID)
        {
            // long.Parse throws for an empty or non-numeric ID, so both loaders fail before any
            // query is sent.
            return new IDataParameter[] { Database.MakeInParam(db.lnIsSqlClient, "@TABLE_ID", long.Parse(strTableID)) };
        }
    }
}
