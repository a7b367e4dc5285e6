/*
 * Holds one declaring organization's task selected for export, as plain string properties that
 * each start as an empty string.
 */
namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    /// <summary>
    /// 选中导出的任务(一个申报单位的一个任务)
    /// </summary>
    public class TaskPack
    {
        public TaskPack() { }

        /// <summary>申报单位ID</summary>
        public string TaskOrgID { get; set; } = "";
        /// <summary>任务ID</summary>
        public string TaskInfoID { get; set; } = "";
        /// <summary>任务标题</summary>
        public string TaskTitle { get; set; } = "";
        /// <summary>任务状态</summary>
        public string TaskStatus { get; set; } = "";
        /// <summary>截止日期</summary>
        public string EndDate { get; set; } = "";
    }
}
