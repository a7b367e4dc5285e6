// 替身：代替 System.Data.OleDb.OleDbParameter 与 OleDbParameterCollection（Jet OLE DB 4.0）。
// OleDbType 仍用真正的 System.Data.OleDb.OleDbType 枚举；值交给 SQLite 时依位置绑定。
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

namespace JetStandIn
{
    public sealed class OleDbParameter : DbParameter, ICloneable
    {
        private string m_Name = "";
        private string m_SourceColumn = "";

        public OleDbParameter() { }
        public OleDbParameter(string name, object value) { ParameterName = name; Value = value; }
        public OleDbParameter(string name, OleDbType dataType) { ParameterName = name; OleDbType = dataType; }
        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType) { Size = size; }
        public OleDbParameter(string name, OleDbType dataType, int size, string srcColumn) : this(name, dataType, size) { SourceColumn = srcColumn; }

        /// <summary>
        /// OleDbType and DbType are independent here and never inferred from Value; in the real
        /// class setting one updates the other, and an unset type is derived from the value.
        /// </summary>
        public OleDbType OleDbType { get; set; } = OleDbType.VarWChar;
        public override DbType DbType { get; set; } = DbType.String;
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get { return m_Name; } set { m_Name = value ?? ""; } }
        public override int Size { get; set; }
        public override string SourceColumn { get { return m_SourceColumn; } set { m_SourceColumn = value ?? ""; } }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override void ResetDbType() { DbType = DbType.String; OleDbType = OleDbType.VarWChar; }
        public object Clone() { return MemberwiseClone(); }
        public override string ToString() { return m_Name; }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> m_List = new List<OleDbParameter>();

        public new OleDbParameter this[int index] { get { return m_List[index]; } set { m_List[index] = value; } }
        public new OleDbParameter this[string name] { get { return m_List[RealIndex(name)]; } set { m_List[RealIndex(name)] = value; } }
        /// <summary>
        /// Accepts null and a parameter already held by another collection; the real collection
        /// throws for both.
        /// </summary>
        public OleDbParameter Add(OleDbParameter value) { m_List.Add(value); return value; }
        public OleDbParameter Add(string name, OleDbType type) { return Add(new OleDbParameter(name, type)); }
        public OleDbParameter Add(string name, OleDbType type, int size) { return Add(new OleDbParameter(name, type, size)); }
        public OleDbParameter AddWithValue(string name, object value) { return Add(new OleDbParameter(name, value)); }
        public override int Add(object value) { m_List.Add((OleDbParameter)value); return m_List.Count - 1; }
        public override void AddRange(Array values) { foreach (object o in values) Add(o); }
        public override void Clear() { m_List.Clear(); }
        public override bool Contains(object value) { return m_List.Contains(value as OleDbParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)m_List).CopyTo(array, index); }
        public override int Count { get { return m_List.Count; } }
        public override IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
        protected override DbParameter GetParameter(int index) { return m_List[index]; }
        protected override DbParameter GetParameter(string name) { return this[name]; }
        public override int IndexOf(object value) { return m_List.IndexOf(value as OleDbParameter); }
        public override int IndexOf(string name) { return m_List.FindIndex(p => string.Equals(p.ParameterName, name, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { m_List.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { m_List.Remove((OleDbParameter)value); }
        public override void RemoveAt(int index) { m_List.RemoveAt(index); }
        public override void RemoveAt(string name) { m_List.RemoveAt(RealIndex(name)); }
        protected override void SetParameter(int index, DbParameter value) { m_List[index] = (OleDbParameter)value; }
        protected override void SetParameter(string name, DbParameter value) { m_List[RealIndex(name)] = (OleDbParameter)value; }
        public override object SyncRoot { get { return ((ICollection)m_List).SyncRoot; } }

        private int RealIndex(string name)
        {
            int i = IndexOf(name);
            if (i < 0) throw new IndexOutOfRangeException("此 OleDbParameterCollection 中不含 ParameterName 为“" + name + "”的 OleDbParameter。");
            return i;
        }
    }
}
