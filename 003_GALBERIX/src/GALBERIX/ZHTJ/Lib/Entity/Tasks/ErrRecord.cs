/*
 * A plain data holder that ties together a task, a declaring organ, a form and a record key, all
 * as string IDs. Each property only reads or writes its backing field, without any checks.
 */
namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    public class ErrRecord
    {
        private string m_TaskInfoID;

        public string TaskInfoID
        {
            get { return m_TaskInfoID; }
            set { m_TaskInfoID = value; }
        }

        private string m_DeclareOrganID;

        public string DeclareOrganID
        {
            get { return m_DeclareOrganID; }
            set { m_DeclareOrganID = value; }
        }

        private string m_FormID;

        public string FormID
        {
            get { return m_FormID; }
            set { m_FormID = value; }
        }

        private string m_FieldPKID;

        public string FieldPKID
        {
            get { return m_FieldPKID; }
            set { m_FieldPKID = value; }
        }
    }
}
