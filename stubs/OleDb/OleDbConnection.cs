// 替身：代替 System.Data.OleDb.OleDbConnection 与 OleDbTransaction（Jet OLE DB 4.0），
// 连接串中 Data Source= 指名的文件即 SQLite 数据库文件，调用交给 System.Data.SQLite。
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace JetStandIn
{
    public sealed class OleDbConnection : DbConnection, ICloneable
    {
        private string m_ConnString = "";
        internal SQLiteConnection Inner;
        // 打开着的连接：调用者不关就丢下的连接不交给垃圾回收的终结线程去关（System.Data.SQLite 在那里关闭时偶尔释放出错，进程中止）
        private static readonly System.Collections.Generic.HashSet<SQLiteConnection> s_Open = new System.Collections.Generic.HashSet<SQLiteConnection>();

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get { return m_ConnString; }
            set
            {
                // Replaces an open connection silently; the real ConnectionString setter throws
                // InvalidOperationException while the connection is open.
                if (Inner != null) { lock (s_Open) s_Open.Remove(Inner); Inner.Dispose(); }
                m_ConnString = value ?? "";
                Inner = new SQLiteConnection(JetSql.ToSQLiteConnectionString(m_ConnString));
            }
        }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return JetSql.DataSourcePath(m_ConnString); } }
        /// <summary>
        /// Fixed string, given even when the connection is closed; the real property comes from the
        /// provider and throws while the connection is closed.
        /// </summary>
        public override string ServerVersion { get { return "04.00.0000"; } }
        public string Provider { get { return JetSql.Part(m_ConnString, "Provider"); } }
        public override ConnectionState State { get { return Inner == null ? ConnectionState.Closed : Inner.State; } }

        public override void Open()
        {
            if (Inner == null) throw new InvalidOperationException("ConnectionString 属性尚未初始化。");
            Inner.Open();
            lock (s_Open) s_Open.Add(Inner);
            JetSql.BindFunctions(Inner);
        }
        public override void Close() { if (Inner != null) { Inner.Close(); lock (s_Open) s_Open.Remove(Inner); } }
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        public new OleDbTransaction BeginTransaction() { return (OleDbTransaction)BeginDbTransaction(IsolationLevel.Unspecified); }
        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel) { return (OleDbTransaction)BeginDbTransaction(isolationLevel); }
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The isolation level is only stored on the transaction and is not passed to SQLite;
            // the real class asks the provider for that level.
            return new OleDbTransaction(this, Inner.BeginTransaction(), isolationLevel);
        }
        public new OleDbCommand CreateCommand() { return new OleDbCommand(null, this); }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }
        public object Clone() { return new OleDbConnection(m_ConnString); }
        protected override void Dispose(bool disposing)
        {
            if (disposing && Inner != null) { lock (s_Open) s_Open.Remove(Inner); Inner.Dispose(); Inner = null; }
            base.Dispose(disposing);
        }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection m_Conn;
        private readonly IsolationLevel m_Level;
        internal SQLiteTransaction Inner;

        internal OleDbTransaction(OleDbConnection conn, SQLiteTransaction inner, IsolationLevel level)
        {
            m_Conn = conn; Inner = inner; m_Level = level == IsolationLevel.Unspecified ? IsolationLevel.ReadCommitted : level;
        }
        public new OleDbConnection Connection { get { return m_Conn; } }
        protected override DbConnection DbConnection { get { return m_Conn; } }
        public override IsolationLevel IsolationLevel { get { return m_Level; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }
        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
