/*
 * Static data-access helpers for the query designer. They read business-view field definitions,
 * insert, update, load and delete saved queries in Sys_QueryDef, fill lookup dictionaries, and
 * find a task ID for an organisation and form store. Every method disposes the Database it
 * receives in its finally block, so each call needs a fresh Database object. Errors are written
 * through ErrProcessor.WriteLog rather than thrown. The int-returning methods give 0 on success
 * and 1 on failure. String IDs that go straight into SQL text are first checked with IsNumeric.
 */
using System;
using System.Data;
using RALVAZA.Dict;
using System.Text;
using RALVAZA.Base.Utility;
using System.Data.OleDb;
using RALVAZA.Base.Tools;
using RALVAZA.Base.DataAccess;
namespace RALVAZA.Lib.QueryDesigner
{
    public class BizViewDB
    {
        #region 查询报表数据库的静态方法
        /// <summary>
        /// Joins Sys_TableDef to Sys_BizViewDef by table/view name, to Sys_BizViewTableDef by
        /// TABLE_ID, and then to Sys_BizViewFieldDef by BizTable_ID, keeping rows whose VIEW_ID
        /// matches. It returns the single result table, or null.
        /// </summary>
        static internal DataTable GeBizField(Database database, string BizViewID)
        {
            DataSet ds = new DataSet();
            StringBuilder sqlstr = new StringBuilder();
            sqlstr.AppendLine("SELECT Sys_BizViewFieldDef.ShowName AS ATTR_SHOWNAME,");
            sqlstr.AppendLine("Sys_BizViewFieldDef.AliasName AS ALIAS_NAME,");
            sqlstr.AppendLine("Sys_BizViewFieldDef.isLookup AS HASLOOKUP,");
            sqlstr.AppendLine("Sys_BizViewFieldDef.LKField_Name ,");
            sqlstr.AppendLine("Sys_BizViewFieldDef.LKValueField_Name ,");
            sqlstr.AppendLine("Sys_BizViewFieldDef.LKBizTable_ID ,");
            sqlstr.AppendLine("Sys_BizViewFieldDef.DataType");
            sqlstr.AppendLine("FROM ((Sys_TableDef INNER JOIN");
            sqlstr.AppendLine("Sys_BizViewDef ON");
            sqlstr.AppendLine("Sys_TableDef.TABLE_NAME = Sys_BizViewDef.BizView_NAME) INNER JOIN");
            sqlstr.AppendLine("Sys_BizViewTableDef ON");
            sqlstr.AppendLine("Sys_TableDef.TABLE_ID = Sys_BizViewTableDef.TABLE_ID) INNER JOIN");
            sqlstr.AppendLine("Sys_BizViewFieldDef ON");
            sqlstr.AppendLine("Sys_BizViewTableDef.BizTable_ID = Sys_BizViewFieldDef.BizTable_ID");
            sqlstr.AppendLine(string.Format("WHERE (Sys_BizViewTableDef.VIEW_ID ={0})", BizViewID));
            try
            {
                // Returning here still runs the finally block, so the database is disposed even
                // though no query ran.
                if (!IsNumeric(BizViewID))
                    return null;
                ds = database.ExecuteDataset(sqlstr.ToString());
            }
            catch (Exception exception)
            {
                // After a failure ds is still the empty DataSet with no tables, so the method
                // returns null below.
                ErrProcessor.WriteLog(exception, sqlstr.ToString(), false);
            }
            finally
            {
                if (database != null)
                    database.Dispose();
            }
            if (ds.Tables.Count == 1) return ds.Tables[0];
            else return null;
        }
        /// <summary>
        /// Inserts a new saved query and returns 0, or 1 on failure.
        /// </summary>
        static internal int SaveQuery(Database database, QueryInfo info)
        {
            StringBuilder sqlstr = new StringBuilder("");
            try
            {
                sqlstr.AppendLine("INSERT INTO Sys_QueryDef( ");
                sqlstr.AppendLine("Query_ID,Query_NAME,BizView_ID,Query_XML,QueryClassID");
                sqlstr.AppendLine(")");
                sqlstr.AppendLine("VALUES(@REPORT_ID,@REPORT_NAME,@BizView_ID,@Report_XML,@ReportClassID)");
                // info.ID is set before the parameters are built, so the ID parameter and
                // info.ToString() both see the new value. The caller's QueryInfo keeps this ID
                // afterwards.
                info.ID = int.Parse(Utility.getMaxPKVlaue(database, "Sys_QueryDef", "Query_ID", 0));
                IDataParameter[] paras = null; 
                // The OleDb branch uses BigInt and LongVarChar. The other branch uses SqlDbType
                // Int and Text. Both give the parameters in the same order as the placeholders.
                if(database.DataBaseType ==DataBaseType.OleDb)
                {
                    paras = new IDataParameter[]{
                        database.MakeInParam("@REPORT_ID",OleDbType.BigInt,0,info.ID),
                        database.MakeInParam("@REPORT_NAME",OleDbType.VarChar,64,info.QryName),
                        database.MakeInParam("@BizView_ID",OleDbType.BigInt,0,info.ViewID),
                        database.MakeInParam("@Report_XML",OleDbType.LongVarChar,0,info.ToString()),
                        database.MakeInParam("@ReportClassID",OleDbType.BigInt,0,info.ClassID)};
                }
                else
                {
                    paras = new IDataParameter[]{
                        database.MakeInParam("@REPORT_ID",SqlDbType.Int,0,info.ID),
                        database.MakeInParam("@REPORT_NAME",SqlDbType.VarChar,64,info.QryName),
                        database.MakeInParam("@BizView_ID",SqlDbType.Int,0,info.ViewID),
                        database.MakeInParam("@Report_XML",SqlDbType.Text,0,info.ToString()),
                        database.MakeInParam("@ReportClassID",SqlDbType.Int,0,info.ClassID)};
                }  
                database.ExecuteNonQuery(sqlstr.ToString(), paras);
            }
            catch (Exception exception)
            {
                ErrProcessor.WriteLog(exception, sqlstr.ToString(), false);
                return 1;
            }
            finally
            {
                if (database != null)
                    database.Dispose();
            }
            return 0;
        }
        /// <summary>
        /// Updates the name, view ID and XML of the row whose Query_ID equals info.ID. QueryClassID
        /// is left unchanged.
        /// </summary>
        static internal int ModifyQuery(Database database, QueryInfo info)
        {
            StringBuilder sqlstr = new StringBuilder("");
            try
            {
                sqlstr.AppendLine("UPDATE  Sys_QueryDef ");
                sqlstr.AppendLine(" SET ");
                sqlstr.AppendLine("Query_NAME=@REPORT_NAME,");
                sqlstr.AppendLine("BizView_ID=@BizView_ID,");
                sqlstr.AppendLine("Query_XML=@Report_XML");
                sqlstr.AppendLine("WHERE Query_ID=@REPORT_ID ");
                IDataParameter[] paras = null; 
                if (database.DataBaseType == DataBaseType.OleDb)
                {
                    // This order follows the placeholders in the UPDATE text, with ID last,
                    // because OleDb binds parameters by position. The SqlDbType branch lists ID
                    // first.
                    paras = new IDataParameter[]{
                        database.MakeInParam("@REPORT_NAME",OleDbType.VarChar,64,info.QryName),
                        database.MakeInParam("@BizView_ID",OleDbType.BigInt,0,info.ViewID),
                        database.MakeInParam("@Report_XML",OleDbType.LongVarChar,0,info.ToString()),
                        database.MakeInParam("@REPORT_ID",OleDbType.BigInt,0,info.ID)
                };
                }
                else
                {
                    paras = new IDataParameter[]{
                        database.MakeInParam("@REPORT_ID",SqlDbType.Int,0,info.ID),
                        database.MakeInParam("@REPORT_NAME",SqlDbType.VarChar,64,info.QryName),
                        database.MakeInParam("@BizView_ID",SqlDbType.Int,0,info.ViewID),
                        database.MakeInParam("@Report_XML",SqlDbType.Text,0,info.ToString()),
                };
                }
                database.ExecuteNonQuery(sqlstr.ToString(), paras);
            }
            catch (Exception exception)
            {
                ErrProcessor.WriteLog(exception, sqlstr.ToString(), false);
                return 1;
            }
            finally
            {
                if (database != null)
                    database.Dispose();
            }
            return 0;
        }
        /// <summary>
        /// Loads the row by ID and builds the whole QueryInfo by deserializing its Query_XML
        /// column. If no row is found or an error occurs, it returns a new empty QueryInfo, never
        /// null.
        /// </summary>
        static internal QueryInfo Fill(Database database, int ID)
        {
            QueryInfo info = new QueryInfo();
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                sqlstr.AppendLine("SELECT * ");
                sqlstr.AppendLine("FROM Sys_QueryDef");
                sqlstr.AppendLine(string.Format("WHERE Query_ID={0}", ID));
                IDataReader reader = database.ExecuteReader(sqlstr.ToString());
                if (reader.Read())
                {
                    SerializableClassTools<QueryInfo> tools = new SerializableClassTools<QueryInfo>();
                    info = tools.CreateFromXMLString(reader["Query_XML"].ToString());
                }
                reader.Close();
            }
            catch (Exception exception)
            {
                ErrProcessor.WriteLog(exception, sqlstr.ToString(), false);
            }
            finally
            {
                if (database != null)
                    database.Dispose();
            }
            return info;
        }
        /// <summary>
        /// Deletes the query row with the given ID. The ID is an int, so it is formatted straight
        /// into the SQL.
        /// </summary>
        static internal int Del(Database database, int ID)
        {
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                sqlstr.AppendLine("DELETE  ");
                sqlstr.AppendLine("FROM Sys_QueryDef");
                sqlstr.AppendLine(string.Format("WHERE Query_ID={0}", ID));
                database.ExecuteNonQuery(sqlstr.ToString());
            }
            catch (Exception exception)
            {
                ErrProcessor.WriteLog(exception, sqlstr.ToString(), false);
                return 1;
            }
            finally
            {
                if (database != null)
                    database.Dispose();
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds fInfo.DictList from a lookup view. DicTableName holds the view ID whose stored
        /// SelectSQL is read. That SQL is then run, and each row adds an entry with its code taken
        /// from the DicTableValueName column and its name from the DicTableDisplayName column.
        /// Returns 1 if the ID is not numeric or an error occurs, otherwise 0, including when no
        /// SQL is found.
        /// </summary>
        static internal int FillLookupFields(Database database, ref FieldInfo fInfo)
        {
            StringBuilder sqlstr = new StringBuilder();
            fInfo.DictList.Clear();
            // The list is reset to a single blank entry before any check, so even on failure it
            // holds that one entry.
            fInfo.DictList.Add("", new BaseDictInfo("", ""));
            try
            {
                if (!IsNumeric(Convert.ToString(fInfo.DicTableName)))
                    return 1;
                sqlstr.AppendLine("SELECT  SelectSQL ");
                sqlstr.AppendLine("FROM  Sys_BizViewDef ");
                sqlstr.AppendLine(string.Format("WHERE BizView_ID={0}", fInfo.DicTableName));
                IDataReader reader = database.ExecuteReader(sqlstr.ToString());
                string sql = "";
                if (reader.Read())
                {
                    sql = reader["SELECTSQL"].ToString();
                }
                reader.Close();
                if (!string.IsNullOrEmpty(sql))
                {
                    // The second query is the SQL text stored in the view definition itself.
                    reader = database.ExecuteReader(sql);
                    while (reader.Read())
                    {
                        BaseDictInfo info = new BaseDictInfo();
                        info.DicCode = reader[fInfo.DicTableValueName].ToString();
                        info.DicName = reader[fInfo.DicTableDisplayName].ToString();
                        // Codes that are blank after trimming are skipped, so the only entry with
                        // an empty key is the one added at the start.
                        if (info.DicCode.Trim() != "")
                        {
                            fInfo.DictList.Add(info.DicCode, info);
                        }
                    }
                    reader.Close();
                }
            }
            catch (Exception exception)
            {
                ErrProcessor.WriteLog(exception, sqlstr.ToString(), false);
                return 1;
            }
            finally
            {
                if (database != null)
                    database.Dispose();
            }
            return 0;
        }
        /// <summary>
        /// Looks up the TaskInfoID linked to a declaring organisation and a form-store key, through
        /// TaskOrganID. It returns the first match as a string, or "" when either input is not
        /// numeric, no row matches, or an error occurs.
        /// </summary>
        static internal string GetTaskID(Database database, string OrgID, string StoreID)
        {
            string taskID = "";
            StringBuilder sqlstr = new StringBuilder();
            try
            {
                if (!IsNumeric(OrgID) || !IsNumeric(StoreID))
                    return taskID;
                sqlstr.AppendLine("SELECT tbTaskOrganInfo.TaskInfoID ");
                sqlstr.AppendLine("FROM tbTaskOrganFormInfo INNER JOIN ");
                sqlstr.AppendLine("   tbTaskOrganInfo ON ");
                sqlstr.AppendLine("   tbTaskOrganFormInfo.TaskOrganID = tbTaskOrganInfo.TaskOrganID ");
                sqlstr.AppendLine(string.Format("WHERE ((tbTaskOrganInfo.DeclareOrganID = {0}) AND ", OrgID));
                sqlstr.AppendLine(string.Format(" (tbTaskOrganFormInfo.TaskFormStorePKID = {0}))  ", StoreID));
                IDataReader reader = database.ExecuteReader(sqlstr.ToString());
                if (reader.Read())
                {
                    taskID = reader[0].ToString();
                }
                reader.Close();
            }
            catch (Exception exception)
            {
                ErrProcessor.WriteLog(exception, sqlstr.ToString(), false);
            }
            finally
            {
                if (database != null)
                    database.Dispose();
            }
            return taskID;
        }

        /// <summary>
        /// 判断是否为数值，用于拼入SQL的ID
        /// </summary>
        private static bool IsNumeric(string value)
        {
            // Uses decimal.TryParse with the current culture, so "12", "-3.5" and " 7 " pass,
            // while null, "" and "abc" fail.
            decimal number;
            return decimal.TryParse(value, out number);
        }

        #endregion
    }
}
