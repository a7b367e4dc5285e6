/*
 * Serializable data holder for one business category record. It keeps its own id and a parent id,
 * type numbers, name, description, code, GUID and tag strings, and a Hashtable of detail entries.
 * Each value has a plain get/set property with no checks. No constructor assigns anything, so
 * every field starts at 0 or null until set.
 */
using System;
using System.Collections;
namespace RALVAZA.Base.Entity.Business
{
	/// <summary>
	/// 业务分类
	/// </summary>
    [Serializable]
	public class BizType
	{
        #region 属性定义
		/// <summary>
		/// Ints default to 0 and strings to null, so within this class a 0 id looks the same as one
		/// never assigned.
		/// </summary>
		private	int			m_iBizTypeID;
		private	string		m_strBizTypeName;
		private	string		m_strBizTypeDesc;
		private int			m_iParentID;
        private	int			m_iBizTypeType;
        private	string		m_strBizTypeCode;
        private	string		m_strBizTypeGUID;
        private	int			m_iBizTypeInfoType;
        private	string		m_strBizTypeTag;
        private	Hashtable	m_hashBizTypeDetail;		//	业务分类明细

        public int BizTypeID
        {
            get { return m_iBizTypeID; }
            set { m_iBizTypeID = value; }
        }

        public string BizTypeName
        {
            get { return m_strBizTypeName; }
            set { m_strBizTypeName = value; }
        }

        public string BizTypeDesc
        {
            get { return m_strBizTypeDesc; }
            set { m_strBizTypeDesc = value; }
        }

        public int ParentID
        {
            get { return m_iParentID; }
            set { m_iParentID = value; }
        }

        public int BizTypeType
        {
            get { return m_iBizTypeType; }
            set { m_iBizTypeType = value; }
        }

        public string BizTypeCode
        {
            get { return m_strBizTypeCode; }
            set { m_strBizTypeCode = value; }
        }

        public string BizTypeGUID
        {
            get { return m_strBizTypeGUID; }
            set { m_strBizTypeGUID = value; }
        }

        public int BizTypeInfoType
        {
            get { return m_iBizTypeInfoType; }
            set { m_iBizTypeInfoType = value; }
        }

        public string BizTypeTag
        {
            get { return m_strBizTypeTag; }
            set { m_strBizTypeTag = value; }
        }

        /// <summary>
        /// The table is never created here, so it stays null until a caller assigns one; the getter
        /// returns the stored reference, so changes made through it alter this object's contents.
        /// </summary>
        public Hashtable BizTypeDetail
        {
            get { return m_hashBizTypeDetail; }
            set { m_hashBizTypeDetail = value; }
        }       

        #endregion
	}
}
