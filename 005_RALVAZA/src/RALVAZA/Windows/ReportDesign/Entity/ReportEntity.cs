namespace RALVAZA.Windows.ReportDesign.Entity
{
    /// <summary>
    /// 报表定义实体(Sys_ReportDef 的一行)
    /// </summary>
    public class ReportEntity
    {
        private int m_ReportID = -1;
        private string m_ReportXML = "";

        /// <summary>
        /// 报表编号，-1 表示没有这张报表
        /// </summary>
        public int REPORT_ID
        {
            get { return m_ReportID; }
            set { m_ReportID = value; }
        }
        /// <summary>
        /// 报表设计 XML
        /// </summary>
        public string Report_XML
        {
            get { return m_ReportXML; }
            set { m_ReportXML = value; }
        }
    }
}
