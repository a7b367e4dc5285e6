/*
 * A serializable index description; Clone returns a shallow member-wise copy, so any reference
 * members would be shared.
 */
using System;

namespace GALBERIX.ZHTJ.Lib.Entity.DataUpdate
{
    /// <summary>
    /// 表的索引描述(随数据包传输)
    /// </summary>
    [Serializable]
    public class IndexInfo : ICloneable
    {
        public IndexInfo() { }

        #region ICloneable 成员

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        #endregion
    }
}
