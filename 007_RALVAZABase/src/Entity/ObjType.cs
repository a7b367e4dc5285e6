/*
 * Plain holder for an object type. It stores the type's ID and name, the table its instances live
 * in, the names of the ID and name columns in that table, and a filter string for that table. All
 * six members are strings that start as null, and unlike the business entities the class has no
 * Serializable attribute.
 */
namespace RALVAZA.Base.Entity
{
    /// <summary>
    /// 对象类型信息对象类。
    /// 
    /// 是系统中对象类型信息的抽象。
    /// </summary>
    public class ObjType
    {
        #region 成员变量
        /// <summary>
        /// Even the type ID is a string, so callers holding a numeric ID must convert it. No member
        /// is checked or trimmed.
        /// </summary>
        private string m_ObjTypeID;
        private string m_ObjTypeName;
        private string m_ClassTableName;
        private string m_IDField;
        private string m_NameField;
        /// <summary>
        /// TableFilter is kept as raw text; nothing here parses it or combines it with
        /// ClassTableName.
        /// </summary>
        private string m_TableFilter;
        #endregion

        #region 变量属性
        /// <summary>
        /// 对象类型ID
        /// </summary>
        public string ObjTypeID
        {
            get { return m_ObjTypeID; }
            set { m_ObjTypeID = value; }
        }

        /// <summary>
        /// 对象类型名称
        /// </summary>
        public string ObjTypeName
        {
            get { return m_ObjTypeName; }
            set { m_ObjTypeName = value; }
        }

        /// <summary>
        /// 类型表名
        /// </summary>
        public string ClassTableName
        {
            get { return m_ClassTableName; }
            set { m_ClassTableName = value; }
        }

        /// <summary>
        /// ID字段名
        /// </summary>
        public string IDField
        {
            get { return m_IDField; }
            set { m_IDField = value; }
        }

        /// <summary>
        /// 名称字段
        /// </summary>
        public string NameField
        {
            get { return m_NameField; }
            set { m_NameField = value; }
        }

        /// <summary>
        /// 类型表过滤规则
        /// </summary>
        public string TableFilter
        {
            get { return m_TableFilter; }
            set { m_TableFilter = value; }
        }
        #endregion
    }
}
