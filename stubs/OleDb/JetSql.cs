// 替身的一部分：代替 Jet 引擎本身。把 OLE DB 连接串换成 SQLite 连接串（Data Source 的反斜杠路径换成
// 本机路径），把本项目语句里用到的 Jet SQL 写法改写成 SQLite 的写法，并注册 Jet 的函数。
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace JetStandIn
{
    public static class JetSql
    {
        #region 连接串
        /// <summary>连接串中某一项的值，没有时为空串</summary>
        public static string Part(string connString, string key)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b.ConnectionString = connString ?? "";
            object v;
            return b.TryGetValue(key, out v) ? Convert.ToString(v) : "";
        }

        /// <summary>Data Source 指名的文件在本机的路径：反斜杠换成本机分隔符，各级名字不分大小写地找</summary>
        public static string DataSourcePath(string connString)
        {
            return LocalPath(Part(connString, "Data Source"));
        }

        public static string LocalPath(string path)
        {
            if (string.IsNullOrEmpty(path) || Path.DirectorySeparatorChar == '\\') return path;
            path = path.Replace('\\', '/');
            if (File.Exists(path) || Directory.Exists(path)) return path;
            string full = Path.GetFullPath(path), cur = "/";
            foreach (string part in full.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string next = Path.Combine(cur, part);
                if (!File.Exists(next) && !Directory.Exists(next) && Directory.Exists(cur))
                {
                    foreach (string e in Directory.GetFileSystemEntries(cur))
                        if (string.Equals(Path.GetFileName(e), part, StringComparison.OrdinalIgnoreCase)) { next = e; break; }
                }
                // When no entry in cur matches part, even ignoring case, part is kept as written,
                // so the returned path can name something that does not exist.
                cur = next;
            }
            return cur;
        }

        /// <summary>Jet 打不开不存在的文件，SQLite 同样设为 FailIfMissing；GUID 存为文字</summary>
        public static string ToSQLiteConnectionString(string connString)
        {
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b["Data Source"] = DataSourcePath(connString);
            // Only Data Source is carried over; every other key of the given string, such as
            // Provider or a password, is dropped.
            b["FailIfMissing"] = "True";
            b["BinaryGUID"] = "False";
            b["BusyTimeout"] = "3000";
            return b.ConnectionString;
        }
        #endregion

        #region 值
        /// <summary>Jet 没有 64 位整数，Int32 范围内的 Int64 交出 Int32</summary>
        public static object FromSQLite(object v)
        {
            if (v is long)
            {
                long l = (long)v;
                // Values outside the Int32 range stay Int64; for example, 3000000000 comes back as
                // a long.
                if (l >= int.MinValue && l <= int.MaxValue) return (int)l;
            }
            return v;
        }
        #endregion

        #region SQL 改写
        private static readonly Regex s_DateDiffUnit = new Regex(@"\G\s*\(\s*([A-Za-z]+)\s*,");
        private static readonly Regex s_Call = new Regex(@"\G\s*\(");

        /// <summary>
        /// 改写本项目语句用到的 Jet 写法（字符串内不动）：#日期# 文字，"…" 字符串，[表.列]，
        /// OLE DB 的 ? 与 @名字 参数（依位置），DateDiff(d, …) 的不带引号的间隔，Left(…)，MSysObjects 系统表；
        /// 服务端经 SQL Server 的表处理器（003 SqlServerTable）发来的 T-SQL：N'…' 文字，dbo.sysobjects，一批里接连的 INSERT。
        /// Date()、int()、DateDiff()、object_id()、OBJECTPROPERTY() 以函数注册（BindFunctions），IIf 是 SQLite 自带的 iif。
        /// </summary>
        public static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            StringBuilder sb = new StringBuilder(sql.Length + 16);
            int i = 0, n = sql.Length;
            bool ddl = s_Ddl.IsMatch(sql);
            while (i < n)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int j = EndOfQuoted(sql, i, '\'');
                    sb.Append(QuotedDate(sql.Substring(i, j - i))); i = j;
                }
                else if (c == '"')
                {
                    int j = EndOfQuoted(sql, i, '"');
                    // A double-quoted Jet string becomes a SQLite literal: "it's" turns into
                    // 'it''s', and doubled double quotes inside collapse to one.
                    string s = sql.Substring(i + 1, Math.Max(0, j - i - 2)).Replace("\"\"", "\"");
                    sb.Append('\'').Append(s.Replace("'", "''")).Append('\''); i = j;
                }
                else if (c == '[')
                {
                    int j = sql.IndexOf(']', i);
                    if (j < 0) j = n - 1;
                    string name = sql.Substring(i + 1, j - i - 1);
                    sb.Append('[').Append(name.Replace(".", "].[")).Append(']'); i = j + 1;
                }
                else if (c == '#')
                {
                    int j = sql.IndexOf('#', i + 1);
                    DateTime d;
                    if (j > i && DateTime.TryParse(sql.Substring(i + 1, j - i - 1), CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                    {
                        sb.Append('\'').Append(d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append('\''); i = j + 1;
                    }
                    else { sb.Append(c); i++; }
                }
                else if (c == '@' && i + 1 < n && sql[i + 1] != '@' && IsWord(sql[i + 1]))
                {
                    // Each named parameter becomes a positional ?, so a name used twice, as in @id
                    // … @id, needs two values in order.
                    i++;
                    while (i < n && IsWord(sql[i])) i++;
                    sb.Append('?');
                }
                else if (IsWord(c) && !char.IsDigit(c))
                {
                    int j = i;
                    while (j < n && IsWord(sql[j])) j++;
                    string word = sql.Substring(i, j - i);
                    i = j;
                    if (word.Equals("MSysObjects", StringComparison.OrdinalIgnoreCase))
                        sb.Append("(SELECT name COLLATE NOCASE AS Name, type AS Type FROM sqlite_master)");
                    else if (word.Equals("N", StringComparison.OrdinalIgnoreCase) && i < n && sql[i] == '\'')
                    { }   // T-SQL 的 N'…' 文字
                    else if (word.Equals("sysobjects", StringComparison.OrdinalIgnoreCase))
                    {
                        // SQL Server 的 [dbo.]sysobjects：这里只列用户表，对象号即表名（object_id、OBJECTPROPERTY 以函数注册）
                        if (sb.ToString().EndsWith("dbo.", StringComparison.OrdinalIgnoreCase)) sb.Length -= 4;
                        sb.Append("(SELECT name COLLATE NOCASE AS id, name COLLATE NOCASE AS name FROM sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite%')");
                    }
                    else if (word.Equals("INSERT", StringComparison.OrdinalIgnoreCase) && sb.ToString().TrimEnd().EndsWith(")"))
                        sb.Append(";\n").Append(word);   // T-SQL 一批里接连的 INSERT … VALUES(…)：SQLite 要以分号隔开
                    else if (word.Equals("Left", StringComparison.OrdinalIgnoreCase) && s_Call.IsMatch(sql, i))
                        sb.Append("JetLeft");   // SQLite 的 LEFT 是关键字，Jet 的 Left(文字, n) 以函数注册
                    else if (word.Equals("DateDiff", StringComparison.OrdinalIgnoreCase) && s_DateDiffUnit.IsMatch(sql, i))
                    {
                        Match m = s_DateDiffUnit.Match(sql, i);
                        sb.Append(word).Append("('").Append(m.Groups[1].Value).Append("',");
                        i = m.Index + m.Length;
                    }
                    else
                    {
                        sb.Append(word);
                        // This applies only in statements starting with CREATE or ALTER TABLE.
                        // There, "Name varchar(50)" becomes "Name varchar(50) COLLATE NOCASE",
                        // while a type already followed by COLLATE is left alone.
                        if (ddl && s_TextType.IsMatch(word) && AfterName(sb, word.Length)) i = AppendNoCase(sql, i, sb);
                    }
                }
                else if (IsWord(c))
                {
                    int j = i;
                    while (j < n && IsWord(sql[j])) j++;
                    sb.Append(sql, i, j - i); i = j;
                }
                else { sb.Append(c); i++; }
            }
            return SplitAddColumns(UnqualifyUpdateTargets(sb.ToString()));
        }

        private static readonly Regex s_Ddl = new Regex(@"^\s*(CREATE|ALTER)\s+TABLE\b", RegexOptions.IgnoreCase);
        private static readonly Regex s_TextType = new Regex(@"^(n?varchar|n?char|text|memo|longtext)$", RegexOptions.IgnoreCase);
        private static readonly Regex s_Collate = new Regex(@"\G(\s*\(\s*\d+\s*\))?(\s+COLLATE\b)?");

        /// <summary>类型名跟在列名之后（前面不是“(”或“,”），列名本身不算</summary>
        private static bool AfterName(StringBuilder sb, int wordLength)
        {
            int k = sb.Length - wordLength - 1;
            while (k >= 0 && char.IsWhiteSpace(sb[k])) k--;
            return k >= 0 && sb[k] != '(' && sb[k] != ',';
        }

        /// <summary>Jet 比较文字不分大小写：建表、加列、改列时文字类型的列加 COLLATE NOCASE</summary>
        private static int AppendNoCase(string sql, int i, StringBuilder sb)
        {
            Match m = s_Collate.Match(sql, i);
            int end = m.Groups[1].Success ? m.Groups[1].Index + m.Groups[1].Length : i;
            sb.Append(sql, i, end - i);
            if (!m.Groups[2].Success) sb.Append(" COLLATE NOCASE");
            return end;
        }

        private static readonly Regex s_AlterAdd = new Regex(@"^\s*ALTER\s+TABLE\s*(\[[^\]]+\]|\w+)\s+ADD\s+(?!COLUMN\b|CONSTRAINT\b|PRIMARY\b)(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>Jet 的 ALTER TABLE t ADD a 类型, b 类型 一次加多列；SQLite 一条语句只加一列</summary>
        private static string SplitAddColumns(string sql)
        {
            Match m = s_AlterAdd.Match(sql);
            if (!m.Success) return sql;
            StringBuilder sb = new StringBuilder();
            foreach (string col in SplitTopLevel(m.Groups[2].Value))
                if (col.Trim() != "") sb.Append("ALTER TABLE ").Append(m.Groups[1].Value).Append(" ADD COLUMN ").Append(col.Trim()).Append(";\n");
            return sb.ToString();
        }

        /// <summary>按不在括号、引号与方括号里的逗号切开</summary>
        private static System.Collections.Generic.List<string> SplitTopLevel(string text)
        {
            var parts = new System.Collections.Generic.List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'') i = EndOfQuoted(text, i, '\'') - 1;
                else if (c == '[') { int j = text.IndexOf(']', i); i = j < 0 ? text.Length - 1 : j; }
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) { parts.Add(text.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(text.Substring(start));
            return parts;
        }

        private static readonly Regex s_AlterColumn = new Regex(@"^\s*ALTER\s+TABLE\s*(\[[^\]]+\]|\w+)\s+ALTER\s+COLUMN\s+(\[[^\]]+\]|\w+)\s+(.*?)[\s;]*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static string Unbracket(string name) { return name.Trim().TrimStart('[').TrimEnd(']'); }

        /// <summary>
        /// Jet 的 ALTER TABLE t ALTER COLUMN c 类型：SQLite 没有这一句，改为重建表——原表改名，
        /// 按原建表语句（只换这一列的定义）建新表，搬回数据，删去原表。sql 为改写后的语句。
        /// </summary>
        internal static bool AlterColumn(SQLiteConnection conn, SQLiteTransaction tran, string sql)
        {
            Match m = s_AlterColumn.Match(sql);
            if (!m.Success) return false;
            string table = Unbracket(m.Groups[1].Value), column = Unbracket(m.Groups[2].Value);
            string create;
            using (SQLiteCommand cmd = new SQLiteCommand("SELECT name, sql FROM sqlite_master WHERE type = 'table' AND name = @t COLLATE NOCASE", conn, tran))
            {
                cmd.Parameters.AddWithValue("@t", table);
                using (SQLiteDataReader dr = cmd.ExecuteReader())
                {
                    if (!dr.Read()) throw new SQLiteException("找不到表“" + table + "”。");
                    table = dr.GetString(0); create = dr.GetString(1);
                }
            }
            int open = create.IndexOf('('), close = create.LastIndexOf(')');
            System.Collections.Generic.List<string> defs = SplitTopLevel(create.Substring(open + 1, close - open - 1));
            bool found = false;
            for (int k = 0; k < defs.Count; k++)
            {
                string first = Regex.Match(defs[k].Trim(), @"^(\[[^\]]+\]|""[^""]+""|\w+)").Value;
                if (string.Equals(Unbracket(first.Trim('"')), column, StringComparison.OrdinalIgnoreCase))
                {
                    // Rows are copied back with SELECT *, so the new table keeps the old column
                    // order; only the definition of the named column changes.
                    defs[k] = " [" + column + "] " + m.Groups[3].Value; found = true;
                }
            }
            if (!found) throw new SQLiteException("表“" + table + "”中没有列“" + column + "”。");
            string old = table + "__jet_alter";
            string script = string.Format("ALTER TABLE [{0}] RENAME TO [{1}];\n{2}({3});\nINSERT INTO [{0}] SELECT * FROM [{1}];\nDROP TABLE [{1}];",
                table, old, create.Substring(0, open), string.Join(",", defs.ToArray()));
            using (SQLiteCommand cmd = new SQLiteCommand(script, conn, tran)) cmd.ExecuteNonQuery();
            return true;
        }

        private static readonly Regex s_QuotedDate = new Regex(@"^'(\d{1,2}/\d{1,2}/\d{4}|\d{4}/\d{1,2}/\d{1,2})( \d{1,2}:\d{2}(:\d{2})?)?'$");

        /// <summary>'12/31/2030 0:00:00'、'2030/12/31 0:00:00' 这样的日期字符串(Jet 认作日期)改为 ISO 写法，SQLite 才读得回日期</summary>
        private static string QuotedDate(string literal)
        {
            DateTime d;
            if (!s_QuotedDate.IsMatch(literal) || !DateTime.TryParse(literal.Substring(1, literal.Length - 2), CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return literal;
            return "'" + d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
        }

        private static readonly Regex s_UpdateTable = new Regex(@"^\s*UPDATE\s+(\w+)\s+SET\b", RegexOptions.IgnoreCase);

        /// <summary>UPDATE t SET t.列 = …：SQLite 的 SET 目标不能带表名，去掉更新表自己的表名前缀</summary>
        private static string UnqualifyUpdateTargets(string sql)
        {
            Match m = s_UpdateTable.Match(sql);
            if (!m.Success) return sql;
            // 只改 SET 子句：WHERE 里(如子查询的联接条件)的表名前缀要留着
            Match w = Regex.Match(sql, @"\bWHERE\b", RegexOptions.IgnoreCase);
            int end = w.Success ? w.Index : sql.Length;
            // "UPDATE t SET t.a = 1 WHERE t.b = 2" becomes "UPDATE t SET a = 1 WHERE t.b = 2".
            return Regex.Replace(sql.Substring(0, end), @"\b" + Regex.Escape(m.Groups[1].Value) + @"\.(?=\w+\s*=)", "", RegexOptions.IgnoreCase) + sql.Substring(end);
        }

        private static bool IsWord(char c) { return char.IsLetterOrDigit(c) || c == '_'; }

        private static int EndOfQuoted(string sql, int start, char q)
        {
            int i = start + 1;
            while (i < sql.Length)
            {
                if (sql[i] == q)
                {
                    if (i + 1 < sql.Length && sql[i + 1] == q) { i += 2; continue; }
                    return i + 1;
                }
                i++;
            }
            return sql.Length;
        }
        #endregion

        #region Jet 函数
        private sealed class JetFunction : SQLiteFunction
        {
            private readonly Func<object[], object> m_Body;
            public JetFunction(Func<object[], object> body) { m_Body = body; }
            public override object Invoke(object[] args) { return m_Body(args); }
        }

        private static void Bind(SQLiteConnection conn, string name, int argc, Func<object[], object> body)
        {
            conn.BindFunction(new SQLiteFunctionAttribute(name, argc, FunctionType.Scalar), new JetFunction(body));
        }

        private static DateTime ToDate(object v)
        {
            return v is DateTime ? (DateTime)v : DateTime.Parse(Convert.ToString(v), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 注册 Jet 的 Date()（本地当日）、Left(文字, n)、Int()（向下取整）与 DateDiff(间隔, 日期1, 日期2)；
        /// SQL Server 的 object_id(名字)（[dbo.][表名] 的表名）与 OBJECTPROPERTY(对象号, 'IsUserTable')（改写后的 sysobjects 只列用户表）
        /// </summary>
        internal static void BindFunctions(SQLiteConnection conn)
        {
            Bind(conn, "date", 0, a => DateTime.Today);
            Bind(conn, "JetLeft", 2, a => a[0] == null || a[0] is DBNull ? (object)DBNull.Value
                : Convert.ToString(a[0], CultureInfo.InvariantCulture).Substring(0, Math.Min(Convert.ToInt32(a[1]), Convert.ToString(a[0], CultureInfo.InvariantCulture).Length)));
            Bind(conn, "int", 1, a => a[0] == null || a[0] is DBNull ? (object)DBNull.Value : Math.Floor(Convert.ToDouble(a[0], CultureInfo.InvariantCulture)));
            // This returns the bare name, "dbo.[Users]" giving "Users", even when no such table
            // exists, whereas SQL Server's OBJECT_ID gives NULL for a missing object.
            Bind(conn, "object_id", 1, a => a[0] == null || a[0] is DBNull ? (object)DBNull.Value
                : Convert.ToString(a[0]).Substring(Convert.ToString(a[0]).LastIndexOf('.') + 1).Trim('[', ']'));
            // Any object number gives 1 for IsUserTable, and every other property gives NULL.
            Bind(conn, "objectproperty", 2, a => string.Equals(Convert.ToString(a[1]), "IsUserTable", StringComparison.OrdinalIgnoreCase) ? (object)1 : DBNull.Value);
            Bind(conn, "datediff", 3, a =>
            {
                if (a[1] == null || a[1] is DBNull || a[2] == null || a[2] is DBNull) return DBNull.Value;
                DateTime d1 = ToDate(a[1]), d2 = ToDate(a[2]);
                // Day counts compare dates only, so 23:00 on one day to 01:00 the next gives 1.
                // Jet also accepts intervals such as q, ww, h, n and s, which throw here.
                switch (Convert.ToString(a[0]).ToLowerInvariant())
                {
                    case "d": case "y": return (long)(d2.Date - d1.Date).TotalDays;
                    case "yyyy": return (long)(d2.Year - d1.Year);
                    case "m": return (long)((d2.Year - d1.Year) * 12 + d2.Month - d1.Month);
                    default: throw new ArgumentException("DateDiff 间隔：" + a[0]);
                }
            });
        }
        #endregion
    }
}
