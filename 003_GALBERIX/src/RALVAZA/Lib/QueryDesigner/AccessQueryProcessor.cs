/*
 * A query processor that builds condition SQL in Access syntax and leaves the full statement and
 * its execution to the base class. String conditions get their single quotes doubled and use * as
 * the LIKE wildcard. Date conditions become DateDiff comparisons against a #...# date literal.
 */
using System;
using RALVAZA.Base;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using System.Data.OleDb;
using System.Globalization;

namespace RALVAZA.Lib.QueryDesigner
{
    public class AccessQueryProcessor : AbstractQueryProcessor
    {
        public AccessQueryProcessor(QueryCtrl queryCtrl)
        {
            this.queryCtrl = queryCtrl;
        }

        protected override string ToSql()
        {
            return base.ToSql();
        }

        public override DataSet QryResultIM(Database database)
        {
            return base.QryResultIM(database);
        }

        /// <summary>
        /// Escapes the value first, so O'Neil becomes 'O''Neil'. LIKE puts * on both sides,
        /// LIKEBEGIN only after the value and LIKEEND only before it. Any other operator gives an
        /// empty string.
        /// </summary>
        protected override string StrFieldToSql(QryCondInfo cInfo, string TableName)
        {
            string strSql = "";
            string strCondition = EscapeLiteral(cInfo.Condition);
            switch (cInfo.OPSymbol)
            {
                case "=":
                case "<>":
                    strSql = string.Format("{0}.{1}{2}'{3}'",
                        TableName, cInfo.Field, cInfo.OPSymbol, strCondition);
                    break;
                case "LIKE":
                case "NOT LIKE":
                    strSql = string.Format("{0}.{1} {2} '*{3}*'",
                        TableName, cInfo.Field, cInfo.OPSymbol, strCondition);
                    break;
                case "LIKEBEGIN":
                    strSql = string.Format("{0}.{1} LIKE '{2}*'",
                        TableName, cInfo.Field, strCondition);
                    break;
                case "LIKEEND":
                    strSql = string.Format("{0}.{1} LIKE '*{2}'",
                        TableName, cInfo.Field, strCondition);
                    break;
            }
            return strSql;
        }

        /// <summary>
        /// A null value stays null, which string.Format renders as empty text.
        /// </summary>
        private static string EscapeLiteral(object value)
        {
            if (value == null)
                return null;
            return value.ToString().Replace("'", "''");
        }

        protected override string DataFieldToSql(QryCondInfo cInfo, string TableName)
        {
            string strSql;
            // DateDiff in days compares the field with the date, e.g. field 2024-01-05 against
            // #2024-01-03# gives 2, so with ">" the test is 2>0, which is true.
            strSql = string.Format(" DateDiff('d',{2},{0}.{1}){3}0",
               TableName, cInfo.Field, DateLiteral(cInfo.Condition), cInfo.OPSymbol);
            return strSql;
        }

        /// <summary>
        /// A DateTime is used as it is; any other value is trimmed of spaces, # and quotes and
        /// parsed with the current culture. A parsed date is written in invariant form, so
        /// 2024-01-03 becomes #2024-01-03 00:00:00#. Text that does not parse is emitted as an
        /// escaped, quoted string.
        /// </summary>
        private static string DateLiteral(object value)
        {
            DateTime date;
            if (value is DateTime)
            {
                date = (DateTime)value;
            }
            else
            {
                string text = value == null ? "" : value.ToString().Trim();
                if (!DateTime.TryParse(text.Trim('#', '\''), out date))
                    return "'" + EscapeLiteral(text) + "'";
            }
            return "#" + date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "#";
        }
    }
}
