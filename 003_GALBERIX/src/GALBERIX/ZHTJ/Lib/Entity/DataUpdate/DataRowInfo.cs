/*
 * Represents one data row as a row key plus a field-name-to-value dictionary, with IsNew and
 * IsModify flags whose setters keep them from both being true. Clone copies the flags and key and
 * gives the copy its own dictionary holding the same value objects.
 */
using System;
using System.Collections.Generic;

namespace GALBERIX.ZHTJ.Lib.Entity.DataUpdate
{
    [global::System.Serializable()]
    public class DataRowInfo :ICloneable
    {
        private bool _IsNew;
        private bool _IsModify;
        private string _RowKey = "";
        /// <summary>
        /// 用来退出键值 
        /// </summary>
        public string RowKey
        {
            get { return _RowKey; }
            set
            {
                if(_RowKey != value)
                    _RowKey = value;
            }
        }

        private Dictionary<string, object> _ValueLst = new Dictionary<string, object>();
        /// <summary>
        /// 键值对
        /// </summary>
        public Dictionary<string, object> ValueLst
        {
            get { return _ValueLst; }
            set { 
                // The setter copies the entries into this row's own dictionary instead of keeping
                // the caller's instance, so later edits to the passed dictionary do not reach the
                // row. Assigning null drops the dictionary, and a later non-null assignment
                // recreates it.
                if (_ValueLst != value)
                {
                    if (value != null)
                    {
                        if (_ValueLst == null)
                            _ValueLst = new Dictionary<string, object>();
                        _ValueLst.Clear();
                        foreach (string keyName in value.Keys)
                        {
                            _ValueLst.Add(keyName, value[keyName]);
                        }
                    }
                    else
                        _ValueLst = null;
                }
            }
        }

        /// <summary>
        /// 标记此行数据是否新增
        /// </summary>
        public bool IsNew
        {
            get { return _IsNew; }
            set { 
                // Setting IsNew to true clears IsModify, and setting IsModify to true clears
                // IsNew. Setting either to false leaves the other as it is.
                if (_IsNew != value)
                {
                    _IsNew = value;
                    if (value)
                        _IsModify = false;
                }
            }
        }

        /// <summary>
        /// 标记数据是否有修改
        /// </summary>
        public bool IsModify
        {
            get { return _IsModify; }
            set {
                if (_IsModify != value)
                {
                    _IsModify = value;
                    if (value)
                        _IsNew = false;
                }
            }
        }

        #region ICloneable 成员

        public object Clone()
        {
            DataRowInfo newRowInfo = new DataRowInfo();
            newRowInfo._IsModify = this._IsModify;
            newRowInfo._IsNew = this._IsNew;
            newRowInfo._RowKey = this._RowKey;
            // Assigning through the property rather than the field gives the clone a separate
            // dictionary with the same keys and value references; a null dictionary stays null.
            newRowInfo.ValueLst = this._ValueLst;
            return newRowInfo;
        }

        #endregion
    }
}
