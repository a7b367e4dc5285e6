// 替身：代替 System.Data.OleDb.OleDbCommand（Jet OLE DB 4.0）。Jet SQL 经 JetSql.Rewrite 改写为
// SQLite 的写法，参数按 OLE DB 的规矩依位置绑定，命令交给 System.Data.SQLite 执行。
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace JetStandIn
{
    public sealed class OleDbCommand : DbCommand, ICloneable
    {
        private readonly OleDbParameterCollection m_Params = new OleDbParameterCollection();
        private int m_Timeout = 30;

        public OleDbCommand() { }
        public OleDbCommand(string cmdText) { CommandText = cmdText; }
        public OleDbCommand(string cmdText, OleDbConnection connection) { CommandText = cmdText; Connection = connection; }
        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction) : this(cmdText, connection) { Transaction = transaction; }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get { return m_Timeout; } set { m_Timeout = value; } }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
        public new OleDbConnection Connection { get; set; }
        public new OleDbTransaction Transaction { get; set; }
        public new OleDbParameterCollection Parameters { get { return m_Params; } }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OleDbTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return m_Params; } }

        /// <summary>
        /// Does nothing; the real Cancel tries to stop a running command.
        /// </summary>
        public override void Cancel() { }
        /// <summary>
        /// Does nothing; the real Prepare readies the command at the data source.
        /// </summary>
        public override void Prepare() { }
        public new OleDbParameter CreateParameter() { return new OleDbParameter(); }
        protected override DbParameter CreateDbParameter() { return CreateParameter(); }
        public object Clone()
        {
            OleDbCommand c = new OleDbCommand(CommandText, Connection, Transaction);
            c.CommandType = CommandType; c.CommandTimeout = CommandTimeout; c.UpdatedRowSource = UpdatedRowSource;
            foreach (OleDbParameter p in m_Params) c.Parameters.Add((OleDbParameter)p.Clone());
            return c;
        }

        /// <summary>建立交给 SQLite 的命令：改写 SQL，参数依位置绑定</summary>
        private SQLiteCommand Build()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("命令需要一个打开的可用连接（Connection）。");
            // Throws; the real class passes stored-procedure commands to the provider.
            if (CommandType == CommandType.StoredProcedure)
                throw new NotSupportedException("Jet 替身不支持存储过程：" + CommandText);
            SQLiteCommand cmd = new SQLiteCommand(JetSql.Rewrite(CommandText), Connection.Inner);
            cmd.CommandTimeout = m_Timeout;
            if (Transaction != null) cmd.Transaction = Transaction.Inner;
            foreach (OleDbParameter p in m_Params)
            {
                // Output and return-value parameters are skipped and never filled; the real class
                // sets them after execution.
                if (p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.ReturnValue) continue;
                // OleDbType and Size are ignored; the real class converts each value to its
                // OleDbType.
                SQLiteParameter sp = new SQLiteParameter();
                sp.Value = p.Value ?? DBNull.Value;
                cmd.Parameters.Add(sp);
            }
            return cmd;
        }

        public override int ExecuteNonQuery()
        {
            using (SQLiteCommand cmd = Build())
            {
                if (JetSql.AlterColumn(cmd.Connection, cmd.Transaction, cmd.CommandText)) return 0;
                return cmd.ExecuteNonQuery();
            }
        }
        public override object ExecuteScalar()
        {
            using (SQLiteCommand cmd = Build()) return JetSql.FromSQLite(cmd.ExecuteScalar());
        }
        public new OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            SQLiteCommand cmd = Build();
            try { return new OleDbDataReader(cmd, cmd.ExecuteReader(behavior)); }
            catch { cmd.Dispose(); throw; }
        }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }
    }
}
