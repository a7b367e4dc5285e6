/*
 * Holds one table's schema and data: columns keyed by code, indexes, references, and rows keyed by
 * string, plus counters, a version number and new/modified flags. The two Filter overloads compare
 * one field of every row against a value under an operator, one as integers and one as
 * case-insensitive text, and return the matching rows under their original keys. RemovRowValues
 * runs Filter and then deletes those keys from the row dictionary, returning them. The collection
 * setters fill the existing collections with clones instead of taking over the caller's instance.
 * PrimaryKey is found from the columns on first read and cached.
 */
using System;
using System.Collections.Generic;
using RALVAZA.Base.Tools;

namespace GALBERIX.ZHTJ.Lib.Entity.DataUpdate
{
    [System.Serializable()]
    public class TableInfo : ICloneable
    {
        #region 变量
        private int _TableNr;
        private string _Code = "";

        /// <summary>
        /// Keys come from each column's Code, because the Columns setter re-keys by Code. Two input
        /// columns with the same Code make Dictionary.Add throw.
        /// </summary>
        private Dictionary<string, ColumnInfo> _Columns = new Dictionary<string, ColumnInfo>();
        private List<IndexInfo> _Indexs = new List<IndexInfo>();
        private List<ReferenceInfo> _Reference = new List<ReferenceInfo>();
        /// <summary>
        /// Filter keeps these same keys in its result, which lets RemovRowValues remove matched
        /// rows by key.
        /// </summary>
        private Dictionary<string, DataRowInfo> _DataRows = new Dictionary<string, DataRowInfo>();

        private int _MaxKey;
        private int _RecodCount;
        private int _TableTypeNr;

        private bool _IsNew = false;
        private int _Version;
        private bool _IsModify = false;

        /// <summary>
        /// Empty means not yet resolved; the PrimaryKey getter fills it in on a later read.
        /// </summary>
        private string _PrimaryKey = "";
        #endregion

        public TableInfo() { }

