/*
 * Holds the description of one task form: its ids, its business dictionary category, whether it is
 * a master-detail form, and its name, structure XML and business view id. Each property reads and
 * writes its backing field directly with no checks, so unset strings stay null, Dic_ID stays 0 and
 * IsMulited stays false.
 */
namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    public class TaskFormDef
    {
        private string m_TaskFormID;
        /// <summary>
        /// Paired with dic_Name; both are set by callers, and nothing here keeps the two
        /// consistent.
        /// </summary>
        private int dic_ID;
        private string dic_Name;
        private bool m_IsMulited;
        private string m_FormName;
        private string m_FormXML;
        private string m_BizViewID;
        /// <summary>
        /// Exposed only through TaskFormStorePKID and stored as given.
        /// </summary>
        private string m_TaskFormStorePKID;

        /// <summary>
        /// 表单ID
        /// </summary>
        public string TaskFormID
        {
            get { return m_TaskFormID; }
            set { m_TaskFormID = value; }
        }
        /// <summary>
        /// 业务字典分类的ID
        /// </summary>
        public int Dic_ID
        {
            get { return dic_ID; }
            set { dic_ID = value; }
        }

        /// <summary>
        ///  业务字典分类的名称
        /// </summary>
        public string Dic_Name
        {
            get { return dic_Name; }
            set { dic_Name = value; }
        }


        /// <summary>
        /// 是否主子表
        /// </summary>
        public bool IsMulited
        {
            get { return m_IsMulited; }
            set { m_IsMulited = value; }
        }
        /// <summary>
        /// 表单名称
        /// </summary>
        public string FormName
        {
            get { return m_FormName; }
            set { m_FormName = value; }
        }
        /// <summary>
        /// 表单结构描述XML
        /// </summary>
        public string FormXML
        {
            get { return m_FormXML; }
            set { m_FormXML = value; }
        }
        /// <summary>
        /// 业务视图ID
        /// </summary>
        public string BizViewID
        {
            get { return m_BizViewID; }
            set { m_BizViewID = value; }
        }

        public string TaskFormStorePKID
        {
            get { return m_TaskFormStorePKID; }
            set { m_TaskFormStorePKID = value; }
        }
    }
}
