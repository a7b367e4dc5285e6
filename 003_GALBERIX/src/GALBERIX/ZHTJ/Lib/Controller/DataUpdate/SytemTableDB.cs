/*
 * Loads table metadata, column definitions and row data from Sys_TableDef, Sys_TableFieldDef,
 * Sys_MaxKey and tbVersion into TableInfo entities, keyed by upper-cased table and column names.
 * FillBase fills the header fields (table number, class, version, max key). FillScheme runs
 * FillBase and then rebuilds the Columns collection. The FillData overloads read rows of the table
 * itself into DataRows, using those columns. The plain where-clause FillData calls FillScheme
 * itself when Columns is empty, while the from/where overload expects Columns to be filled
 * already. Each method returns 0 when it finishes; a failure is logged with the SQL text and
 * rethrown as a new exception carrying only a message.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Tools;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    public class SytemTableDB
    {
        /// <summary>
        /// 批量填充基础表信息
        /// </summary>
        /// <param name="database"></param>
        /// <param name="infos"></param>
        /// <param name="OrgID"></param>
        /// <returns></returns>
        public static int FillBase(RALVAZA.Base.DataAccess.Database database, ref Dictionary<string, GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo> infos, int OrgID)
        {
            // Fills a whole dictionary in one pass. Table rows and field rows are fetched as two
            // result tables and linked by TABLE_ID through a DataRelation, so each table's columns
            // come from its child rows instead of one query per table. The database object is
            // disposed in the finally block whether this succeeds or throws, so the caller cannot
            // reuse it afterwards.
            int ReturnValue = 0;
            StringBuilder sql = new StringBuilder();
            // The first branch takes each defined table whose max-key row is missing or has
            // OrganID 0 and whose tbVersion row is missing or has a null PKValue. The second
            // branch adds tbTaskInfo with null version fields, so that table is present even when
            // the first branch filters it out.
            sql.AppendLine(@"SELECT  Sys_TableDef.TABLE_ID,Sys_MaxKey.MaxKey,  ");
            sql.AppendLine(@"        Sys_TableDef.TABLE_NAME,  ");
            sql.AppendLine(@"       Sys_TableDef.TableClassID, tbVersion.PKValue,  tbVersion.VerNumber");
            sql.AppendLine(" FROM (Sys_TableDef LEFT OUTER JOIN   Sys_MaxKey ON Sys_TableDef.TABLE_NAME = Sys_MaxKey.TableName) ");
            sql.AppendLine(@"    LEFT OUTER JOIN      tbVersion ON    Sys_TableDef.TABLE_NAME = tbVersion.TableName ");
            sql.AppendLine(string.Format(@" WHERE  (Sys_MaxKey.OrganID IS Null or Sys_MaxKey.OrganID = 0)  AND tbVersion.PKValue IS Null ",OrgID));
            sql.AppendLine(" UNION");
            sql.AppendLine(" SELECT  Sys_TableDef.TABLE_ID,Sys_MaxKey.MaxKey,          Sys_TableDef.TABLE_NAME,");
            sql.AppendLine(" Sys_TableDef.TableClassID,  null as PKValue,  null as VerNumber");
            sql.AppendLine(" FROM (Sys_TableDef LEFT OUTER JOIN   Sys_MaxKey ON Sys_TableDef.TABLE_NAME = Sys_MaxKey.TableName) ");
            sql.AppendLine(" WHERE TABLE_NAME='tbTaskInfo'");
            
            StringBuilder Fieldsql = new StringBuilder();
            Fieldsql.Append("SELECT FIELD_ID,TABLE_ID, FIELD_NAME, FIELD_TYPE, FIELD_LEN, FIELD_PK, FIELD_DEFAULT, ");
            Fieldsql.Append("        FIELD_UNIQUE, FIELD_ISNULL, FIELD_DESC,FIELD_PRE ");
            Fieldsql.AppendLine("FROM Sys_TableFieldDef ");

            DataSet infoSet = new DataSet();
            try
            {
                // A null dictionary is replaced and an existing one is emptied, so entries from
                // earlier calls never survive.
                if (infos == null) infos = new Dictionary<string, GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo>();
                infos.Clear();
                //表信息
                if (database.lnIsSqlClient)
                {
                    //根据SQLCLIENT配置来取数据
                    infoSet = database.ExecuteDataset(sql.AppendLine(Fieldsql.ToString()).ToString());
                }
                else
                {
                    // Other providers run the two queries separately. A DataTable can belong to
                    // only one DataSet, so each result is removed from its own set before being
                    // added to infoSet. Adding tables first and fields second keeps the 0/1 order
                    // the relation below relies on.
                    DataSet tabDs = database.ExecuteDataset(sql.ToString());
                    DataSet fieldDs = database.ExecuteDataset(Fieldsql.ToString());
                    DataTable tableDf =  tabDs.Tables[0] ;
                    tableDf.TableName = "tableDef";
                    tabDs.Tables.Remove(tableDf);

                    DataTable fieldDef = fieldDs.Tables[0] ;
                    fieldDs.Tables.Remove(fieldDef);
                    fieldDef.TableName = "fieldDef";

                    infoSet.Tables.Add(tableDf);
                    infoSet.Tables.Add(fieldDef);
                }

                // createConstraints is false, so the relation does not fail on field rows whose
                // TABLE_ID has no table row, or on repeated TABLE_IDs among the table rows.
                DataRelation fieldRelation = new DataRelation("drTableField", infoSet.Tables[0].Columns["TABLE_ID"], infoSet.Tables[1].Columns["TABLE_ID"],false);
                infoSet.Relations.Add(fieldRelation);
                foreach (DataRow dr in infoSet.Tables[0].Rows)
                {
                    string tablename = dr["TABLE_NAME"].ToString().ToUpper();
                    // The joins can return several rows for one table, for instance one per
                    // matching Sys_MaxKey row; only the first row read for a name is kept.
                    if (infos.ContainsKey(tablename))
                    {
                        continue;
                    }
                    GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo tableinfo = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo();
                    tableinfo.Code = tablename;
                    // A table with no version value starts at version 1, and one with no max-key
                    // value at 0.
                    tableinfo.Version = dr["VerNumber"] == DBNull.Value ? 1 : Convert.ToInt32(dr["VerNumber"]);
                    tableinfo.TableTypeNr = Convert.ToInt32(dr["TableClassID"]);
                    tableinfo.TableNr = Convert.ToInt32(dr["TABLE_ID"]);
                    tableinfo.MaxKey = dr["MaxKey"] == DBNull.Value ? 0 : Convert.ToInt32(dr["MaxKey"]);
                    infos.Add(tableinfo.Code, tableinfo);
                    // GetChildRows returns the field rows with the same TABLE_ID; when a table has
                    // duplicate field names, the first one read is kept.
                    DataRow[] fieldRows = dr.GetChildRows(fieldRelation);
                    foreach (DataRow drField in fieldRows)
                    {
                        string columnName = drField["FIELD_NAME"].ToString().ToUpper();
                        if (tableinfo.Columns.ContainsKey(columnName))
                        {
                            continue;
                        }
                        GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ColumnInfo columnInfo = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ColumnInfo();
                        columnInfo.Code = columnName;
                        columnInfo.ColNr = Convert.ToInt32(drField["FIELD_ID"]);
                        columnInfo.DataType = drField["FIELD_TYPE"].ToString().ToUpper();
                        // A null default, length or precision becomes an empty string or 0.
                        // FIELD_ISNULL and FIELD_PK are converted without a null check, so they
                        // must hold values.
                        columnInfo.DefaultValue = drField["FIELD_DEFAULT"] == DBNull.Value ? "" : drField["FIELD_DEFAULT"].ToString();
                        columnInfo.IsMandatory = Convert.ToInt32(drField["FIELD_ISNULL"]);
                        columnInfo.IsPrimaryKey = Convert.ToInt32(drField["FIELD_PK"]);
                        columnInfo.Length = drField["FIELD_LEN"] == DBNull.Value ? 0 : Convert.ToInt32(drField["FIELD_LEN"]);
                        columnInfo.Precision = drField["FIELD_PRE"] == DBNull.Value ? 0 : Convert.ToInt32(drField["FIELD_PRE"]);
                    
                        tableinfo.Columns.Add(columnInfo.Code, columnInfo);
                    }
                }

            }
            catch (Exception ex)
            {
                // The logged text is the table SQL, which on the SqlClient path also contains the
                // appended field query. The counter is incremented, but the throw means a non-zero
                // value is never returned.
                ErrProcessor.WriteLog(ex, sql.ToString(), false);
                ReturnValue++;
                throw new Exception("填充所有表基本信息时出错！");
            }
            finally
            {
                if (database != null)
                {
                    database.Dispose();
                }
            }
            return ReturnValue;
        }

        public static int FillBase(RALVAZA.Base.DataAccess.Database database, ref GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info)
        {
            // Fills the header fields of one TableInfo whose Code names the table. Quotes in the
            // code are doubled before it is placed in the SQL literal, and a null code is queried
            // as an empty name. If no row matches, info keeps its previous values and 0 is still
            // returned. Unlike the dictionary overload, this one leaves the database open.
            int ReturnValue = 0;
            StringBuilder sql = new StringBuilder();
            sql.AppendLine(@"SELECT tbVersion.VersionNum, Sys_MaxKey.MaxKey,  ");
            sql.AppendLine(@"       Sys_TableDef.TABLE_ID, Sys_TableDef.TABLE_NAME,  ");
            sql.AppendLine(@"       Sys_TableDef.TableClassID, tbVersion.PKValue,  tbVersion.VerNumber");
            sql.AppendLine(" FROM (Sys_TableDef LEFT OUTER JOIN   Sys_MaxKey ON Sys_TableDef.TABLE_NAME = Sys_MaxKey.TableName) ");
            sql.AppendLine(@"    LEFT OUTER JOIN      tbVersion ON    Sys_TableDef.TABLE_NAME = tbVersion.TableName ");
            sql.AppendLine(string.Format(@"WHERE Sys_TableDef.TABLE_NAME='{0}' AND tbVersion.PKValue IS Null ", info.Code == null ? "" : info.Code.Replace("'", "''")));

            IDataReader reader = null;
            try
            {
                 reader = database.ExecuteReader(sql.ToString());
                if (reader != null && reader.Read()
                    )
                {
                        // Code is replaced by the stored name upper-cased, so later queries built
                        // from Code use that form; only the first matching row is read.
                        info.Code = reader["TABLE_NAME"].ToString().ToUpper();
                        info.Version = reader["VerNumber"] == DBNull.Value ? 1 : Convert.ToInt32(reader["VerNumber"]);
                        info.TableTypeNr = Convert.ToInt32(reader["TableClassID"]);
                        info.TableNr = Convert.ToInt32(reader["TABLE_ID"]);
                        info.MaxKey = reader["MaxKey"] == DBNull.Value ? 0 : Convert.ToInt32(reader["MaxKey"]);
                }
                reader.Close();
            }
            catch (Exception ex)
            {
                ReturnValue++;
                ErrProcessor.WriteLog(ex, sql.ToString(), false);
                throw new Exception(string.Format("填充表{0}基本信息时出错！", info.Code));
            }
            finally
            {
                if (reader != null) reader.Close() ;
            }
            return ReturnValue;
        }

        /// <summary>
        /// 批量填充所有表的全部定义信息(从当前版本)
        /// </summary>
        /// <param name="database"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        internal static int FillAll(RALVAZA.Base.DataAccess.Database database, ref GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info)
        {
            // Runs FillScheme before FillAllData so the column list exists when rows are read; the
            // result is the sum of both counts.
            int ReturnValue = 0;
            ReturnValue += FillScheme(database, ref info);
            ReturnValue += FillAllData(database, ref info);
            return ReturnValue;

        }


        /// <summary>
        /// 填充全部基础数据
        /// </summary>
        /// <param name="database"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        internal static int FillAllData(RALVAZA.Base.DataAccess.Database database, ref GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info)
        {
            // An empty where clause makes FillData select every row of the table.
            return FillData(database, "", ref info);
        }

        internal static int FillAllData(RALVAZA.Base.DataAccess.Database database, string SqlWhereStr, ref GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info)
        {
            // SqlWhereStr is placed after WHERE as raw SQL text.
            return FillData(database, SqlWhereStr, ref info);
        }

        internal static int FillScheme(RALVAZA.Base.DataAccess.Database database, ref GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info)
        {
            // Refreshes the header through FillBase first, which also upper-cases Code, then
            // replaces Columns with the field definitions joined to Sys_TableDef by TABLE_ID.
            int ReturnValue = 0;
            ReturnValue += FillBase(database, ref info);

            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT FIELD_ID, FIELD_NAME, FIELD_TYPE, FIELD_LEN, FIELD_PK, FIELD_DEFAULT, ");
            sql.Append("        FIELD_UNIQUE, FIELD_ISNULL, FIELD_DESC,FIELD_PRE ");
            sql.AppendLine("FROM Sys_TableDef INNER JOIN Sys_TableFieldDef ON Sys_TableDef.TABLE_ID = Sys_TableFieldDef.TABLE_ID");
            sql.AppendLine(string.Format("WHERE Sys_TableDef.TABLE_NAME='{0}'", info.Code == null ? "" : info.Code.Replace("'", "''")));

            IDataReader reader = null;
            try
            {
                // Columns is cleared before the query runs, so if the query fails the table is
                // left with no columns or only part of them.
                info.Columns.Clear();
                reader = database.ExecuteReader(sql.ToString());
                while (reader.Read())
                {
                    string columnName = reader["FIELD_NAME"].ToString().ToUpper();
                    // Duplicate field names keep the first definition read.
                    if (info.Columns.ContainsKey(columnName))
                    {
                        continue;
                    }
                    GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ColumnInfo columnInfo = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ColumnInfo();
                    columnInfo.Code = columnName;
                    columnInfo.ColNr = Convert.ToInt32(reader["FIELD_ID"]);
                    columnInfo.DataType = reader["FIELD_TYPE"].ToString().ToUpper();
                    columnInfo.DefaultValue = reader["FIELD_DEFAULT"] == DBNull.Value? "": reader["FIELD_DEFAULT"].ToString();
                    columnInfo.IsMandatory = Convert.ToInt32(reader["FIELD_ISNULL"]);
                    columnInfo.IsPrimaryKey = Convert.ToInt32(reader["FIELD_PK"]);
                    columnInfo.Length = reader["FIELD_LEN"] == DBNull.Value ? 0 : Convert.ToInt32(reader["FIELD_LEN"]);
                    columnInfo.Precision = reader["FIELD_PRE"] == DBNull.Value ? 0 : Convert.ToInt32(reader["FIELD_PRE"]);
                    
                    info.Columns.Add(columnInfo.Code, columnInfo);
                }
            }
            catch (Exception ex)
            {
                ErrProcessor.WriteLog(ex, sql.ToString(), false);
                ReturnValue++;
                throw new Exception(string.Format("填充表{0}结构时出错！", info.Code));
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return ReturnValue;
        }
        /// <summary>
        /// 填充指定MaxKeyValue,后的记录数
        /// </summary>
        /// <param name="database"></param>
        /// <param name="info"></param>
        /// <param name="MaxKeyValue"></param>
        /// <param name="RecordCount"></param>
        /// <returns></returns>
        internal static int FillData(RALVAZA.Base.DataAccess.Database database, ref GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info, int MaxKeyValue, int RecordCount)
        {
            // Builds a where clause that selects rows whose key is greater than MaxKeyValue. The
            // key column is the last column in Columns whose IsPrimaryKey equals
            // AbstractTable.IsPrimarkKey; if there is none, the name stays empty.
            string primarykey = "";
            foreach (GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ColumnInfo colInfo in info.Columns.Values)
            {
                if (colInfo.IsPrimaryKey == AbstractTable.IsPrimarkKey)
                    primarykey = colInfo.Code;
            }
            string maxKeyText = MaxKeyValue.ToString();
            // Values of six or more digits also restrict the key to the same first six characters.
            // MaxKeyValue 12345 gives " PK>12345 ", while 12345678 gives " PK>12345678 AND
            // LEFT(PK,6)='123456' ", where PK stands for the key column name.
            string sqlWhere = maxKeyText.Length < 6 ? string.Format(" {0}>{1} ", primarykey, MaxKeyValue) : string.Format(" {0}>{1} AND LEFT({0},6)='{2}' ",
                primarykey, MaxKeyValue,  maxKeyText.Substring(0, 6));
            return FillData(database, sqlWhere, ref info);
        }

        /// <summary>
        /// 指定条件填充数据
        /// </summary>
        /// <param name="database"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        internal static int FillData(RALVAZA.Base.DataAccess.Database database, string whereStr, ref GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info)
        {
            int ReturnValue = 0;
            // Code is used directly as the table name and whereStr is appended after WHERE as raw
            // SQL; a blank whereStr becomes 1=1, so every row is returned.
            StringBuilder dataSql = new StringBuilder("SELECT * ");
            dataSql.AppendLine(string.Format(" FROM {0}", info.Code));
            dataSql.AppendLine(string.Format(" WHERE  "));
            if (string.IsNullOrEmpty(whereStr.Trim()))
                        dataSql.Append(" 1=1 ");
                    else dataSql.Append(whereStr);
            // Without columns no values could be read, so the schema is loaded first; this also
            // refreshes the header through FillBase.
            if (info.Columns.Count == 0)
            {
                ReturnValue += FillScheme(database, ref info);
            }
            
            IDataReader dataReader = null;
            try
            {
                // DataRows is cleared first, so after a failed read it holds only the rows read in
                // this call.
                info.DataRows.Clear();
                dataReader = database.ExecuteReader(dataSql.ToString());
                while (dataReader.Read())
                {
                    GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataRowInfo dataRow = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataRowInfo();
                    StringBuilder pkvalue = new StringBuilder();
                    foreach (GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ColumnInfo columnInfo in info.Columns.Values)
                    {
                        // Each row stores the value of every column in Columns, read by column
                        // name, so each of those columns must exist in the table.
                        dataRow.ValueLst.Add(columnInfo.Code, dataReader[columnInfo.Code]);
                    }
                    // Rows are keyed by the text of the column named by info.PrimaryKey; when that
                    // name is empty, rows are read but none is stored.
                    if (info.PrimaryKey != "")
                    {
                        info.DataRows.Add(dataReader[info.PrimaryKey].ToString(), dataRow);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrProcessor.WriteLog(ex, dataSql.ToString(), false);
                ReturnValue++;
                throw new Exception(string.Format("填充表{0}数据时出错！", info.Code));
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }
            return ReturnValue;
        }

        /// <summary>
        /// 指定条件填充数据
        /// </summary>
        /// <param name="database"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        internal static int FillData(RALVAZA.Base.DataAccess.Database database, string fromStr,string whereStr, ref GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info)
        {
            int ReturnValue = 0;
            // Selects only the columns of the table named by Code, from fromStr, which may be a
            // join. Columns must already be filled, because this overload does not load the
            // schema.
            StringBuilder dataSql = new StringBuilder(string.Format(@"SELECT {0}.* ",info.Code));
            dataSql.AppendLine(string.Format(@" FROM {0}", fromStr));
            dataSql.AppendLine(string.Format(@" WHERE  "));
            if (string.IsNullOrEmpty(whereStr.Trim()))
                dataSql.Append(" 1=1 ");
            else dataSql.Append(whereStr);
            IDataReader dataReader = null;
            try
            {
                info.DataRows.Clear();
                dataReader = database.ExecuteReader(dataSql.ToString());
                while (dataReader.Read())
                {
                    GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataRowInfo dataRow = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataRowInfo();
                    StringBuilder pkvalue = new StringBuilder();
                    foreach (GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ColumnInfo columnInfo in info.Columns.Values)
                    {
                        // The row key is all primary-key column values joined in Columns order
                        // with no separator, so the values 12 and 3 give the key 123. With no key
                        // column, every row gets the empty key.
                        if (columnInfo.IsPrimaryKey == AbstractTable.IsPrimarkKey)
                        {
                            pkvalue.Append(dataReader[columnInfo.Code]);
                        }
                        dataRow.ValueLst.Add(columnInfo.Code, dataReader[columnInfo.Code]);
                    }
                    info.DataRows.Add(pkvalue.ToString(), dataRow);
                }
            }
            catch (Exception ex)
            {
                ErrProcessor.WriteLog(ex, dataSql.ToString(), false);
                ReturnValue++;
                throw new Exception(string.Format("填充表{0}数据时出错！", info.Code));
            }
            finally
            {
                if (dataReader != null)
                {
                    dataReader.Close();
                }
            }
            return ReturnValue;
        }
    }
}
