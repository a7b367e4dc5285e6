/*
 * Serializable data holder describing one join between a left field and a right field in a
 * business view. Each side has a field ID, a table ID and an alias, and the join also has an
 * operator string, a join type code and an order number. The class only stores these values; it
 * checks nothing and builds no SQL itself.
 */
using System;

namespace RALVAZA.Base.Entity.Business
{
    [Serializable]
    public class BizViewJoinDef
    {
        #region 成员变量
        /// <summary>
        /// Integer members start at 0 and the string members (the operator and both aliases) start
        /// at null, so an unfilled instance yields null for them.
        /// </summary>
        private int m_iViewJoinID =0;
        private int m_iBizViewID = 0;
        private string m_strOperator;
        private int m_iJoinType = 0;
        private int m_iLBizFieldID = 0;
        private int m_iLBizTableID = 0;
        private string m_strLAliasName;
        private int m_iRBizFieldID = 0;
        /// <summary>
        /// The right-side table ID is stored as RBizTable_ID, which is spelled differently from
        /// LBizTableID. Callers, serializers and reflection must use the names exactly as written.
        /// </summary>
        private int m_iRBizTable_ID = 0;
        private string m_strRAliasName;
        private int m_iOrderNum = 0;
        #endregion

        #region 变量属性

        /// <summary>
        /// JoinID
        /// </summary>
        public int ViewJoinID
        {
            get { return m_iViewJoinID; }
            set { m_iViewJoinID = value; }
        }
        /// <summary>
        /// 关联ID
        /// </summary>
        public int BizViewID
        {
            get { return m_iBizViewID; }
            set { m_iBizViewID = value; }
        }
        /// <summary>
        /// 左值
        /// </summary>
        public string Operator
        {
            // Operator is a free string with no validation; it is stored and returned exactly as
            // given.
            get { return m_strOperator; }
            set { m_strOperator = value; }
        }
        /// <summary>
        /// 关联类型
        /// </summary>
        public int JoinType
        {
            get { return m_iJoinType; }
            set { m_iJoinType = value; }
        }
        /// <summary>
        /// 左值FieldID
        /// </summary>
        public int LBizFieldID
        {
            get { return m_iLBizFieldID; }
            set { m_iLBizFieldID = value; }
        }
        /// <summary>
        /// 左值别名
        /// </summary>
        public string LAliasName
        {
            get { return m_strLAliasName; }
            set { m_strLAliasName = value; }
        }
        /// <summary>
        /// 左值表ID
        /// </summary>
        public int LBizTableID
        {
            get { return m_iLBizTableID; }
            set { m_iLBizTableID = value; }
        }
        /// <summary>
        /// 右值
        /// </summary>
        public int RBizFieldID
        {
            get { return m_iRBizFieldID; }
            set { m_iRBizFieldID = value; }
        }
        /// <summary>
        /// 右值表ID
        /// </summary>
        public int RBizTable_ID
        {
            get { return m_iRBizTable_ID; }
            set { m_iRBizTable_ID = value; }
        }
        /// <summary>
        /// 右值别名
        /// </summary>
        public string RAliasName
        {
            get { return m_strRAliasName; }
            set { m_strRAliasName = value; }
        }
        /// <summary>
        /// 顺序号
        /// </summary>
        public int OrderNum
        {
            // OrderNum is kept as given; this class never sorts anything by it.
            get { return m_iOrderNum; }
            set { m_iOrderNum = value; }
        }
        #endregion
    }
}