        /// <summary>
        /// The field name is upper-cased before the lookup in each row's ValueLst. Example: stored
        /// "12", FilterValue 10, OpFlag "&gt;" gives CompareTo 1, so the row is included.
        /// </summary>
        public Dictionary<string, DataRowInfo> Filter(string FieldName, string OpFlag, int FilterValue)
        {
            Dictionary<string, DataRowInfo> result = new Dictionary<string, DataRowInfo>();
            foreach (string RowKey in this.DataRows.Keys)
            {
                // int.Parse throws when the stored text is not an integer, and that aborts the
                // whole call with no partial result.
                int CompareResult = int.Parse(this.DataRows[RowKey].ValueLst[FieldName.ToUpper()].ToString()).CompareTo(FilterValue);
                switch (OpFlag)
                {
                    case "=":
                        if (CompareResult == 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case ">":
                        if (CompareResult > 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case ">=":
                        if (CompareResult >= 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case "<":
                        if (CompareResult < 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case "<=":
                        if (CompareResult <= 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case "!=":
                        if (CompareResult != 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    default:
                        // An unknown OpFlag matches no row, so the result is empty. The comparison
                        // above still runs first, so a parse failure is still raised.
                        continue;
                }
            }
            return result;
        }
        /// <summary>
        /// Uses string.Compare with ignoreCase true, so "abc" = "ABC" matches. Numbers compare as
        /// text here: "10" &gt; "9" is false because '1' sorts before '9'.
        /// </summary>
        public Dictionary<string, DataRowInfo> Filter(string FieldName, string OpFlag, string FilterValue)
        {
            Dictionary<string, DataRowInfo> result = new Dictionary<string, DataRowInfo>();
            foreach (string RowKey in this.DataRows.Keys)
            {
                int CompareResult = string.Compare(this.DataRows[RowKey].ValueLst[FieldName.ToUpper()].ToString() ,FilterValue,true);
                switch (OpFlag)
                {
                    case "=":
                        if (CompareResult == 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case ">":
                        if (CompareResult > 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case ">=":
                        if (CompareResult >= 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case "<":
                        if (CompareResult < 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case "<=":
                        if (CompareResult <= 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    case "!=":
                        if (CompareResult != 0) result.Add(RowKey, this.DataRows[RowKey]);
                        break;
                    default:
                        continue;
                }
            }
            return result;
        }

        /// <summary>
        /// Filter builds a separate dictionary first, so removing from _DataRows inside the loop
        /// never changes the collection being enumerated. Returns the removed keys, or an empty
        /// list when nothing matched.
        /// </summary>
        public List<string> RemovRowValues(string FieldName, string OpFlag, string FilterValue)
        {
            List<string> result = new List<string>();
            Dictionary<string, DataRowInfo> DicDataRowInfo = this.Filter(FieldName, OpFlag, FilterValue);
            foreach (string RowKey in DicDataRowInfo.Keys)
            {
                this._DataRows.Remove(RowKey);
                result.Add(RowKey);
            }
            return result;
        }

        /// <summary>
        /// Same as the string overload, but the comparison is numeric, so every matched row's field
        /// must parse as an int.
        /// </summary>
        public List<string> RemovRowValues(string FieldName, string OpFlag, int FilterValue)
        {
            List<string> result = new List<string>();
            Dictionary<string, DataRowInfo> DicDataRowInfo = this.Filter(FieldName, OpFlag, FilterValue);
            foreach (string RowKey in DicDataRowInfo.Keys)
            {
                this._DataRows.Remove(RowKey);
                result.Add(RowKey);
            }
            return result;
        }

        #region ICloneable 成员

        /// <summary>
        /// Hands the entire object, collections included, to the SerializableClassTools helper,
        /// unlike BaseInfoClone, which copies only header fields.
        /// </summary>
        public object Clone()
        {
            TableInfo result = null;
            RALVAZA.Base.Tools.SerializableClassTools<TableInfo> sct = new SerializableClassTools<TableInfo>();
            result = sct.Clone(this);
            return result;
        }

        #endregion

        /// <summary>
        /// Copies code, table number, type number, MaxKey, version and the flags. RecodCount and
        /// the cached primary key are not copied, and the copy's collections are new and empty, so
        /// its PrimaryKey reads as "" until columns are set.
        /// </summary>
        public TableInfo BaseInfoClone()
        {
            TableInfo result = new TableInfo();
            result._Code = this._Code;
            result._IsModify = this._IsModify;
            result._IsNew = this._IsNew;
            result._MaxKey = this._MaxKey;
            result._TableNr = this._TableNr;
            result._TableTypeNr = this._TableTypeNr;
            result._Version = this._Version;
            return result;
        }

        #region 属性
        public int TableNr
        {
            get { return this._TableNr; }
            set
            {
                if (value != this._TableNr)
                {
                    this._TableNr = value;
                }
            }
        }
        public string Code
        {
            get { return _Code; }
            set
            {
                if (_Code != value) _Code = value;
            }
        }
        public int MaxKey
        {
            get { return _MaxKey; }
            set
            {
                if (value != _MaxKey)
                {
                    _MaxKey = value;
                }
            }
        }
        public int RecodCount
        {
            get { return this._RecodCount; }
            set
            {
                if (value != this._RecodCount)
                {
                    this._RecodCount = value;
                }
            }
        }
        /// <summary>
        /// A different dictionary clears the current one and adds a clone of each column under its
        /// Code, not under the source dictionary's key. Assigning the same instance does nothing,
        /// and assigning null stores null.
        /// </summary>
        public Dictionary<string, ColumnInfo> Columns
        {
            get { return this._Columns; }
            set
            {
                if (value != this._Columns)
                {
                    if (value != null)
                    {
                        this._Columns.Clear();
                        foreach (ColumnInfo aColumnInfo in value.Values)
                        {
                            this._Columns.Add(aColumnInfo.Code, (ColumnInfo)aColumnInfo.Clone());
                        }
                    }
                    else _Columns = null;
                }
            }
        }
        public int TableTypeNr
        {
            get { return this._TableTypeNr; }
            set
            {
                if (value != this._TableTypeNr)
                {
                    this._TableTypeNr = value;
                }
            }
        }
        /// <summary>
        /// Clones each index into the existing list. Assigning the same list does nothing, and null
        /// stores null.
        /// </summary>
        public List<IndexInfo> Indexs
        {
            get { return _Indexs; }
            set
            {
                if (_Indexs != value)
                {
                    if (value != null)
                    {
                        _Indexs.Clear();
                        foreach (IndexInfo info in value)
                        {
                            _Indexs.Add((IndexInfo)info.Clone());
                        }
                    }
                    else _Indexs = null;
                }
            }
        }
        /// <summary>
        /// Each reference is cloned into the existing list, so the table shares no ReferenceInfo
        /// objects with the caller.
        /// </summary>
        public List<ReferenceInfo> Reference
        {
            get { return _Reference; }
            set
            {
                if (_Reference != value)
                {
                    if (value != null)
                    {
                        _Reference.Clear();
                        foreach (ReferenceInfo info in value)
                        {
                            _Reference.Add((ReferenceInfo)info.Clone());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Unlike Columns, the source dictionary's keys are kept as they are, and only the row
        /// objects are cloned.
        /// </summary>
        public Dictionary<string, DataRowInfo> DataRows
        {
            get { return this._DataRows; }
            set
            {
                if (this._DataRows != value)
                {
                    if (value != null)
                    {
                        this._DataRows.Clear();
                        foreach (string aKey in value.Keys)
                        {
                            this._DataRows.Add(aKey, (DataRowInfo)value[aKey].Clone());
                        }
                    }
                    else _DataRows = null;
                }
            }
        }
        public bool IsNew
        {
            get { return this._IsNew; }
            // Works like the column flags: true clears IsModify, and false leaves it alone.
            set
            {
                if (this._IsNew != value)
                {
                    this._IsNew = value;
                    if (value) this._IsModify = false;
                }
            }
        }
        public int Version
        {
            get { return this._Version; }
            set
            {
                if (this._Version != value)
                {
                    this._Version = value;
                }
            }
        }
        public bool IsModify
        {
            get { return this._IsModify; }
            // Setting true clears IsNew, so a table is never reported as both new and modified
            // through these setters.
            set
            {
                if (this._IsModify != value)
                {
                    this._IsModify = value;
                    if (value) this._IsNew = false;
                }
            }
        }
        public string PrimaryKey
        {
            // When the cache is null or empty, the getter scans the columns in dictionary order
            // and takes the Code of the first one whose IsPrimaryKey is 1. If none matches, it
            // returns "" and scans again on every read. Setting "" also forces a new scan on the
            // next read.
            get
            {
                if (this._PrimaryKey == null || this._PrimaryKey == "")
                {
                    int KeyFlag;
                    foreach (ColumnInfo info in this._Columns.Values)
                    {
                        KeyFlag = 1;
                        if (info.IsPrimaryKey == KeyFlag)
                        {
                            this._PrimaryKey = info.Code;
                            break;
                        }
                    }
                }
                return this._PrimaryKey;
            }
            set { this._PrimaryKey = value; }
        }
        #endregion

    }
}
