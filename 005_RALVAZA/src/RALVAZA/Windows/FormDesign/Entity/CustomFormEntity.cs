/*
 * Carries one Sys_FormDef row as form definition properties. The parameterless constructor gives
 * the defaults for a new form. The DataRow constructor copies each column, turning database nulls
 * in text columns into empty strings and keeping the default creation time when that column is
 * null.
 */
using System;
using System.Data;
using RALVAZA.Base.Utility;

namespace RALVAZA.Windows.FormDesign.Entity
{
    /// <summary>
    /// 自定义表单实体(Sys_FormDef 的一行)
    /// </summary>
    public class CustomFormEntity
    {
        #region 属性
        /// <summary>
        /// "-1" marks a form that has not been saved yet.
        /// </summary>
        private string m_FormID = "-1";
        /// <summary>
        /// 表单编号，"-1" 表示新表单
        /// </summary>
        public string FormID { get { return m_FormID; } set { m_FormID = value; } }
        private int m_FormClassID = 0;
        /// <summary>
        /// 表单分类编号
        /// </summary>
        public int FormClassID { get { return m_FormClassID; } set { m_FormClassID = value; } }
        private string m_FormVerNo = "1";
        /// <summary>
        /// 版本号
        /// </summary>
        public string FormVerNo { get { return m_FormVerNo; } set { m_FormVerNo = value; } }
        private string m_FormName = "";
        /// <summary>
        /// 表单名称
        /// </summary>
        public string FormName { get { return m_FormName; } set { m_FormName = value; } }
        private string m_FormDesc = "";
        /// <summary>
        /// 表单说明
        /// </summary>
        public string FormDesc { get { return m_FormDesc; } set { m_FormDesc = value; } }
        private int m_FormCreatorID = 0;
        /// <summary>
        /// 创建人
        /// </summary>
        public int FormCreatorID { get { return m_FormCreatorID; } set { m_FormCreatorID = value; } }
        /// <summary>
        /// The default is the local time at which the entity is created, in the same text format
        /// used for dates read from a row.
        /// </summary>
        private string m_FormCreatDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        /// <summary>
        /// 创建日期
        /// </summary>
        public string FormCreatDate { get { return m_FormCreatDate; } set { m_FormCreatDate = value; } }
        private int m_FormType = 0;
        /// <summary>
        /// 表单类型
        /// </summary>
        public int FormType { get { return m_FormType; } set { m_FormType = value; } }
        private int m_BizViewID = 0;
        /// <summary>
        /// 对应的业务视图
        /// </summary>
        public int BizViewID { get { return m_BizViewID; } set { m_BizViewID = value; } }
        private string m_FormCode = "";
        /// <summary>
        /// 表单代码
        /// </summary>
        public string FormCode { get { return m_FormCode; } set { m_FormCode = value; } }
        private string m_FormXML = "";
        /// <summary>
        /// 表单设计 XML
        /// </summary>
        public string FormXML { get { return m_FormXML; } set { m_FormXML = value; } }
        #endregion

        #region 构造函数
        public CustomFormEntity()
        {
        }

        /// <summary>
        /// 由 Sys_FormDef 的一行创建
        /// </summary>
        public CustomFormEntity(DataRow dr)
        {
            // The DataRow indexer throws if a named column is missing, so the row must carry every
            // column read here. DBNull.ToString yields "".
            m_FormID = dr["FORM_ID"].ToString();
            m_FormClassID = Utility.ToInt(dr["FormClassID"]);
            m_FormVerNo = dr["FORM_VERNO"].ToString();
            m_FormName = dr["FORM_NAME"].ToString();
            m_FormDesc = dr["FORM_DESC"].ToString();
            m_FormCreatorID = Utility.ToInt(dr["FORM_CREATORID"]);
            // A null date keeps the construction-time default. Any other value is converted and
            // rewritten as yyyy-MM-dd HH:mm:ss text.
            m_FormCreatDate = dr["FORM_CREATEDATE"] == DBNull.Value ? m_FormCreatDate : Convert.ToDateTime(dr["FORM_CREATEDATE"]).ToString("yyyy-MM-dd HH:mm:ss");
            m_FormType = Utility.ToInt(dr["Form_Type"]);
            m_BizViewID = Utility.ToInt(dr["BizView_ID"]);
            m_FormCode = dr["Form_Code"].ToString();
            m_FormXML = dr["Form_XML"].ToString();
        }
        #endregion
    }
}
