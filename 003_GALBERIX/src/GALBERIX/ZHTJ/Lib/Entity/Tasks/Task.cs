using System;
namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    /// <summary>
    /// Plain data holder for a task record; all values except the two dates are kept as text.
    /// </summary>
    public class Task
    {
        private string m_TaskInfoID;//标识
        private string m_TaskName;//名称
        private DateTime m_TaskEndDate;//截至日期
        private string m_TaskCreator;//创建者
        private string m_TaskMemo;//备注
        private string m_TaskSendTypeID;//定时发布
        private string m_TaskStatusNum;//任务状态
        private string m_TaskYear;//年度
        private string m_TaskMonth;//月份
        private string m_ReportType;//任务类型
        private DateTime m_TaskCreateTime;//创建日期
        private string m_IsModified;//修改标识
        private string m_ManageOrganID;//所属机构
        private string m_TaskClassID; //任务类型(报表，统计区分表等)

        /// <summary>
        /// 标识
        /// </summary>
        public string TaskInfoID
        {
            get { return m_TaskInfoID; }
            set { m_TaskInfoID = value; }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string TaskName
        {
            get { return m_TaskName; }
            set { m_TaskName = value; }
        }
        /// <summary>
        /// 截至日期
        /// </summary>
        public DateTime TaskEndDate
        {
            get { return m_TaskEndDate; }
            set { m_TaskEndDate = value; }
        }
        /// <summary>
        /// 创建者
        /// </summary>
        public string TaskCreator
        {
            get { return m_TaskCreator; }
            set { m_TaskCreator = value; }
        }
        /// <summary>
        /// 备注
        /// </summary>
        public string TaskMemo
        {
            get { return m_TaskMemo; }
            set { m_TaskMemo = value; }
        }
        /// <summary>
        ///  定时发布
        /// </summary>
        public string TaskSendTypeID
        {
            get { return m_TaskSendTypeID; }
            set { m_TaskSendTypeID = value; }
        }
        /// <summary>
        /// 任务状态
        /// </summary>
        public string TaskStatusNum
        {
            get { return m_TaskStatusNum; }
            set { m_TaskStatusNum = value; }
        }
        /// <summary>
        /// 年度
        /// </summary>
        public string TaskYear
        {
            get { return m_TaskYear; }
            set { m_TaskYear = value; }
        }
        /// <summary>
        /// 月份
        /// </summary>
        public string TaskMonth
        {
            get { return m_TaskMonth; }
            set { m_TaskMonth = value; }
        }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string ReportType
        {
            get { return m_ReportType; }
            set { m_ReportType = value; }
        }
        /// <summary>
        /// 创建日期
        /// </summary>
        public DateTime TaskCreateTime
        {
            get { return m_TaskCreateTime; }
            // The setter stores the assigned value, so a creation time read from storage
            // is kept through this property.
            set { m_TaskCreateTime = value; }
        }
        /// <summary>
        /// 修改标识
        /// </summary>
        public string IsModified
        {
            get { return m_IsModified; }
            set { m_IsModified = value; }
        }
        /// <summary>
        /// 所属机构
        /// </summary>
        public string ManageOrganID
        {
            get { return m_ManageOrganID; }
            set { m_ManageOrganID = value; }
        }
        /// <summary>
        /// Task class, for example report or statistical breakdown table.
        /// </summary>
        public string TaskClassID
        {
            get { return m_TaskClassID; }
            set { m_TaskClassID = value; }
        }
    }
}
