/*
 * Wraps a DataSet holding one reference report record in Tables[0] and always works on row 0. The
 * constructor adds a blank row when the table is empty, so the property accessors have a row to
 * use. beforeSave fills the report and task keys before the database write, and afterSave accepts
 * the changes.
 */
using System;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;

namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    /// <summary>
    /// 参考报表基本类,负责对保存参考报表内容的DataSet就行封装
    /// 局部端与中心端均适用
    /// </summary>
    public  class ReferReport
    {
        private System.Data.DataSet m_dsBase;

        /// <summary>
        /// 参考报表主键
        /// </summary>
        public string TaskFormInfoID
        {
            get { return getValue("TaskFormInfoID").ToString(); }
            set { setValue("TaskFormInfoID", value); }
        }

        /// <summary>
        /// 报表模板主键
        /// </summary>
        public string TaskFormID
        {
            get { return getValue("TaskFormID").ToString(); }
            set { setValue("TaskFormID", value); }
        }

        /// <summary>
        /// 任务主键(外键)
        /// </summary>
        public string TaskInfoID
        {
            get { return getValue("TaskInfoID").ToString(); }
            set { setValue("TaskInfoID", value); }
        }
        /// <summary>
        /// Always reads row 0. A missing column gives null, which makes the string properties throw
        /// on ToString.
        /// </summary>
        public object getValue(string strTaskOrganName)
        {
            if (m_dsBase.Tables[0].Columns.Contains(strTaskOrganName))
                return m_dsBase.Tables[0].Rows[0][strTaskOrganName];
            else
                return null;
        }
        public void setValue(string strTaskOrganName, object objTaskOrganValue)
        {
            if (m_dsBase.Tables[0].Columns.Contains(strTaskOrganName))
            {
                m_dsBase.Tables[0].Rows[0][strTaskOrganName] = objTaskOrganValue;
            }
        }

        /// <summary>
        /// 获取参考报表的DataSet
        /// </summary>
        public System.Data.DataSet dsBase
        {
            get { return m_dsBase; }
        }
        public ReferReport(System.Data.DataSet baseDS)
        {
            m_dsBase = baseDS;
            // A blank row is added only to an empty table so that row 0 exists for getValue and
            // setValue. Its cells start as DBNull, so beforeSave later treats it as a new record.
            if (baseDS.Tables[0].Rows.Count == 0)
            {
                System.Data.DataRow dr = baseDS.Tables[0].NewRow();
                m_dsBase.Tables[0].Rows.Add(dr);
            }
        }

        /// <summary>
        /// 保存前事件,整理需要保存的数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strTaskFormInfoID"></param>
        /// <param name="strTaskInfoID"></param>
        public void beforeSave(Database db, string strTaskFormInfoID, string strTaskInfoID)
        {
            foreach (System.Data.DataRow dr in m_dsBase.Tables[0].Rows)
            {
                // A DBNull or "-1" TaskFormInfoID gets a value from Utility.getMaxPKVlaue for
                // tbTaskFormInfo; any other value is overwritten with strTaskFormInfoID.
                if (Convert.IsDBNull(dr["TaskFormInfoID"]) || dr["TaskFormInfoID"].ToString() == "-1")
                {
                    dr["TaskFormInfoID"] = Utility.getMaxPKVlaue(db, "tbTaskFormInfo", "TaskFormInfoID ", 0);
                }
                else
                {
                    dr["TaskFormInfoID"] = strTaskFormInfoID;
                }
                // Every row receives the task ID regardless of which branch set its key.
                dr["TaskInfoID"] = strTaskInfoID;
            }
        }
        /// <summary>
        /// 保存后事件，同步数据
        /// </summary>
        public void afterSave()
        {
            m_dsBase.AcceptChanges();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            m_dsBase = null;
        }
    }
}
