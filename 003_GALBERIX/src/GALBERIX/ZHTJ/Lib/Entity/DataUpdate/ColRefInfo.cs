/*
 * Serializable, cloneable pair of integer column positions linking a parent table column to a
 * child table column; both start at 0.
 */
using System;

namespace GALBERIX.ZHTJ.Lib.Entity.DataUpdate
{
    [Serializable]
    public class ColRefInfo : ICloneable
    {
        private int _ParentCol = 0;
        /// <summary>
        /// 主表列
        /// </summary>
        public int ParentCol
        {
            get { return _ParentCol; }
            set
            {
                if (_ParentCol != value)
                {
                    _ParentCol = value;
                }
            }
        }
        private int _ChildCol = 0;
        /// <summary>
        /// 从表列
        /// </summary>
        public int ChildCol
        {
            get { return _ChildCol; }
            set
            {
                if (_ChildCol != value)
                {
                    _ChildCol = value;
                }
            }
        }
        #region ICloneable 成员
        public object Clone()
        {
            // Copies both backing fields into a new instance, so the clone can change without
            // affecting this one.
            ColRefInfo result = new ColRefInfo();
            result._ChildCol = _ChildCol;
            result._ParentCol = _ParentCol;
            return result;
        }
        #endregion
    }
}
