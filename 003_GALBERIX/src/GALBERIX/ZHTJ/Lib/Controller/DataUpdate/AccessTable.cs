/*
 * Turns a TableInfo description of an Access table into SQL text and runs each statement through
 * Database.ExecuteNonQuery, one at a time. The table-level methods create, drop or alter the table
 * from Info.Code and Info.Columns, and share ColTypeToSql for column definitions. The row methods
 * build INSERT or UPDATE statements from Info.DataRows and share one value-formatting rule:
 * text-type values are always quoted, empty values become Null, date values are quoted, and
 * everything else goes through ToSqlLiteral. Failures are passed to ErrProcessor.WriteLog and
 * counted, and every method returns that count, so 0 means success. Save hands straight off to the
 * base class.
 */
using System;
using System.Globalization;
using System.Text;
using GALBERIX.ZHTJ.Lib.Entity.DataUpdate;
using RALVAZA.Base.Tools;
namespace GALBERIX.ZHTJ.Lib.Controller.DataUpdate
{
    /// <summary>
    /// Access数据库表
    /// </summary>
    public class AccessTable : AbstractTable
    {
        #region 构造函数
        /// <summary>
        /// 通过表定义创建一个本地数据库表对象
        /// </summary>
        /// <param name="info">表</param>
        internal AccessTable(TableInfo info)
        {			
            // TableNr is copied out of the definition, so later changes to info.TableNr do not
            // reach this object.
            Info = info;
            TableNr = info.TableNr;
        }
        /// <summary>
        /// 通过表名创建一个本地数据库表对象
        /// </summary>
        /// <param name="TableName"></param>
        internal AccessTable(string TableName)
        {
            // Only the table name is set here; columns, rows and the primary key keep whatever the
            // new TableInfo starts with.
            Info = new TableInfo();
            Info.Code = TableName;
        }
        #endregion
        #region 创建表
        /// <summary>
        /// The table is only created when Info.IsNew is set; otherwise nothing is executed and 0 is
        /// returned. A failed statement is logged and thrown again by WriteLog.
        /// </summary>
        protected override int CreateTable()
        {
            if (Info.IsNew)
            {
                // The table name is wrapped in square brackets so that names with spaces or
                // reserved words are accepted by Access.
                StringBuilder crtTableSB = new StringBuilder("create table [" + Info.Code + "]	");
                crtTableSB.AppendLine("(");
                int ic = 0;
                foreach (ColumnInfo cInfo in Info.Columns.Values)
                {
                    ic++;
                    crtTableSB.AppendLine("[" + cInfo.Code + "]");
                    crtTableSB.Append("	");
                    crtTableSB.Append(ColTypeToSql(cInfo));
                    // Commas go only between column definitions: with 3 columns, ic is 1 and 2
                    // after the first two columns and a comma is written, but after the third ic
                    // equals Count and no comma is added.
                    if (ic < Info.Columns.Count) crtTableSB.AppendLine(",");
                }
                crtTableSB.AppendLine(");");
                try
                {
                    Database.ExecuteNonQuery(crtTableSB.ToString());
                }
                catch (Exception e)
                {
                    // Returns 1 after logging, while a table that is not new or that is created
                    // without error returns 0.
                    ErrProcessor.WriteLog(e, "Access创建表:	\n" + crtTableSB.ToString(), true);
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Builds the type part of one column definition from DataType, Length, Precision and
        /// DefaultValue, then appends PRIMARY KEY when the column's flag matches IsPrimarkKey;
        /// CreateTable and AlterTable both use it.
        /// </summary>
        private string ColTypeToSql(ColumnInfo cInfo)
        {
            StringBuilder sb = new StringBuilder("");
            switch (cInfo.DataType)
            {
                // Text columns of length 1 to 249 become varchar(n), except length 16; length 16,
                // 250 or more, or 0 and below give memo. For example, Length 50 gives varchar(50),
                // while 16 and 300 both give memo.
                case "A":
                    if (cInfo.Length > 0)
                        if  (cInfo.Length < 250 && cInfo.Length != 16)
                             sb.Append(string.Format("varchar({0})", cInfo.Length));
                        else
                            sb.Append(" memo ");
                    else sb.Append("memo");
                    // DefaultValue must not be null, since it is trimmed before the check; text
                    // defaults are written inside single quotes.
                    if (!string.IsNullOrEmpty(cInfo.DefaultValue.Trim()))
                        sb.Append(string.Format(" DEFAULT ('{0}')", cInfo.DefaultValue));
                    break;
                case "F":
                    // Precision 2 with Length 10 gives DECIMAL(10,2); Precision 4 with Length 0
                    // gives DECIMAL(18,4); Precision 0 gives plain DECIMAL whatever the length.
                    if (cInfo.Precision > 0)
                    {
                        if (cInfo.Length > 0)
                            sb.Append(string.Format("DECIMAL({0},{1})", cInfo.Length, cInfo.Precision));
                        else
                            sb.Append(string.Format("DECIMAL(18,{0})", cInfo.Precision));
                    }
                    else
                        sb.Append("DECIMAL");
                    // Numeric defaults are written without quotes, exactly as stored.
                    if (cInfo.DefaultValue.Trim() != "") sb.Append(string.Format(" DEFAULT ({0}) ", cInfo.DefaultValue));
                    break;
                case "D":
                    sb.Append("DateTime");
                    // Date defaults are quoted the same way as text defaults.
                    if (cInfo.DefaultValue.Trim() != "") sb.Append(string.Format(" DEFAULT ('{0}') ", cInfo.DefaultValue));
                    break;
                case "I":
                    sb.Append("int ");
                    if (cInfo.DefaultValue.Trim() != "") sb.Append(string.Format(" DEFAULT ({0}) ", cInfo.DefaultValue));
                    break;
                // Any other type code falls back to varchar with no length.
                default:
                    sb.Append("varchar");
                    if (cInfo.DefaultValue.Trim() != "") sb.Append(string.Format(" DEFAULT ('{0}') ", cInfo.DefaultValue));
                    break;
            }
            // PRIMARY KEY comes after any DEFAULT clause in the generated definition.
            if (cInfo.IsPrimaryKey == IsPrimarkKey)
                sb.Append(" PRIMARY KEY ");
            return sb.ToString();
        }

        /// <summary>
        /// 数值原样写入，其他值作为字符串常量写入
        /// </summary>
        private static string ToSqlLiteral(string val)
        {
            decimal number;
            // Under the invariant culture with NumberStyles.Float, "3.5" and "-1e3" parse and are
            // returned as written, while "1,5" does not parse, because thousands separators are
            // not allowed, and is therefore quoted.
            if (decimal.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return val;
            // A null value becomes an empty quoted string; embedded quotes are doubled, so O'Brien
            // becomes 'O''Brien'.
            return "'" + (val ?? string.Empty).Replace("'", "''") + "'";
        }

        #endregion

        #region 删除表
        protected override int DropTable()
        {
            StringBuilder crtTableSB = new StringBuilder("drop table [" + Info.Code + "]	");
            try
            {
                Database.ExecuteNonQuery(crtTableSB.ToString());
            }
            catch (Exception e)
            {
                // A failed drop is logged and reported as 1; success returns 0.
                ErrProcessor.WriteLog(e, "Access删除表" + crtTableSB.ToString(), false);
                return 1;
            }
            return 0;
        }
        #endregion

        #region 修改表
        /// <summary>
        /// 将Info包含的信息推送到数据库中
        /// </summary>
        /// <returns></returns>
        protected override int AlterTable()
        {
            // Counts failed statements, so the result can be at most the number of modified
            // columns plus one.
            int errNr = 0;
            #region 添加列
            // All new columns are gathered into this single ALTER TABLE ... ADD statement, which
            // runs after the loop.
            StringBuilder modTableSB = new StringBuilder("ALTER TABLE[" + Info.Code + "]	 ");
            modTableSB.AppendLine("ADD  ");
            bool hasAdd = false;
            foreach (ColumnInfo cInfo in Info.Columns.Values)
            {
                // A column marked both new and modified is only added, because the else-if skips
                // the ALTER COLUMN branch.
                if (cInfo.IsNew)
                {
                    // A comma is written before every added column except the first.
                    if (hasAdd)
                    {
                        modTableSB.AppendLine(",");
                        modTableSB.Append("[");
                    }
                    else
                        modTableSB.Append("[");

                    modTableSB.Append(cInfo.Code);
                    modTableSB.Append("]	");
                    modTableSB.Append(ColTypeToSql(cInfo));
                    hasAdd = true;
                }
                else if (cInfo.IsModify)
                {
                    // Each modified column gets its own ALTER COLUMN statement, executed at once
                    // inside the loop, so these changes run before the batched ADD.
                    StringBuilder cdColNameSB = new StringBuilder("ALTER TABLE [" + Info.Code + "]	 ");
                    cdColNameSB.Append("ALTER COLUMN [");
                    cdColNameSB.Append(cInfo.Code);
                    cdColNameSB.Append("]	");
                    cdColNameSB.Append(ColTypeToSql(cInfo));
                    try
                    {
                        Database.ExecuteNonQuery(cdColNameSB.ToString());
                    }
                    catch (Exception e)
                    {
                        ErrProcessor.WriteLog(e, "Access修改表" + cdColNameSB.ToString(), false);
                        errNr++;
                    }
                }
            }
            #endregion
            #region 修改
            // The ADD statement only runs when at least one column was new; otherwise it would
            // hold no column list.
            if (hasAdd)
            {
                try
                {
                    Database.ExecuteNonQuery(modTableSB.ToString());
                }
                catch (Exception e)
                {
                    ErrProcessor.WriteLog(e, "Access修改表" + modTableSB.ToString(), false);
                    errNr++;
                }
            }
            #endregion
            return errNr;
        }
        #endregion

        #region 数据操作
        /// <summary>
        /// Access添加全部记录
        /// </summary>
        /// <returns></returns>
        public override int AddALL()
        {
            // Inserts every row in Info.DataRows whatever its IsNew flag, issuing one INSERT per
            // row.
            int errNr = 0;
            if (Info.DataRows.Count > 0)
            {
                // The column list is built once from Info.Columns, in the same order the value
                // loop below follows.
                string SqlBase = "INSERT INTO [" + Info.Code + "](";
                int vIdx = 0;
                foreach (ColumnInfo cInfo in Info.Columns.Values)
                {
                    if (vIdx > 0) SqlBase += ",";
                    SqlBase += "[" + cInfo.Code + "]";
                    vIdx++;
                }
                SqlBase += ")";
                foreach (string pValue in Info.DataRows.Keys)
                {
                    StringBuilder insertSB = new StringBuilder(SqlBase);
                    insertSB.Append("VALUES(");
                    vIdx = 0;
                    foreach (ColumnInfo cInfo in Info.Columns.Values)
                    {
                        if (vIdx > 0) insertSB.Append(",");
                        // Every row's ValueLst must hold a non-null entry for each column code,
                        // since ToString is called outside the try block.
                        string val = Info.DataRows[pValue].ValueLst[cInfo.Code].ToString();
                        // Text-type columns are checked before the empty test, so an empty text
                        // value is written as '' and not as Null. For example, an empty int value
                        // gives Null and "12" gives 12.
                        if (cInfo.DataType.ToUpper() == TextDataType.ToUpper())
                        {
                            insertSB.Append("'");
                            insertSB.Append(val.Replace("'", "''"));
                            insertSB.Append("'");
                        }
                        else if (string.IsNullOrEmpty(val))
                        {
                            insertSB.Append("Null");
                        }
                        else if (cInfo.DataType.ToUpper() == DateTimeType.ToUpper())
                        {
                            insertSB.Append("'");
                            insertSB.Append(val.Replace("'", "''"));
                            insertSB.Append("'");
                        }
                        else
                        {
                            insertSB.Append(ToSqlLiteral(val));
                        }
                        vIdx++;
                    }
                    insertSB.Append(")");
                    try
                    {
                        Database.ExecuteNonQuery(insertSB.ToString());
                    }
                    catch (Exception e)
                    {
                        // A failed row is logged and counted, and the loop moves on to the next
                        // row.
                        ErrProcessor.WriteLog(e, "Access插入数据" + insertSB.ToString(), false);
                        errNr++;
                    }
                }
            }
            return errNr;
        }
        /// <summary>
        /// Access保存数据，如果是新纪录，则直接添加，
        /// 否则将更新记录
        /// </summary>
        /// <returns></returns>
        public override int Save()
        {
            return base.Save();
        }
        /// <summary>
        /// Access添加新数据记录
        /// </summary>
        /// <returns></returns>
        protected override int Addnew()
        {
            // Same insert building as AddALL, but only rows whose IsNew flag is set are written.
            int errNr = 0;
            if (Info.DataRows.Count > 0)
            {
                string SqlBase = "INSERT INTO [" + Info.Code + "](";
                int vIdx = 0;
                foreach (ColumnInfo cInfo in Info.Columns.Values)
                {
                    if (vIdx > 0) SqlBase += ",";
                    SqlBase += "[" + cInfo.Code + "]";
                    vIdx++;
                }
                SqlBase += ")";
                foreach (string pValue in Info.DataRows.Keys)
                {
                    if (Info.DataRows[pValue].IsNew)
                    {
                        StringBuilder insertSB = new StringBuilder(SqlBase);
                        insertSB.Append("VALUES(");
                        vIdx = 0;
                        foreach (ColumnInfo cInfo in Info.Columns.Values)
                        {
                            if (vIdx > 0) insertSB.Append(",");
                            string val = Info.DataRows[pValue].ValueLst[cInfo.Code].ToString();
                            if (cInfo.DataType.ToUpper() == TextDataType.ToUpper())
                            {
                                insertSB.Append("'");
                                insertSB.Append(val.Replace("'", "''"));
                                insertSB.Append("'");
                            }
                            else if (string.IsNullOrEmpty(val))
                            {
                                insertSB.Append("Null");
                            }
                            else if (cInfo.DataType.ToUpper() == DateTimeType.ToUpper())
                            {
                                insertSB.Append("'");
                                insertSB.Append(val.Replace("'", "''"));
                                insertSB.Append("'");
                            }
                            else
                            {
                                insertSB.Append(ToSqlLiteral(val));
                            }
                            vIdx++;
                        }
                        insertSB.Append(")");
                        try
                        {
                            // When a primary key is defined, any existing row with that key is
                            // deleted before the insert, so adding an existing key replaces the
                            // row.
                            if (Info.PrimaryKey != "")
                            {
                                //先删除
                                string sqlStr = string.Format("delete from {0} where  {1}=@{1}", Info.Code, Info.PrimaryKey);
                                // The delete matches the primary-key column against the DataRows
                                // dictionary key pValue, not against the row's own value list, so
                                // the two must agree. The delete and the insert share one try
                                // block: if the delete fails, the insert is skipped and one error
                                // is counted.
                                Database.ExecuteNonQuery(sqlStr, "@" + Info.PrimaryKey, pValue);
                            }
                            //再添加
                            Database.ExecuteNonQuery(insertSB.ToString());
                        }
                        catch (Exception e)
                        {
                            ErrProcessor.WriteLog(e, "Access插入数据" + insertSB.ToString(), false);
                            errNr++;
                        }
                    }
                }
            }
            return errNr;
        }
        /// <summary>
        /// Access更新数据记录
        /// </summary>
        /// <returns></returns>
        protected override int Update()
        {
            // Only rows whose IsModify flag is set get an UPDATE, one statement per row.
            int errNr = 0;
            if (Info.DataRows.Count > 0)
            {
                string SqlBase = "UPDATE  [" + Info.Code + "] SET ";
                foreach (string pValue in Info.DataRows.Keys)
                {
                    if (Info.DataRows[pValue].IsModify)
                    {
                        // Without a primary key a modified row cannot be targeted, so it is
                        // counted as an error and no SQL is sent.
                        if (string.IsNullOrEmpty(Info.PrimaryKey))
                        {
                            errNr++;
                            continue;
                        }
                        StringBuilder sb = new StringBuilder(SqlBase);
                        int vIdx = 0;
                        foreach (ColumnInfo cInfo in Info.Columns.Values)
                        {
                            // Primary-key columns are left out of the SET list, so the key value
                            // itself is never changed by this statement.
                            if (cInfo.IsPrimaryKey == IsPrimarkKey)
                                continue;
                            if (vIdx > 0) sb.AppendLine(",");
                            sb.Append("[");
                            sb.Append(cInfo.Code);
                            sb.Append("]=");
                            string val = Info.DataRows[pValue].ValueLst[cInfo.Code].ToString();
                            // Values are formatted by the same rules as in AddALL and Addnew.
                            if (cInfo.DataType.ToUpper() == TextDataType.ToUpper())
                            {
                                sb.Append("'");
                                sb.Append(val.Replace("'", "''"));
                                sb.Append("'");
                            }
                            else if (string.IsNullOrEmpty(val))
                            {
                                sb.Append("Null");
                            }
                            else
                                if (cInfo.DataType.ToUpper() == DateTimeType.ToUpper())
                                {
                                    sb.Append("'");
                                    sb.Append(val.Replace("'", "''"));
                                    sb.Append("'");
                                }
                                else
                                {
                                    sb.Append(ToSqlLiteral(val));
                                }
                            vIdx++;
                        }
                        //确定主键
                        switch (Info.Columns[Info.PrimaryKey].DataType)
                        {
                            // Text and date keys are quoted with embedded quotes doubled, so AB'1
                            // becomes WHERE Code='AB''1'.
                            case "A":
                            case "D":
                                sb.AppendLine(string.Format(" WHERE {0}='{1}'", Info.PrimaryKey, Info.DataRows[pValue].ValueLst[Info.PrimaryKey].ToString().Replace("'", "''")));
                                break;
                            case "I":
                            case "F":
                            default:
                                // Other key types go through ToSqlLiteral, so 42 gives WHERE
                                // Id=42, while a key that does not parse as a number is still
                                // quoted.
                                sb.AppendLine(string.Format(" WHERE {0}={1}", Info.PrimaryKey, ToSqlLiteral(Convert.ToString(Info.DataRows[pValue].ValueLst[Info.PrimaryKey]))));
                                break;
                        }

                        try
                        {
                            Database.ExecuteNonQuery(sb.ToString());
                        }
                        catch (Exception e)
                        {
                            // A failed update is logged and counted, and the next row is still
                            // processed.
                            ErrProcessor.WriteLog(e, "Access更新数据" + sb.ToString(), false);
                            errNr++;
                        }
                    }
                }
            }
            return errNr;
        }
        #endregion
    }
}
