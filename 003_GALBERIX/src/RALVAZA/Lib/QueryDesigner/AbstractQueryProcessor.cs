/*
 * Builds a SQL query from the fields and conditions held in a QueryCtrl, runs it, and turns the
 * returned rows into a display table. QryResultIM calls ToSql, which selects every field column
 * plus three fixed ID columns and three region-code prefixes and applies the inner conditions; the
 * result is stored in _InnerData. QryResult then filters those rows in memory with
 * DataTable.Select, using the user conditions from ToUserSql. It copies the matches into a new
 * table whose columns use display names, with dictionary codes turned into names. CreateInstance
 * picks the subclass for Access or SQL Server, and the virtual builders let those subclasses
 * change the generated text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Globalization;
using RALVAZA.Windows;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Tools;
using GALBERIX.ZHTJ.Lib.Controller.DataUpdate ;
using RALVAZA.Windows.Controller;

namespace RALVAZA.Lib.QueryDesigner
{
    /// <summary>
    /// 查询设计处理器
    /// </summary>
    public abstract class AbstractQueryProcessor : IDisposable
    {
        /// <summary>
        /// Supplies Fields, the Info conditions, ViewTable and QueryTableName; the code reads it
        /// both directly and through the queryCtrl property, and both return this same field.
        /// </summary>
        private QueryCtrl _queryCtrl;

        #region 执行方法
        /// <summary>
        /// 将SQL语句执行并根据用户查询要求重命名字段
        /// </summary>
        /// <returns></returns>
        public DataSet QryResult()
        {
            // Returns null when no query has filled _InnerData: it starts as an empty DataSet and
            // is set to null after a failed query.
            if (_InnerData != null && _InnerData.Tables.Count > 0)
            {
                // The user conditions are applied as a DataTable.Select filter on the first loaded
                // table; they are not sent to the database.
                DataRow[] drs = _InnerData.Tables[0].Select(ToUserSql());
                // Column layout: the three ID columns sit at positions 0 to 2, then one column per
                // displayed condition, then the three region columns; the value writes below rely
                // on this through index + 3.
                DataTable dt = new DataTable();
                dt.Columns.Add("TaskInfoID");
                dt.Columns.Add("AcceptOrganID");
                dt.Columns.Add("DeclareOrganID");
                foreach (QryCondInfo c in _queryCtrl.Info.InnerConds)
                {
                    if (!String.IsNullOrEmpty(c.Field.Trim()) && c.IsDisplayField && _queryCtrl.Fields.ContainsKey(c.Field))
                    {
                        FieldInfo fInfo = _queryCtrl.Fields[c.Field];
                        string columName = String.IsNullOrEmpty(c.DisPlayName.Trim()) ? fInfo.Name : c.DisPlayName;
                        // A repeated display name gets digits appended cumulatively: with Name
                        // taken, i = 0 gives Name1; if that is also taken, i = 1 gives Name12, and
                        // so on, with one try per existing column.
                        if (dt.Columns.Contains(columName))
                        {
                            for (int i = 0; i < dt.Columns.Count; i++)
                            {
                                columName += (i + 1).ToString();
                                if (!dt.Columns.Contains(columName))
                                    break;
                            }
                        }
                        // Dictionary fields hold looked-up names, so their column is a string;
                        // other fields keep the type of the source column named by the field's
                        // Code.
                        if (fInfo.IsDict) dt.Columns.Add(columName, typeof(String));
                        else dt.Columns.Add(columName, _InnerData.Tables[0].Columns[fInfo.Code].DataType);
                    }

                }
                #region 当前窗体显示行政区划列
                dt.Columns.Add("省级行政");
                dt.Columns.Add("市级行政");
                dt.Columns.Add("县级行政");
                #endregion
                foreach (DataRow dr in drs)
                {
                    DataRow newRow = dt.NewRow();
                    int index = 0;
                    newRow["TaskInfoID"] = dr["TaskInfoID"];
                    newRow["AcceptOrganID"] = dr["AcceptOrganID"];
                    newRow["DeclareOrganID"] = dr["DeclareOrganID"];
                    #region 当前窗体显示行政区划列
                    newRow["省级行政"] = dr["省级行政"];
                    newRow["市级行政"] = dr["市级行政"];
                    newRow["县级行政"] = dr["县级行政"];
                    #endregion
                    foreach (QryCondInfo c in _queryCtrl.Info.InnerConds)
                    {
                        // This test must match the one used when the columns were built; otherwise
                        // index would drift and values would land in the wrong column.
                        if (c.Field.Trim() != "" && c.IsDisplayField && _queryCtrl.Fields.ContainsKey(c.Field))
                        {
                            FieldInfo fInfo = _queryCtrl.Fields[c.Field];
                            if (fInfo.IsDict)
                            {
                                // A code that is missing from DictList leaves the cell empty.
                                if (fInfo.DictList.ContainsKey(dr[c.Field].ToString()))
                                {
                                    if (newRow.Table.Columns[index + 3].DataType == typeof(int))
                                    {
                                        int result = 0;
                                        bool success = Int32.TryParse(fInfo.DictList[dr[c.Field].ToString()].DicName, out result);
                                        if (success)
                                            newRow[index + 3] = result;
                                    }
                                    else if (newRow.Table.Columns[index + 3].DataType == typeof(string))
                                    {
                                        newRow[index + 3] = fInfo.DictList[dr[c.Field].ToString()].DicName;
                                    }
                                }
                            }
                            else
                            {
                                // Dates are written as text in year-month-day order, without
                                // leading zeros.
                                if (dr[c.Field].GetType() == typeof(DateTime))
                                {
                                    DateTime dt1 = (DateTime)dr[c.Field];
                                    newRow[index + 3] = dt1.ToString("yyyy-M-d");
                                }
                                else
                                {
                                    newRow[index + 3] = dr[c.Field];
                                }
                            }
                            // index counts only displayed conditions, so it advances exactly once
                            // for each column added above.
                            index++;
                        }
                    }
                    dt.Rows.Add(newRow);
                }
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                return ds;
            }
            return null;
        }
        /// <summary>
        /// 生成SQL语句
        /// </summary>
        /// <returns></returns>
        protected virtual string ToSql()
        {
            StringBuilder _Sql = new StringBuilder("");//SQL主体除Where条件和排序外的部分
            StringBuilder strSelectField = new StringBuilder("");//SQL主体Select后的字段
            StringBuilder strWhere = new StringBuilder("");//WHERE后的条件,Where后添加空表达式相当于WHERE 1=1,这样方便用户条件表达式前全加Join近算符
            List<QryCondInfo> lstSortField = new List<QryCondInfo>();//记录需要排序的字段

            #region 生成字段名称
            // Every field with a non-empty Code is selected, qualified by the table that
            // GetTableName maps its ClassID to, whether or not it is displayed. Each such field is
            // therefore present in _InnerData for QryResult and the user filter.
            foreach (FieldInfo f in queryCtrl.Fields.Values)
            {
                if (f.Code != "")
                {
                    strSelectField.AppendLine(String.Format("{0}.{1}, ", GetTableName(f.ClassID), f.Code));//加入全部视图字段
                }
            }
            //默认的三个
            strSelectField.AppendLine(String.Format("{0}.TaskInfoID, ", "tbTaskInfo"));
            strSelectField.AppendLine(String.Format("{0}.AcceptOrganID, ", "tbTaskOrganInfo"));
            strSelectField.AppendLine(String.Format("{0}.DeclareOrganID, ", "tbTaskOrganInfo"));
            #endregion

            #region 当前窗体显示行政区划列
            // Prefixes of AdminAreaNum of length 2, 4 and 6 give the three administrative-level
            // codes; QryResult copies these columns by their aliases.
            strSelectField.AppendLine("left(tbTaskOrganInfo.AdminAreaNum,2) as 省级行政,");
            strSelectField.AppendLine("left(tbTaskOrganInfo.AdminAreaNum,4) as  市级行政,");
            strSelectField.AppendLine("left(tbTaskOrganInfo.AdminAreaNum,6) as 县级行政");
            #endregion
            #region 生成条件和筛选排序
            foreach (QryCondInfo c in queryCtrl.Info.InnerConds)
            {
                // A condition whose field is blank or not in Fields is ignored for filtering,
                // sorting and display alike.
                if (String.IsNullOrEmpty(c.Field.Trim()))
                    continue;
                if (!queryCtrl.Fields.ContainsKey(c.Field))
                    continue;
                FieldInfo fInfo = queryCtrl.Fields[c.Field];
                string fieldName = "";
                // Only a condition that has both a join word and a value becomes a WHERE term; the
                // term starts with its JoinSymbol, so a fixed condition has to come before it.
                if (!String.IsNullOrEmpty(c.JoinSymbol.Trim()) && !String.IsNullOrEmpty(c.Condition.Trim()))
                {
                    strWhere.AppendLine(FieldToSql(fInfo.FieldType, GetTableName(fInfo.ClassID), c));//加入条件
                }
                // Sorting is collected separately from filtering, so a condition can sort rows
                // without filtering them.
                if (c.SortType != "")
                {
                    lstSortField.Add(c);
                }
                if (c.IsDisplayField)
                {
                    fieldName = String.IsNullOrEmpty(c.DisPlayName.Trim()) ? fInfo.Name : c.DisPlayName;
                    // The first condition for a given display name wins; innerCondDic is not
                    // cleared here, so entries from earlier ToSql calls on the same instance stay.
                    if (!innerCondDic.ContainsKey(fieldName))
                    {
                        innerCondDic.Add(fieldName, c);
                    }
                }
            }
            #endregion
            #region 根据以上生成的执行串生成执行SQL
            if (strSelectField.ToString().Trim() != "")
            {
                // Turns any comma within the final four characters into a space, so no separator
                // is left hanging before FROM.
                strSelectField.Replace(",", " ", strSelectField.Length - 4, 4);
                _Sql.Append("SELECT ");

                _Sql.AppendLine(strSelectField.ToString());

                // Keeps QueryTableName from its first FROM onward, ignoring case, and drops its
                // own select list. QueryTableName must contain FROM, because an IndexOf result of
                // -1 would make Remove throw.
                _Sql.AppendLine(queryCtrl.QueryTableName.Remove(0, queryCtrl.QueryTableName.IndexOf("FROM", StringComparison.CurrentCultureIgnoreCase)));
            }
            else
            {
                _Sql.AppendLine(queryCtrl.QueryTableName);
            }
            // The view filter always comes first, so each following term can begin with its own
            // join word.
            _Sql.AppendLine(String.Format( "WHERE Sys_FormDef.BizView_ID={0} ",_queryCtrl.Info.ViewID )); 

            _Sql.AppendLine(strWhere.ToString());
            _Sql.AppendLine(" AND 1=1");//在最后加一个1=1满足最后一次选择完后直接提交,如果不加此条件则出错,也避免了用户第一个条件删除而其它条件没删除的条件

            if (lstSortField.Count > 0)
            {
                // Sort fields are ordered with QryCondInfo.ComparaSort and then joined by commas;
                // each is written as table, c.Field and SortType, e.g. T.Age DESC, T.Name ASC.
                RALVAZA.Core.Collections.Sort.BubbleSorter.Sort<QryCondInfo>(lstSortField, new Comparison<QryCondInfo>(QryCondInfo.ComparaSort));
                _Sql.Append(" ORDER BY ");
                int fieldIndex = 0;
                foreach (QryCondInfo c in lstSortField)
                {

                    FieldInfo fInfo = queryCtrl.Fields[c.Field];
                    _Sql.Append(String.Format(" {0}.{1} {2}", GetTableName(fInfo.ClassID), c.Field, c.SortType));
                    if (fieldIndex < lstSortField.Count - 1)
                        _Sql.Append(",");
                    else
                        _Sql.AppendLine("");
                    fieldIndex++;
                }
            }
            else
            {
                // Without user sorting, rows come back ordered by administrative area number.
                _Sql.Append(" ORDER BY tbTaskOrganInfo.AdminAreaNum ");
            }
            #endregion
            return _Sql.ToString();
        }
        private string GetTableName(int FieldClassID)
        {
            // ClassID 0 and any unknown value map to the view's own table; 1 to 3 map to fixed
            // tables.
            switch (FieldClassID)
            {
                case 0:
                    return _queryCtrl.ViewTable ;
                case 1:
                    return "tbTaskInfo";
                case 2:
                    return "tbTaskOrganInfo";
                case 3:
                    return "Sys_FormDef";
                default:
                    return _queryCtrl.ViewTable ;
            }
        }
        /// <summary>
        /// 根据用户选择的字段名称生成Where条件
        /// </summary>
        /// <returns></returns>
        protected virtual string ToUserSql()
        {
            // Builds the filter for DataTable.Select, so field names stay unqualified. The leading
            // 1=1 lets every term open with its join word; with one term AND Age>18 the result
            // reads 1=1 AND Age>18 AND 1=1, apart from extra spaces.
            StringBuilder strWhere = new StringBuilder();
            foreach (QryCondInfo c in _queryCtrl.Info.UserConds)
            {
                // Conditions whose field is empty or not in Fields are skipped.
                if (!String.IsNullOrEmpty(c.Field.Trim()) && queryCtrl.Fields.ContainsKey(c.Field) && !String.IsNullOrEmpty(c.JoinSymbol) && !String.IsNullOrEmpty(c.Condition))
                {
                    FieldInfo fInfo = queryCtrl.Fields[c.Field];
                    strWhere.Append(FieldToUserSql(fInfo.FieldType, c));//加入条件
                }
            }
            return String.Format("1=1 {0} AND 1=1 ", strWhere.ToString());
        }

        /// <summary>
        /// 集中数据库查询结果
        /// </summary>
        /// <param name="database"></param>
        /// <returns></returns>
        public virtual DataSet QryResultIM(RALVAZA.Base.DataAccess.Database database)
        {
            // ToSql also adds display names to innerCondDic as it builds the text.
            string sql = ToSql();
            try
            {
                // On failure the error is logged and the previous data is cleared, so QryResult
                // returns null.
                _InnerData = database.ExecuteDataset(sql);
            }
            catch (Exception err)
            {
                ErrProcessor.WriteLog(err, sql, false);
                _InnerData = null;
            }
            return QryResult();
        }
        protected DataSet InnerData
        {
            get
            {
                return _InnerData;
            }
            set
            {
                _InnerData = value;
            }
        }
        public static AbstractQueryProcessor CreateInstance(GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DatabaseType databaseType, QueryCtrl queryCtrl)
        {

            // Any other database type yields null, so callers must check the result before using
            // it.
            switch (databaseType)
            {
                case DatabaseType.Access:
                    return new AccessQueryProcessor(queryCtrl);
                case DatabaseType.SqlServer:
                    return new SqlServerQueryProcessor(queryCtrl);
                default:
                    return null;
            }
        }
        /// <summary>
        /// 将SQL语句中各字段分析能整成查询或条件语名
        /// </summary>
        /// <param name="FieldType"></param>
        /// <param name="cInfo"></param>
        /// <returns></returns>
        protected virtual string FieldToSql(string FieldType, string TableName, QryCondInfo cInfo)
        {
            string strFieldSql = "";
            switch (FieldType)
            {
                case "I":
                case "F":
                    // The value goes through NumericLiteral: a number is written bare, and
                    // anything else as a quoted string.
                    strFieldSql = String.Format(" {0}.{1}{2}{3} ", TableName, cInfo.Field, cInfo.OPSymbol, NumericLiteral(cInfo.Condition));
                    break;
                case "A":
                    strFieldSql = StrFieldToSql(cInfo, TableName);
                    break;
                case "D":
                    strFieldSql = DataFieldToSql(cInfo, TableName);
                    break;
            }
            return String.Format(" {0} {1} ", cInfo.JoinSymbol, strFieldSql);
        }
        protected virtual string FieldToUserSql(string FieldType, QryCondInfo cInfo)
        {
            string strFieldSql = "";
            switch (FieldType)
            {
                case "I":
                case "F":
                    // The field name is unqualified because this text is evaluated against the
                    // loaded DataTable.
                    strFieldSql = String.Format(" {0}{1}{2} ", cInfo.Field, cInfo.OPSymbol, NumericLiteral(cInfo.Condition));
                    break;
                case "A":
                    strFieldSql = StrFieldToUserSql(cInfo);
                    break;
                case "D":
                    strFieldSql = DataFieldToUserSql(cInfo);
                    break;
            }
            return String.Format(" {0} {1} ", cInfo.JoinSymbol, strFieldSql);
        }
        protected virtual string StrFieldToSql(QryCondInfo cInfo, string TableName)
        {
            string strFieldSQL = "";
            // Quotes in the value are doubled before it is placed between single quotes.
            string condition = EscapeQuote(cInfo.Condition);
            // LIKE and NOT LIKE match anywhere, LIKEBEGIN matches a prefix and LIKEEND a suffix;
            // e.g. LIKEBEGIN with ab gives T.Name LIKE 'ab%'. Any other operator returns an empty
            // string.
            switch (cInfo.OPSymbol)
            {
                case "=":
                case "<>":
                    strFieldSQL = String.Format("{0}.{1}{2}'{3}'", TableName, cInfo.Field, cInfo.OPSymbol, condition);
                    break;
                case "LIKE":
                case "NOT LIKE":
                    strFieldSQL = String.Format("{0}.{1} {2} '%{3}%'", TableName, cInfo.Field, cInfo.OPSymbol, condition);
                    break;
                case "LIKEBEGIN":
                    strFieldSQL = String.Format("{0}.{1} LIKE '{2}%'", TableName, cInfo.Field, condition);
                    break;
                case "LIKEEND":
                    strFieldSQL = String.Format("{0}.{1} LIKE '%{2}'", TableName, cInfo.Field, condition);
                    break;
            }
            return strFieldSQL;
        }
        protected virtual string StrFieldToUserSql(QryCondInfo cInfo)
        {
            string strFieldSQL = "";
            // Same mapping as StrFieldToSql without the table prefix, for the in-memory filter.
            string condition = EscapeQuote(cInfo.Condition);
            switch (cInfo.OPSymbol)
            {
                case "=":
                case "<>":
                    strFieldSQL = String.Format("{0}{1}'{2}'", cInfo.Field, cInfo.OPSymbol, condition);
                    break;
                case "LIKE":
                case "NOT LIKE":
                    strFieldSQL = String.Format("{0} {1} '%{2}%'", cInfo.Field, cInfo.OPSymbol, condition);
                    break;
                case "LIKEBEGIN":
                    strFieldSQL = String.Format("{0} LIKE '{1}%'", cInfo.Field, condition);
                    break;
                case "LIKEEND":
                    strFieldSQL = String.Format("{0} LIKE '%{1}'", cInfo.Field, condition);
                    break;
            }
            return strFieldSQL;
        }
        protected virtual string DataFieldToSql(QryCondInfo cInfo, string TableName)
        {
            // DateDiff in days from the condition date to the field compared with 0, so ">"
            // selects field dates later than the condition.
            string strFieldSQL = String.Format(" DateDiff(d,'{2}',{0}.{1}){3}0", TableName, cInfo.Field, EscapeQuote(cInfo.Condition),cInfo.OPSymbol);
            return strFieldSQL;
        }
        protected virtual string DataFieldToUserSql(QryCondInfo cInfo)
        {
            // Compares the field directly with the quoted value and leaves DataTable.Select to
            // convert that text to the column's type.
            string strFieldSQL = String.Format(" {0}{1}'{2}'", cInfo.Field, cInfo.OPSymbol, EscapeQuote(cInfo.Condition));
            return strFieldSQL;
        }
        /// <summary>
        /// 转义条件值中的单引号
        /// </summary>
        private static string EscapeQuote(string value)
        {
            // A null value passes through unchanged; O'Brien becomes O''Brien.
            return value == null ? value : value.Replace("'", "''");
        }
        /// <summary>
        /// 生成数值条件值的字面量
        /// </summary>
        private static string NumericLiteral(string value)
        {
            decimal number;
            // Parsed with the invariant culture and the Float style, so 1e3 becomes 1000 and 12.50
            // stays 12.50. A non-number such as abc becomes 'abc', and null becomes ''.
            if (value != null && Decimal.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number.ToString(CultureInfo.InvariantCulture);
            return "'" + EscapeQuote(value) + "'";
        }
        #endregion 
        #region 属性

        public QueryCtrl queryCtrl
        {
            get
            {
                return _queryCtrl;
            }
            set
            {
                if (_queryCtrl != value)
                {
                    _queryCtrl = value;
                }
            }
        }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // Releases the loaded result; the DataSet that QryResult returns is a separate object
            // and is not disposed here.
            if (InnerData != null)
                InnerData.Dispose();
        }

        #endregion
        /// <summary>
        /// Maps each display name to the first condition that uses it; ToSql fills it, and it is
        /// protected so subclasses can read it.
        /// </summary>
        protected Dictionary<string, QryCondInfo> innerCondDic = new Dictionary<string, QryCondInfo>();

        /// <summary>
        /// Starts empty rather than null, so calling QryResult before any query returns null
        /// through the table-count check.
        /// </summary>
        DataSet _InnerData = new DataSet();
       
    }
}
