/*
 * Holds the metadata of one table column: its number, code, data type, default value, key and
 * mandatory flags, value range, length, precision and table number. Clone copies every field into
 * a new instance, and since each field is a number, bool or string the copy shares nothing that
 * can change. Every property setter assigns only when the value differs. IsNew and IsModify
 * exclude each other: setting either one to true clears the other.
 */
using System;

namespace GALBERIX.ZHTJ.Lib.Entity.DataUpdate
{
    [System.Serializable()]
    public class ColumnInfo : ICloneable
    {
        #region 变量
        private int _ColNr;
        private string _Code = "";
        private string _DataType = "";
        private string _DefaultValue = "";
        /// <summary>
        /// Stored as an int rather than a bool; TableInfo.PrimaryKey treats a column whose value is
        /// exactly 1 as the key column.
        /// </summary>
        private int _IsPrimaryKey;
        private bool _IsForeignKey;
        private int _IsMandatory;
        private float _MaxValue;
        private float _MinValue;
        private int _Length;
        private int _Precision;
        private int _TableNr;
        /// <summary>
        /// Both flags start false. Going through the setters, at most one of them can be true at a
        /// time.
        /// </summary>
        private bool _IsNew = false;
        private bool _IsModify = false;
        #endregion

        public ColumnInfo() { }

        #region ICloneable 成员

        /// <summary>
        /// TableInfo's Columns setter calls this for each column it receives, so the table keeps
        /// its own copies and later edits to the caller's columns do not reach it.
        /// </summary>
        public object Clone()
        {
            ColumnInfo result = new ColumnInfo();
            result._Code = this._Code;
            result._ColNr = this._ColNr;
            result._DataType = this._DataType;
            result._DefaultValue = this._DefaultValue;
            result._IsForeignKey = this._IsForeignKey;
            result._IsMandatory = this._IsMandatory;
            result._IsModify = this._IsModify;
            result._IsNew = this._IsNew;
            result._IsPrimaryKey = this._IsPrimaryKey;
            result._Length = this._Length;
            result._MaxValue = this._MaxValue;
            result._MinValue = this._MinValue;
            result._Precision = this._Precision;
            result._TableNr = this._TableNr;
            return result;
        }

        #endregion

        public bool Equals(ColumnInfo info)
        {
            return false;
        }

        #region Property
        public int ColNr
        {
            get { return this._ColNr; }
            // The same pattern holds for every property here: the value is written only when it
            // differs, and apart from IsNew and IsModify there is no other effect.
            set
            {
                if (this._ColNr != value)
                {
                    this._ColNr = value;
                }
            }
        }
        public string Code
        {
            get { return this._Code; }
            set
            {
                if (this._Code != value)
                {
                    this._Code = value;
                }
            }
        }
        public string DataType
        {
            get { return this._DataType; }
            set
            {
                if (this._DataType != value)
                {
                    this._DataType = value;
                }
            }
        }
        public string DefaultValue
        {
            get { return this._DefaultValue; }
            set
            {
                if (this._DefaultValue != value)
                {
                    this._DefaultValue = value;
                }
            }
        }
        /// <summary>
        /// Only the value 1 counts as a primary key in TableInfo.PrimaryKey, so 2 or -1 are read as
        /// not a key.
        /// </summary>
        public int IsPrimaryKey
        {
            get { return this._IsPrimaryKey; }
            set
            {
                if (this._IsPrimaryKey != value)
                {
                    this._IsPrimaryKey = value;
                }
            }
        }
        public bool IsForeignKey
        {
            get { return this._IsForeignKey; }
            set
            {
                if (this._IsForeignKey != value)
                {
                    this._IsForeignKey = value;
                }
            }
        }
        public int IsMandatory
        {
            get { return this._IsMandatory; }
            set
            {
                if (this._IsMandatory != value)
                {
                    this._IsMandatory = value;
                }
            }
        }
        public float MaxValue
        {
            get { return this._MaxValue; }
            set
            {
                if (this._MaxValue != value)
                {
                    this._MaxValue = value;
                }
            }
        }
        public float MinValue
        {
            get { return this._MinValue; }
            set
            {
                if (this._MinValue != value)
                {
                    this._MinValue = value;
                }
            }
        }
        public int Length
        {
            get { return this._Length; }
            set
            {
                if (this._Length != value)
                {
                    this._Length = value;
                }
            }
        }
        public int Precision
        {
            get { return this._Precision; }
            set
            {
                if (this._Precision != value)
                {
                    this._Precision = value;
                }
            }
        }
        public int TableNr
        {
            get { return _TableNr; }
            set
            {
                if (_TableNr != value)
                {
                    _TableNr = value;
                }
            }
        }

        public bool IsNew
        {
            get { return this._IsNew; }
            // Setting true clears IsModify, while setting false leaves IsModify as it is. Example:
            // IsModify=true, then IsNew=true gives IsNew true and IsModify false.
            set
            {
                if (this._IsNew != value)
                {
                    this._IsNew = value;
                    if (value) this._IsModify = false;
                }
            }
        }
        public bool IsModify
        {
            get { return this._IsModify; }
            // The mirror of IsNew: setting true clears IsNew. Example: IsNew=true, then
            // IsModify=true gives IsModify true and IsNew false, and setting IsModify false
            // afterwards leaves both false.
            set
            {
                if (this._IsModify != value)
                {
                    this._IsModify = value;
                    if (value) this._IsNew = false;
                }
            }
        }

        #endregion
    }
}
