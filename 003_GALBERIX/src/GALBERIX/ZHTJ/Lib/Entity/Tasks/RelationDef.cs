/*
 * Plain data holder for one validation relation of a task. It stores a number, a description, a
 * prompt message, a check expression and its Chinese text, a relation type, the task form and task
 * IDs, a previous task ID and an auto-calculate flag. Every property reads and writes its backing
 * field directly, with no checks.
 */
namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    public class RelationDef
    {
        private int m_RelationNum;                  //关系序号
        private string m_RelationName;              //关系描述
        private string m_Message;                   //提示信息
        private string m_Expression;                //校验公式
        private int m_RelationTypeNum;              //关系类型
        private int m_TaskFormID;                   //任务表ID
        private int m_TaskInfoID;                   //任务ID
        /// <summary>
        /// Held separately from TaskInfoID; nothing in this class links the two values.
        /// </summary>
        private int m_PreTaskInfoID;                //任务ID
        private string m_ChiExpression;             //校验公式中文描述
        /// <summary>
        /// Stored as an int rather than a bool; this class gives no meaning to particular values.
        /// </summary>
        private int m_IsAutoCalculate;              //是否系统计算
        public int RelationNum
        {
            get { return m_RelationNum; }
            set { m_RelationNum = value; }
        }
        public string RelationName
        {
            get { return m_RelationName; }
            set { m_RelationName = value; }
        }
        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }
        public string Expression
        {
            get { return m_Expression; }
            set { m_Expression = value; }
        }
        public int RelationTypeNum
        {
            get { return m_RelationTypeNum; }
            set { m_RelationTypeNum = value; }
        }
        public int TaskFormID
        {
            get { return m_TaskFormID; }
            set { m_TaskFormID = value; }
        }
        public int TaskInfoID
        {
            get { return m_TaskInfoID; }
            set { m_TaskInfoID = value; }
        }
        public int PreTaskInfoID
        {
            get { return m_PreTaskInfoID; }
            set { m_PreTaskInfoID = value; }
        }
        public string ChiExpression
        {
            get { return m_ChiExpression; }
            set { m_ChiExpression = value; }
        }
        public int IsAutoCalculate
        {
            get
            {
                return m_IsAutoCalculate;
            }
            set
            {
                m_IsAutoCalculate = value;
            }
        }
    }

}
