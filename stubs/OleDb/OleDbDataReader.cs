// 替身：代替 System.Data.OleDb.OleDbDataReader（Jet OLE DB 4.0），读 SQLite 的结果。
// Jet 没有 64 位整数（“长整型”为 Int32），所以 SQLite 的 Int64 在 Int32 范围内时交出 Int32。
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace JetStandIn
{
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly SQLiteCommand m_Cmd;
        private readonly SQLiteDataReader m_Reader;

        internal OleDbDataReader(SQLiteCommand cmd, SQLiteDataReader reader) { m_Cmd = cmd; m_Reader = reader; }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return m_Reader.Depth; } }
        public override int FieldCount { get { return m_Reader.FieldCount; } }
        public override bool HasRows { get { return m_Reader.HasRows; } }
        public override bool IsClosed { get { return m_Reader.IsClosed; } }
        public override int RecordsAffected { get { return m_Reader.RecordsAffected; } }
        public override bool Read() { return m_Reader.Read(); }
        public override bool NextResult() { return m_Reader.NextResult(); }
        public override void Close() { m_Reader.Close(); m_Cmd.Dispose(); }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }
        public override DataTable GetSchemaTable() { return m_Reader.GetSchemaTable(); }
        public override string GetName(int ordinal) { return m_Reader.GetName(ordinal); }
        public override int GetOrdinal(string name) { return m_Reader.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return m_Reader.GetDataTypeName(ordinal); }
        public override Type GetFieldType(int ordinal)
        {
            Type t = m_Reader.GetFieldType(ordinal);
            return t == typeof(long) ? typeof(int) : t;
        }
        public override object GetValue(int ordinal)
        {
            return JetSql.FromSQLite(m_Reader.GetValue(ordinal));
        }
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }
        public override bool IsDBNull(int ordinal) { return m_Reader.IsDBNull(ordinal); }
        /// <summary>
        /// Convert.To* here converts between types, so GetInt32 on the text "12" gives 12; the real
        /// reader's typed getters do no conversion and throw InvalidCastException.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return m_Reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return m_Reader.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return m_Reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override DateTime GetDateTime(int ordinal) { return m_Reader.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return m_Reader.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        /// <summary>
        /// DBNull gives an empty string through Convert.ToString; the real GetString throws for a
        /// null field.
        /// </summary>
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
    }
}
