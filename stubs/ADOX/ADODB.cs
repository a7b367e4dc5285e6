// 代替 COM 库 ADODB（Microsoft ActiveX Data Objects 2.8）的 Connection、ConnectionClass、Recordset、SchemaEnum。
// 连接按连接串的 Provider 交给 .NET 的提供程序：Jet（Access 库）交给 Jet 替身，SQLOLEDB 交给 SqlClient，
// 其余（ODBC 数据源，ADO 默认的 MSDASQL）交给 Odbc。
using System;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace ADODB
{
    public enum SchemaEnum
    {
        /// <summary>
        /// Only adSchemaTables is declared, unlike ADO's SchemaEnum, which lists many more schema
        /// kinds.
        /// </summary>
        adSchemaTables = 20
    }

    public interface Connection
    {
        void Open(string ConnectionString, string UserID, string Password, int Options);
        void Close();
        Recordset OpenSchema(SchemaEnum Schema, object Restrictions);
    }

    public class ConnectionClass : Connection
    {
        private DbConnection m_Conn;

        /// <summary>打开连接；UserID、Password 不空时加进连接串</summary>
        public void Open(string ConnectionString, string UserID, string Password, int Options)
        {
            // Options is ignored in this stub, while ADO reads it, for example adAsyncConnect to
            // open the connection asynchronously.
            DbConnectionStringBuilder b = new DbConnectionStringBuilder();
            b.ConnectionString = ConnectionString ?? "";
            if (!string.IsNullOrEmpty(UserID)) b["User ID"] = UserID;
            if (!string.IsNullOrEmpty(Password)) b["Password"] = Password;
            object v;
            string provider = b.TryGetValue("Provider", out v) ? Convert.ToString(v).ToUpperInvariant() : "MSDASQL";
            if (provider.StartsWith("MICROSOFT.JET.OLEDB") || provider.StartsWith("MICROSOFT.ACE.OLEDB"))
                m_Conn = new JetStandIn.OleDbConnection(b.ConnectionString);
            else
            {
                b.Remove("Provider");
                if (provider.StartsWith("SQLOLEDB") || provider.StartsWith("SQLNCLI"))
                    m_Conn = new SqlConnection(b.ConnectionString);
                else
                    m_Conn = new OdbcConnection(b.ConnectionString);
            }
            m_Conn.Open();
        }

        public void Close()
        {
            if (m_Conn != null)
                m_Conn.Close();
        }

        /// <summary>
        /// 取架构行集；adSchemaTables 的列为 TABLE_CATALOG、TABLE_SCHEMA、TABLE_NAME、TABLE_TYPE，
        /// Restrictions 依次限定这四列（null 不限定）
        /// </summary>
        public Recordset OpenSchema(SchemaEnum Schema, object Restrictions)
        {
            if (Schema != SchemaEnum.adSchemaTables)
                throw new NotSupportedException(Schema.ToString());
            DataTable t = new DataTable("Tables");
            foreach (string c in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME", "TABLE_TYPE" })
                t.Columns.Add(c, typeof(string));
            if (m_Conn is JetStandIn.OleDbConnection)
            {
                // Access 库的表在 MSysObjects 中，替身给出的 Type 为 table、view、index 等
                DbCommand cmd = m_Conn.CreateCommand();
                cmd.CommandText = "SELECT Name, Type FROM MSysObjects ORDER BY Name";
                using (DbDataReader r = cmd.ExecuteReader())
                    while (r.Read())
                    {
                        string name = r.GetString(0), type = Convert.ToString(r.GetValue(1));
                        if (type == "table")
                            t.Rows.Add(null, null, name, name.StartsWith("sqlite_", StringComparison.OrdinalIgnoreCase) ? "SYSTEM TABLE" : "TABLE");
                        else if (type == "view")
                            t.Rows.Add(null, null, name, "VIEW");
                    }
            }
            else
            {
                // SqlClient 与 Odbc 的表架构前四列都是目录、架构、表名、类型（SqlClient 的表类型为 BASE TABLE）
                foreach (DataRow r in m_Conn.GetSchema("Tables").Rows)
                    t.Rows.Add(r[0], r[1], r[2], Convert.ToString(r[3]) == "BASE TABLE" ? "TABLE" : r[3]);
            }
            object[] res = Restrictions as object[];
            if (res != null)
                for (int i = t.Rows.Count - 1; i >= 0; i--)
                    for (int c = 0; c < res.Length && c < 4; c++)
                        if (res[c] != null && !string.Equals(Convert.ToString(t.Rows[i][c]), Convert.ToString(res[c]), StringComparison.OrdinalIgnoreCase))
                        {
                            t.Rows.RemoveAt(i);
                            break;
                        }
            return new Recordset(t);
        }
    }

    /// <summary>
    /// 只进的记录集：EOF、Collect[序号]（当前行各列的值）、MoveNext
    /// </summary>
    public class Recordset
    {
        private readonly DataTable m_Table;
        private int m_Pos;

        internal Recordset(DataTable p_Table)
        {
            m_Table = p_Table;
        }

        public bool EOF
        {
            get { return m_Pos >= m_Table.Rows.Count; }
        }

        public object[] Collect
        {
            // Collect returns the whole current row as an array in this stub, whereas ADO's
            // Collect takes a field index or name and returns that one field's value.
            get { return m_Table.Rows[m_Pos].ItemArray; }
        }

        public void MoveNext()
        {
            if (EOF)
                throw new InvalidOperationException("BOF 或 EOF 中有一个是“真”，或者当前记录已被删除。");
            m_Pos++;
        }
    }
}
