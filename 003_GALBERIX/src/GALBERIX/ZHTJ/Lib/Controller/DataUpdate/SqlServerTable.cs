/*
 * Turns an in-memory table description (columns, primary key and keyed data rows held in Info)
 * into SQL Server statements and runs them through Database.ExecuteNonQuery. Schema work creates,
 * drops or alters the table, with ColTypeToSql mapping each column's one-letter type code to a SQL
 * type, an optional default and a key clause. Data work builds batched INSERT and UPDATE text,
 * quoting text and date values and sending every other value through NumericLiteral or as Null.
 * Save runs Addnew before Update. Each operation catches its own SQL errors, logs the failing
 * statement and returns an error count, where zero means success.
 */
using System;
using System.Text;
using System.Globalization;
using System.Data.OleDb;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using RALVAZA.Base.Tools;

namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// Info, TableNr, IsPrimarkKey, TextDataType and DateTimeType are not declared in this class
    /// and are used as they stand. Identifiers are wrapped in square brackets wherever the
    /// statements are built.
    /// </summary>
    public class SqlServerTable:AbstractTable 
    {
        internal SqlServerTable(GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo info)
        {
            // Adopts the given description and takes the table number from it.
            Info = info;
            TableNr = info.TableNr;
        }

        /// <summary>
        /// Starts from a fresh description that names only the table, so Columns, DataRows and
        /// PrimaryKey hold TableInfo's defaults. DropTable reads only Code, so it works from this
        /// state.
        /// </summary>
        internal SqlServerTable(string TableName)
        {
            Info = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.TableInfo();
            Info.Code = TableName;
        }
        /// <summary>
        /// Does work only when Info.IsNew; otherwise nothing is sent and 0 is returned. An existing
        /// user table with the same name is dropped first, so re-creating it discards its rows.
        /// </summary>
        protected override int CreateTable()
        {
            if (Info.IsNew)
            {
                // The sysobjects lookup guards the drop, so the batch does not fail when the table
                // is absent. The guard and the drop share one line because the builder starts
                // without a line break.
                StringBuilder sb = new StringBuilder(string.Format("if exists (select * from sysobjects where id = object_id(N'[{0}]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)", Info.Code));
                sb.AppendLine(string.Format("drop table [{0}]", Info.Code));

                sb.AppendLine(string.Format("CREATE TABLE [{0}] ", Info.Code));
                sb.AppendLine("(");
                int i = 0;
                string key = "";
                // Each column is written as its bracketed name, a tab and the type text from
                // ColTypeToSql. The counter leaves the comma off the last column, e.g. three
                // columns get commas after the first two only.
                foreach (var item in Info.Columns.Values)
                {
                    
                    i++;
                    sb.AppendLine("["+item.Code+"]");
                    sb.Append("\t");
                    sb.Append(ColTypeToSql(item));
                    if (i < Info.Columns.Count)
                        sb.Append(",");
                }
                if (!string.IsNullOrEmpty(key))
                {
                    sb.AppendLine(string.Format("CONSTRAINT [PK_{0}] PRIMARY KEY  CLUSTERED ", Info.Code));
                    sb.AppendLine("(");
                    sb.AppendLine("[" + Info.PrimaryKey + "]");
                     sb.AppendLine(")");
                }
                sb.AppendLine(");");
                try
                {
                    // On failure the whole statement is logged and 1 is returned.
                    Database.ExecuteNonQuery(sb.ToString());
                }
                catch (Exception ex)
                {
                    ErrProcessor.WriteLog(ex, "SqlServer创建表:\t\n" + sb.ToString(),true);
                    return 1;
                }
                
            }
            return 0;
        }

        /// <summary>
        /// Builds the type text for one column. DefaultValue must not be null because it is
        /// trimmed, and a blank default adds no DEFAULT clause.
        /// </summary>
        private string ColTypeToSql(ColumnInfo cInfo)
        {
            StringBuilder sb=new StringBuilder("");
            switch (cInfo.DataType)
            {
                // Text: Length 50 gives varchar(50), and Length 0 or below gives varchar(max). The
                // default goes in single quotes.
                case "A":
                    if (cInfo.Length > 0)
                    {
                        sb.Append(string.Format("varchar({0})",cInfo.Length));
                        if (!string.IsNullOrEmpty(cInfo.DefaultValue.Trim()))
                            sb.Append(string.Format(" DEFAULT '{0}'", cInfo.DefaultValue));
                    }
                    else
                    {
                        sb.Append("varchar(max)");
                        if (!string.IsNullOrEmpty(cInfo.DefaultValue.Trim()))
                            sb.Append(string.Format(" DEFAULT '{0}'", cInfo.DefaultValue));
                    }
                    break;
                // Numeric: Length 10 with Precision 2 gives numeric(10,2), Length 0 with Precision
                // 2 gives numeric(18,2), and Precision 0 gives plain numeric whatever the Length.
                // The default is written bare.
                case "F":
                    if (cInfo.Precision > 0)
                    {
                        if (cInfo.Length > 0)
                        {
                            sb.Append(string.Format("numeric({0},{1})", cInfo.Length,cInfo.Precision));
                        }
                        else
                        { 
                            sb.Append(string.Format("numeric(18,{0})", cInfo.Precision));
                        }
                    }
                    else
                    {
                        sb.Append("numeric");
                    }
                    if (!string.IsNullOrEmpty(cInfo.DefaultValue.Trim()))
                        sb.Append(string.Format(" DEFAULT {0} ", cInfo.DefaultValue));
                    break;
                // Dates and integers differ only in quoting: a date default is quoted, an integer
                // default is written bare.
                case "D":
                    sb.Append("DateTime");
                    if (!string.IsNullOrEmpty(cInfo.DefaultValue.Trim()))
                        sb.Append(string.Format(" DEFAULT '{0}' ", cInfo.DefaultValue));
                    break;
                case "I":
                    sb.Append("int ");
                    if (!string.IsNullOrEmpty(cInfo.DefaultValue.Trim()))
                        sb.Append(string.Format(" DEFAULT {0} ", cInfo.DefaultValue));
                    break;
                // Any other code falls back to varchar(max) with a quoted default.
                default:
                    sb.Append("varchar(max)");
                    if (!string.IsNullOrEmpty(cInfo.DefaultValue.Trim()))
                        sb.Append(string.Format(" DEFAULT '{0}' ", cInfo.DefaultValue));
                    break;
            }
            // The key clause is added when the column's flag equals the inherited IsPrimarkKey
            // value. Update uses the same test to leave key columns out of SET.
            if (cInfo.IsPrimaryKey == IsPrimarkKey)
                sb.Append(" PRIMARY KEY ");
            return sb.ToString();
        }

        /// <summary>
        /// Writes a value as a SQL literal. Text that parses as a double under the invariant
        /// culture passes through unchanged, e.g. "12.5" or "-3e2". Anything else becomes a quoted
        /// string with its apostrophes doubled, e.g. O'K becomes 'O''K', and null becomes ''.
        /// Thousands separators are not allowed by NumberStyles.Float, so "1,000" comes out quoted.
        /// </summary>
        private static string NumericLiteral(string s)
        {
            double d;
            if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                return s;
            return "'" + (s ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Drops the table only if it exists as a user table, so a missing table is not an error.
        /// Returns 1 only when the statement throws.
        /// </summary>
        protected override int DropTable()
        {
            StringBuilder sb = new StringBuilder(string.Format("if exists (select * from sysobjects where id = object_id(N'[{0}]') and OBJECTPROPERTY(id, N'IsUserTable') = 1)", Info.Code));
            sb.AppendLine(string.Format("drop table [{0}]", Info.Code));
            try
            {
                Database.ExecuteNonQuery(sb.ToString());
            }
            catch (Exception ex)
            {
                ErrProcessor.WriteLog(ex, "SqlServer删除表" + sb.ToString(), false);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 更新表结构
        /// </summary>
        /// <returns>返回错误数</returns>
        protected override int AlterTable()
        {
            // New and modified columns take two paths. All new columns go into one ALTER TABLE ...
            // ADD list that is sent after the loop, while each modified column is sent at once as
            // its own ALTER COLUMN. As a result, modifications run before additions, one bad
            // modification costs one error without stopping the rest, and a failing ADD counts a
            // single error for all new columns together.
            int nErrCount = 0;
            StringBuilder sb = new StringBuilder("ALTER TABLE[" + Info.Code + "]\t ");
            sb.AppendLine("ADD  ");
            // Records whether any column has joined the ADD list. It puts a comma before every
            // entry but the first and decides whether the ADD statement is sent at all.
            bool b = false;
            foreach (var item in Info.Columns.Values)
            {
                // A column flagged both new and modified is only added, because the IsNew test
                // comes first.
                if (item.IsNew)
                {
                    if (b)
                    {
                        sb.AppendLine(",");
                        sb.Append("[");
                    }
                    else
                        sb.Append("[");
                    sb.Append(item.Code);
                    sb.Append("]\t");
                    sb.Append(ColTypeToSql(item));
                    b = true;
                }
                else if (item.IsModify)
                {
                    StringBuilder alert_sb = new StringBuilder("ALTER TABLE[" + Info.Code + "]\t ");
                    alert_sb.Append("ALTER COLUMN [");
                    alert_sb.Append(item.Code);
                    alert_sb.Append("]\t");
                    alert_sb.Append(ColTypeToSql(item));
                    try
                    {
                        Database.ExecuteNonQuery(alert_sb.ToString());
                    }
                    catch (Exception ex)
                    {
                        ErrProcessor.WriteLog(ex, "SqlServer修改表" + alert_sb.ToString(), false);
                        nErrCount++;
                    }
                }
            }
            if (b)
            {
                try
                {
                    Database.ExecuteNonQuery(sb.ToString());
                }
                catch (Exception ex)
                {
                    ErrProcessor.WriteLog(ex, "SqlServer修改表" + sb.ToString(), false);
                    nErrCount++;
                }
            }
            return nErrCount;
        }

        /// <summary>
        /// Inserts before updating and sums both error counts. No schema change happens here, and
        /// the insert names every column in Columns, so the table must already have them.
        /// </summary>
        public override int Save()
        {
            int nErrCount = 0;
            nErrCount += Addnew();
            nErrCount += Update();
            return nErrCount;
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <returns>返回错误的记录数</returns>
        protected override int Addnew()
        {
            // Only rows flagged IsNew are written. When a primary key is named, a delete of any
            // row with the same key is queued for each such row, so sending a row again replaces
            // it. All deletes run as one statement, then all inserts as a second.
            int nErrCount = 0;
            if (Info.DataRows.Count > 0)
            {
                // The column list is built once and reused for every row. Each row's ValueLst
                // therefore needs an entry for every column code, and a missing or null entry
                // throws outside the try.
                string sqlinsert = "INSERT INTO [" + Info.Code + "](";
                int i = 0;
                ColumnInfo cInfo;
                foreach (var item in Info.Columns.Values)
                {
                    cInfo = item;
                    if (i > 0)
                        sqlinsert += ",";
                    sqlinsert += "[" + cInfo.Code + "]";
                    i++;
                }
                sqlinsert += ")";
                
                string id="";
                StringBuilder ins_sb1 = new StringBuilder();
                foreach (var item in Info.DataRows.Keys)
                {
                    if (Info.DataRows[item].IsNew)
                    {
                        if(Info.PrimaryKey!="")
                            id += string.Format("delete from {0} where  {1}={2};", Info.Code, Info.PrimaryKey, NumericLiteral(Convert.ToString(item)));
                        ins_sb1.AppendLine(sqlinsert);
                        ins_sb1.Append("VALUES(");

                        int j = 0;
                        foreach (var colitem in Info.Columns.Values)
                        {
                            cInfo = colitem;
                            if (j > 0)
                                ins_sb1.Append(",");
                            // Text and date columns are matched case-insensitively against the
                            // inherited TextDataType and DateTimeType codes. They are always
                            // quoted with apostrophes doubled, even when empty. Other columns turn
                            // blank text into Null and otherwise go through NumericLiteral.
                            if (cInfo.DataType.ToUpper() == TextDataType.ToUpper() || cInfo.DataType.ToUpper()==DateTimeType.ToUpper())
                            {
                                ins_sb1.Append("'");
                                ins_sb1.Append(Info.DataRows[item].ValueLst[cInfo.Code].ToString().Replace("'", "''"));
                                ins_sb1.Append("'");
                            }
                            else
                            {
                                string s = Info.DataRows[item].ValueLst[cInfo.Code].ToString();
                                if (string.IsNullOrEmpty(s.Trim()))
                                {
                                    ins_sb1.Append("Null");
                                }
                                else
                                {
                                    ins_sb1.Append(NumericLiteral(s));
                                }
                            }
                            j++;
                        }
                        ins_sb1.Append(")");
                    }
                }
                // The builder stays empty when no row is new, so nothing is sent. If the batch
                // fails, it adds one to the count however many rows it held.
                if (ins_sb1.Length > 1)
                {
                    try
                    {
                        if (Info.PrimaryKey != "" && id!="")
                            Database.ExecuteNonQuery(id);
                        Database.ExecuteNonQuery(ins_sb1.ToString());
                    }
                    catch (Exception ex)
                    {
                        ErrProcessor.WriteLog(ex, "SqlServer插入数据" + ins_sb1.ToString(), false);
                        nErrCount++;
                    }
                }
            }
            return nErrCount;
        }

        /// <summary>
        /// 插入所有数据
        /// </summary>
        /// <returns>返回错误的记录数</returns>
        public override int AddALL()
        {
            // Builds statements the same way as Addnew, but for every row whatever its flags and
            // with no preceding deletes.
            int nErrCount = 0;
            if (Info.DataRows.Count > 0)
            {
                string sqlinsert = "INSERT INTO [" + Info.Code + "](";
                int i = 0;
                ColumnInfo cInfo;
                foreach (var item in Info.Columns.Values)
                {
                    cInfo = item;
                    if (i > 0)
                        sqlinsert += ",";
                    sqlinsert += "[" + cInfo.Code + "]";
                    i++;
                }
                sqlinsert += ")";

                StringBuilder ins_sb = new StringBuilder();

                foreach (var item in Info.DataRows.Keys)
                {
                    ins_sb.AppendLine(sqlinsert);
                    ins_sb.Append("VALUES(");

                    int j = 0;
                    foreach (var colitem in Info.Columns.Values)
                    {
                        cInfo = colitem;
                        if (j > 0)
                            ins_sb.Append(",");
                        if (cInfo.DataType.ToUpper() == TextDataType.ToUpper() || cInfo.DataType.ToUpper() == DateTimeType.ToUpper())
                        {
                            ins_sb.Append("'");
                            ins_sb.Append(Info.DataRows[item].ValueLst[cInfo.Code].ToString().Replace("'", "''"));
                            ins_sb.Append("'");
                        }
                        else
                        {
                            string s = Info.DataRows[item].ValueLst[cInfo.Code].ToString();
                            if (string.IsNullOrEmpty(s.Trim()))
                            {
                                ins_sb.Append("Null");
                            }
                            else
                            {
                                ins_sb.Append(NumericLiteral(s));
                            }
                        }
                        j++;
                    }
                    ins_sb.Append(")");
                }
                // A failure counts one error for the whole batch.
                if (ins_sb.Length > 1)
                {
                    try
                    {
                        Database.ExecuteNonQuery(ins_sb.ToString());
                    }
                    catch (Exception ex)
                    {
                        ErrProcessor.WriteLog(ex, "SqlServer插入数据" + ins_sb.ToString(), false);
                        nErrCount++;
                    }
                }
            }
            return nErrCount;
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <returns>返回错误的记录数</returns>
        protected override int Update()
        {
            // Only rows flagged IsModify are written, each as its own UPDATE within a single
            // batch. A modified row is counted as an error and skipped when no primary key is
            // named, because nothing could go in its WHERE clause.
            int nErrCount = 0;
            if (Info.DataRows.Count > 0)
            {
                string sqlupdate = "UPDATE  [" + Info.Code + "] SET ";
                StringBuilder upd_sb = new StringBuilder();
                foreach (var key in Info.DataRows.Keys)
                {
                    if (Info.DataRows[key].IsModify)
                    {
                        if (string.IsNullOrEmpty(Info.PrimaryKey))
                        {
                            nErrCount++;
                            continue;
                        }
                        upd_sb.AppendLine(sqlupdate);
                        int i = 0;
                        // Key columns are left out of SET. The counter puts a comma and a line
                        // break before every assignment but the first.
                        foreach (var item in Info.Columns.Values)
                        {
                            if (item.IsPrimaryKey == IsPrimarkKey)
                                continue;
                            if (i > 0)
                                upd_sb.AppendLine(",");
                            upd_sb.Append("[");
                            upd_sb.Append(item.Code);
                            upd_sb.Append("]=");
                            if (item.DataType.ToUpper() == TextDataType.ToUpper() || item.DataType.ToUpper() == DateTimeType.ToUpper())
                            {
                                upd_sb.Append("'");
                                upd_sb.Append(Info.DataRows[key].ValueLst[item.Code].ToString().Replace("'", "''"));
                                upd_sb.Append("'");
                            }
                            else
                            {
                                string s = Info.DataRows[key].ValueLst[item.Code].ToString();
                                if (string.IsNullOrEmpty(s.Trim()))
                                {
                                    upd_sb.Append("Null");
                                }
                                else
                                {
                                    upd_sb.Append(NumericLiteral(s));
                                }
                            }
                            i++;
                        }
                        // Unlike Addnew, the WHERE value comes from the row's own key entry in
                        // ValueLst, not from the dictionary key, and PrimaryKey must name an entry
                        // in Columns. Codes I, F and any unknown code go through NumericLiteral,
                        // while A and D are quoted; e.g. key column ID of type A holding 7 gives
                        // WHERE ID='7'.
                        switch (Info.Columns[Info.PrimaryKey].DataType)
                        {
                            case "I":
                            case "F":
                                upd_sb.AppendLine(string.Format(" WHERE {0}={1}", Info.PrimaryKey, NumericLiteral(Convert.ToString(Info.DataRows[key].ValueLst[Info.PrimaryKey]))));
                                break;
                            case "A":
                            case "D":
                                upd_sb.AppendLine(string.Format(" WHERE {0}='{1}'", Info.PrimaryKey, Convert.ToString(Info.DataRows[key].ValueLst[Info.PrimaryKey]).Replace("'", "''")));
                                break;
                            default:
                                upd_sb.AppendLine(string.Format(" WHERE {0}={1}", Info.PrimaryKey, NumericLiteral(Convert.ToString(Info.DataRows[key].ValueLst[Info.PrimaryKey]))));
                                break;
                        }
                    }
                }
                // Nothing is sent when no row qualified. A failing batch adds one error.
                if (upd_sb.Length > 1)
                {
                    try
                    {
                        Database.ExecuteNonQuery(upd_sb.ToString());
                    }
                    catch (Exception ex)
                    {
                        ErrProcessor.WriteLog(ex, "SqlServer更新数据:\t\n" + upd_sb.ToString(), false);
                        nErrCount++;
                    }
                }
            }
            return nErrCount;
        }
    }
}
