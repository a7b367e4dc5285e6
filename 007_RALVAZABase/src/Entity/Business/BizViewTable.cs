/*
 * Serializable description of one table inside a business view. It holds the table's IDs, display
 * name, alias and physical table name, an update permission code, prepared INSERT, DELETE, UPDATE
 * and SELECT texts, and a Hashtable of field attributes. The class only stores these values; the
 * SQL strings are held as given and are never run or checked here.
 */
using System;
using System.Collections;

namespace RALVAZA.Base.Entity.Business
{
    [Serializable]
    public class BizViewTable
    {
        #region 成员变量
        /// <summary>
        /// The three integer IDs and UpdateRole start at 0, and all strings start at null.
        /// </summary>
        private int m_iBizTableID = 0;
        private int m_iBizViewID = 0;
        private string m_strInsertSQL;
        private string m_strDeleteSQL;
        private string m_strUpdateSQL;
        private string m_strSelectSQL;
        private string m_strShowName;
        private string m_strAliasName;
        private string m_strTableName;
        private int m_iTableID = 0;
        private int m_iUpdateRole = 0;
        /// <summary>
        /// FieldAttr stays null until assigned, so readers must check for null. It is an untyped
        /// Hashtable, so its keys and values need casts.
        /// </summary>
        private Hashtable m_hashFieldAttr = null;
        #endregion

        #region 变量属性

        /// <summary>
        /// 表集合ID
        /// </summary>
        public int BizTableID
        {
            get { return m_iBizTableID; }
            set { m_iBizTableID = value; }
        }
        /// <summary>
        /// 业务视图ID
        /// </summary>
        public int BizViewID
        {
            get { return m_iBizViewID; }
            set { m_iBizViewID = value; }
        }
        /// <summary>
        /// 插入操作SQL
        /// </summary>
        public string InsertSQL
        {
            get { return m_strInsertSQL; }
            set { m_strInsertSQL = value; }
        }
        /// <summary>
        /// 删除操作SQL
        /// </summary>
        public string DeleteSQL
        {
            get { return m_strDeleteSQL; }
            set { m_strDeleteSQL = value; }
        }
        /// <summary>
        /// 更新操作SQL
        /// </summary>
        public string UpdateSQL
        {
            get { return m_strUpdateSQL; }
            set { m_strUpdateSQL = value; }
        }
        /// <summary>
        /// 部分查询语句SQL
        /// </summary>
        public string SelectSQL
        {
            get { return m_strSelectSQL; }
            set { m_strSelectSQL = value; }
        }
        /// <summary>
        /// 显示名称
        /// </summary>
        public string ShowName
        {
            get { return m_strShowName; }
            set { m_strShowName = value; }
        }
        /// <summary>
        /// 表别名
        /// </summary>
        public string AliasName
        {
            get { return m_strAliasName; }
            set { m_strAliasName = value; }
        }
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            get { return m_strTableName; }
            set { m_strTableName = value; }
        }
        /// <summary>
        /// 表ID
        /// </summary>
        public int TableID
        {
            get { return m_iTableID; }
            set { m_iTableID = value; }
        }
        /// <summary>
        /// 更新操作权限类型
        /// </summary>
        public int UpdateRole
        {
            get { return m_iUpdateRole; }
            set { m_iUpdateRole = value; }
        }
        /// <summary>
        /// 属性定义集合
        /// </summary>
        public Hashtable FieldAttr
        {
            get { return m_hashFieldAttr; }
            // The setter stores the reference itself, so the caller and this object share one
            // Hashtable, and later changes by either are visible to both.
            set { m_hashFieldAttr = value; }
        }

        #endregion
    }

     
}
