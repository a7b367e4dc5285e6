/*
 * Serializable holder of a view id plus one field name and one field value that form a query
 * condition on that view; the properties read and write the fields directly with no validation.
 */
using System;

namespace RALVAZA.Base.Entity
{
	/// <summary>
	/// Summary description for LookupKey.
	/// </summary>
    [Serializable]
	public class LookupKey
	{
        #region 变量定义
		private int		m_iViewID;			//视图编号
		private string	m_strFieldKey;		//视图查询条件字段名
		private string	m_strFieldValue;	//视图查询条件字段值
        #endregion
        #region properties
        public int ViewID
		{
			get{return m_iViewID;}
			set{m_iViewID=value;}
		}
		public string FieldKey
		{
			get{return m_strFieldKey;	}
			set{m_strFieldKey=value;}
		}
		public string FieldValue
		{
			get{return m_strFieldValue;}
			set{m_strFieldValue=value;}
		}
        #endregion
	}
}
