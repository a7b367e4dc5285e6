/*
 * Holds one control event's script: an event ID fixed at construction, the owning control's name,
 * a description, the script text, and a comma-separated list of the controls the script touches.
 */
using System;
using System.ComponentModel;

namespace RALVAZA.Windows.FormDesign.Controls.DesignControl
{
    /// <summary>
    /// 控件事件的处理脚本
    /// </summary>
    [Serializable]
    public class EventScriptText
    {
        private int m_EventID;
        private string m_Name = "";
        private string m_Description = "";
        private string m_ScriptText = "";
        private string m_ControlList = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="eventID">事件编号(1 为单击)</param>
        public EventScriptText(int eventID)
        {
            // EventID has no setter, so this is the only place the event number is assigned.
            m_EventID = eventID;
        }

        #region 属性
        /// <summary>
        /// 事件编号
        /// </summary>
        public int EventID
        {
            get { return m_EventID; }
        }
        /// <summary>
        /// 所属控件名
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }
        /// <summary>
        /// 事件说明
        /// </summary>
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        /// <summary>
        /// 脚本内容
        /// </summary>
        public string ScriptText
        {
            get { return m_ScriptText; }
            // Null becomes "", so m_ScriptText is never null and ToString can call Trim on it.
            set { m_ScriptText = value ?? ""; }
        }
        /// <summary>
        /// 脚本涉及的控件列表(逗号分隔)
        /// </summary>
        public string ControlList
        {
            get { return m_ControlList; }
            set { m_ControlList = value ?? ""; }
        }
        #endregion

        /// <summary>
        /// 属性表中显示脚本是否已设置
        /// </summary>
        public override string ToString()
        {
            // A script made only of whitespace counts as unset and shows "(无)". Any other text
            // shows "(脚本)", never the script itself.
            return m_ScriptText.Trim() == "" ? "(无)" : "(脚本)";
        }
    }
}
