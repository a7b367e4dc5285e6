/*
 * Serializable holder for lookup data: a key list, a key-value hashtable and a LookupKey, exposed
 * through plain get/set properties with no checks.
 */
using System;
using System.Collections; 

namespace RALVAZA.Base.Entity
{
    /// <summary>
    /// 查询数据集实体对象
    /// </summary>
    [Serializable()]
    public class LookupDataSet
    { 
        #region 私有变量
        /// <summary>
        /// All three fields start as null and nothing here creates them, so callers must assign
        /// Key, Data and lookupKey before reading them.
        /// </summary>
        private ArrayList m_altKey;
        private Hashtable m_hashData;
        private LookupKey m_lookupKey;
        #endregion

        #region 属性
        /// <summary>
        /// 获取或设置查询key
        /// </summary>
        public ArrayList Key
        {
            get { return m_altKey; }
            set { m_altKey = value; }
        }

        /// <summary>
        /// 获取或设置查询key和value值
        /// </summary>
        public Hashtable Data
        {
            get { return m_hashData; }
            set { m_hashData = value; }
        }

        public LookupKey lookupKey
        {
            get { return m_lookupKey; }
            set { m_lookupKey = value; }
        }
        #endregion
    } 
}
