/*
 * Serializable description of a reference between tables: index, table and child-table numbers, a
 * code, a new-reference flag, and the column pairs that form the constraint. Clone copies the
 * scalar fields and assigns the column list through the ConstrCols setter, so the copy gets its
 * own list of cloned ColRefInfo items.
 */
using System;
using System.Collections.Generic;

namespace GALBERIX.ZHTJ.Lib.Entity.DataUpdate
{
    [Serializable]
    public class ReferenceInfo : ICloneable
    {
        bool _IsNew;
        int _IndexNr = 0;
        int _TableNr = 0;
        int _ChildTableNr = 0;
        string _Code = "";
        List<ColRefInfo> _ConstrCols = new List<ColRefInfo>();

        public ReferenceInfo() { }

        #region ICloneable Members

        public object Clone()
        {
            ReferenceInfo obj = new ReferenceInfo();
            obj._ChildTableNr = this._ChildTableNr;
            // Going through the setter, not the field, fills obj's own list with clones instead of
            // sharing this list.
            obj.ConstrCols = this._ConstrCols;
            obj._IndexNr = this._IndexNr;
            obj._IsNew = this._IsNew;
            obj._TableNr = this._TableNr;
            obj._Code = this._Code;
            return obj;
        }

        #endregion

        public int IndexNr
        {
            get { return _IndexNr; }
            set { if (!(value == _IndexNr)) _IndexNr = value; }
        }

        public int TableNr
        {
            get { return _TableNr; }
            set
            {
                if (!(value == _TableNr))
                {
                    _TableNr = value;
                }
            }
        }

        public string Code
        {
            get { return _Code; }
            set
            {
                if (_Code != value)
                {
                    _Code = value;
                }
            }
        }

        public int ChildTableNr
        {
            get { return _ChildTableNr; }
            set { if (!(_ChildTableNr == value)) _ChildTableNr = value; }
        }

        public List<ColRefInfo> ConstrCols
        {
            get { return _ConstrCols; }
            // A list is not stored by reference: the current list is cleared and refilled with
            // clones of the given items. The reference check matters, because assigning the list
            // back to itself would otherwise clear it before copying. Null replaces the list with
            // null.
            set
            {
                if (!(_ConstrCols == value))
                {
                    if (value != null)
                    {
                        _ConstrCols.Clear();
                        foreach (ColRefInfo info in value)
                        {
                            _ConstrCols.Add((ColRefInfo)info.Clone());
                        }
                    }
                    else
                        _ConstrCols = null;
                }
            }
        }

        //标识该关系是否为新标志
        public bool IsNew
        {
            get { return _IsNew; }
            set
            {
                if (!(_IsNew == value))
                {
                    _IsNew = value;
                }
            }
        }
    }
}
