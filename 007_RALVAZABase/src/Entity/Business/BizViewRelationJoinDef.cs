/*
 * Serializable data holder for one field pairing within a view relation. The left side is
 * identified by a field number and an alias. The right side has a field number, an alias, a field
 * name and a table name. Two integer codes, Link and Sync, complete the record, and no checks or
 * conversions are performed.
 */
using System;

namespace RALVAZA.Base.Entity.Business
{
    [Serializable]
    public class BizViewRelationJoinDef
    {
        #region 成员变量
        /// <summary>
        /// No field has an initializer, so the integers default to 0 and the strings to null until
        /// assigned.
        /// </summary>
        private int m_iRelationJoinID ;
        private int m_iViewRelationID ;
        private int m_iLFieldNum ;
        private string m_strLFieldAliasName ;
        private int m_iRFieldNum ;
        private string m_strRFieldAliasName ;
        /// <summary>
        /// Only the right side carries a field name and a table name; the left side is referenced
        /// solely by LFieldNum and its alias.
        /// </summary>
        private string m_strRFieldName ;
        private string m_strRTableName ;
        /// <summary>
        /// Link and Sync are plain integers with no range check; any value set is returned
        /// unchanged.
        /// </summary>
        private int m_iLink ;
        private int m_iSync ;
        #endregion

        #region 变量属性

        /// <summary>
        /// JoinID
        /// </summary>
        public int RelationJoinID
        {
            get { return m_iRelationJoinID; }
            set { m_iRelationJoinID = value; }
        }
        /// <summary>
        /// 关联ID
        /// </summary>
        public int ViewRelationID
        {
            get { return m_iViewRelationID; }
            set { m_iViewRelationID = value; }
        }
        /// <summary>
        /// 左栏目FieldID
        /// </summary>
        public int LFieldNum
        {
            get { return m_iLFieldNum; }
            set { m_iLFieldNum = value; }
        }
        /// <summary>
        /// 左栏目别名
        /// </summary>
        public string LFieldAliasName
        {
            get { return m_strLFieldAliasName; }
            set { m_strLFieldAliasName = value; }
        }
        /// <summary>
        /// 右栏目FieldID
        /// </summary>
        public int RFieldNum
        {
            get { return m_iRFieldNum; }
            set { m_iRFieldNum = value; }
        }
        /// <summary>
        /// 右栏目别名
        /// </summary>
        public string RFieldAliasName
        {
            get { return m_strRFieldAliasName; }
            set { m_strRFieldAliasName = value; }
        }
        /// <summary>
        /// 右栏目名
        /// </summary>
        public string RFieldName
        {
            get { return m_strRFieldName; }
            set { m_strRFieldName = value; }
        }
        /// <summary>
        /// 右栏目表名
        /// </summary>
        public string RTableName
        {
            get { return m_strRTableName; }
            set { m_strRTableName = value; }
        }
        /// <summary>
        /// 源对象ID
        /// </summary>
        public int Link
        {
            get { return m_iLink; }
            set { m_iLink = value; }
        }
        /// <summary>
        /// 源对象ID
        /// </summary>
        public int Sync
        {
            get { return m_iSync; }
            set { m_iSync = value; }
        }
        #endregion
    }
}
