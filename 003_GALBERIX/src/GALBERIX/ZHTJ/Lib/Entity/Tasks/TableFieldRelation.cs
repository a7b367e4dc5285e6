/*
 * Presents the first DataTable of a DataSet as a list of table relation rows. A row cursor
 * (iCurRowNum) decides which row every string property reads and writes through getValue and
 * setValue. DicIndex maps each RelationNum to its row index, so rows can be added or deleted by
 * number. New rows are meant to use negative placeholder numbers from GetMinRelationNum.
 * beforeSave or CustombeforeSave replace those placeholders with real keys from the database, the
 * caller saves, and afterSave accepts the changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RALVAZA.Base.Utility;
using RALVAZA.Base.DataAccess;

namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    /// <summary>
    /// 这个类用于定义表和表公式
    /// </summary>
    public class TableFieldRelation
    {
        #region 属性
        private DataSet m_dsBase;
        public DataSet dsBase
        {
            get
            {
                return m_dsBase;
            }
        }
        /// <summary>
        /// Cursor into Tables[0].Rows used by getValue and setValue. It is not bounds-checked here,
        /// so it must point at an existing row before the properties are used; AddNewRow moves it
        /// to the new row.
        /// </summary>
        private int m_iCurRowNum = 0;

        public string RelationNum
        {
            set
            {
                setValue("RelationNum", value);
            }
            get
            {
                // A DBNull cell reads back as an empty string, because DBNull.Value.ToString()
                // returns "".
                return getValue("RelationNum").ToString();
            }
        }

        public string RelationName
        {
            set
            {
                setValue("RelationName", value);
            }
            get
            {
                return getValue("RelationName").ToString();
            }
        }

        public string Message
        {
            set
            {
                setValue("Message", value);
            }
            get
            {
                return getValue("Message").ToString();
            }
        }

        public string Expression
        {
            set
            {
                setValue("Expression", value);
            }
            get
            {
                return getValue("Expression").ToString();
            }
        }

        public string RelationTypeNum
        {
            set
            {
                setValue("RelationTypeNum", value);
            }
            get
            {
                return getValue("RelationTypeNum").ToString();
            }
        }

        public string TaskInfoID
        {
            set
            {
                setValue("TaskInfoID", value);
            }
            get
            {
                return getValue("TaskInfoID").ToString();
            }
        }

        public int iCurRowNum
        {
            set
            {
                m_iCurRowNum = value;
            }
            get
            {
                return m_iCurRowNum;
            }
        }

        /// <summary>
        /// <RelationNum,RowIndex>
        /// </summary>
        private Dictionary<int, int> _DicIndex = null;

        /// <summary>
        /// <RelationNum,RowIndex>
        /// </summary>
        public Dictionary<int, int> DicIndex
        {
            get
            {
                return _DicIndex;
            }
        }

        public string ChiExpression
        {
            set
            {
                setValue("ChiExpression", value);
            }
            get
            {
                return getValue("ChiExpression").ToString();
            }
        }

        public string ManageOrganID
        {
            set
            {
                setValue("ManageOrganID", value);
            }
            get
            {
                return getValue("ManageOrganID").ToString();
            }
        }

        public string UserID
        {
            set
            {
                setValue("UserID", value);
            }
            get
            {
                return getValue("UserID").ToString();
            }
        }
        #endregion

        #region 取得值设置值的函数
        /// <summary>
        /// Returns null when the column is absent instead of throwing; otherwise it returns the
        /// cell at the current row.
        /// </summary>
        public object getValue(string strFieldName)
        {
            if (m_dsBase.Tables[0].Columns.Contains(strFieldName))
            {
                return m_dsBase.Tables[0].Rows[m_iCurRowNum][strFieldName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// A write to a column that does not exist is ignored.
        /// </summary>
        public void setValue(string strFieldName, object objValue)
        {
            if (m_dsBase.Tables[0].Columns.Contains(strFieldName))
            {
                m_dsBase.Tables[0].Rows[m_iCurRowNum][strFieldName] = objValue;
            }
        }
        #endregion

        #region 构造函数
        public TableFieldRelation(DataSet baseDS)
        {
            this.m_dsBase = baseDS;
            _DicIndex = new Dictionary<int, int>();
            // Builds the index. When several rows share a RelationNum, only the first row's index
            // is kept.
            for (int i = 0; i < this.m_dsBase.Tables[0].Rows.Count; i++)
            {
                if (!_DicIndex.ContainsKey(int.Parse(this.m_dsBase.Tables[0].Rows[i]["RelationNum"].ToString())))
                {
                    // The cast needs the column to hold Int32 values, while the ContainsKey check
                    // parses the text instead.
                    _DicIndex.Add((int)this.m_dsBase.Tables[0].Rows[i]["RelationNum"], i);
                }
            }
        }
        #endregion

        #region 用于控制的函数
        /// <summary>
        /// 增加一行数据,如果是修改一行数据,只需调用setValue方法即可
        /// </summary>
        public bool AddNewRow(int iRelationNum)
        {
            // Returns false and leaves the cursor unchanged when the number is already indexed.
            if (!_DicIndex.ContainsKey(iRelationNum))
            {
                // The new row is appended and the cursor moved to it, so the property setters that
                // follow fill this row. RelationNum itself is not written here.
                this.m_dsBase.Tables[0].Rows.Add(m_dsBase.Tables[0].NewRow());
                this.m_iCurRowNum = this.m_dsBase.Tables[0].Rows.Count - 1;
                _DicIndex.Add(iRelationNum, this.m_iCurRowNum);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除指定的一行数据
        /// </summary>
        public void DeleteRow(int iRelationNum)
        {
            if (_DicIndex.ContainsKey(iRelationNum))
            {
                // Select matches the row by RelationNum text. Delete marks it deleted, or removes
                // it at once if it was added since the last AcceptChanges. The index entry is then
                // removed.
                m_dsBase.Tables[0].Select(
                        "RelationNum='" + iRelationNum + "'")[0].Delete();
                _DicIndex.Remove(iRelationNum);
            }
        }
        
        /// <summary>
        /// 保存之前的必要的数据操作
        /// </summary>
        public void beforeSave(Database db, string strTaskInfoID)
        {
            foreach (DataRow dr in m_dsBase.Tables[0].Rows)
            {
                // Cells of a deleted row cannot be read through the current version, so such rows
                // are skipped.
                if (dr.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                dr["TaskInfoID"] = strTaskInfoID;
                //设置关系条件的自动标识，需要获取自增的标识
                if (Convert.IsDBNull(dr["RelationNum"]) || int.Parse(dr["RelationNum"].ToString()) < 0)
                {
                    dr["RelationNum"] = Utility.getMaxPKVlaue(db, "tbTableFieldRelation", "RelationNum", 0);
                }
            }
        }

        /// <summary>
        /// 保存之前的必要的数据操作
        /// </summary>
        public void CustombeforeSave(Database db, string strTaskInfoID)
        {
            foreach (DataRow dr in m_dsBase.Tables[0].Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                dr["TaskInfoID"] = strTaskInfoID;
                //设置关系条件的自动标识，需要获取自增的标识
                if (Convert.IsDBNull(dr["RelationNum"]) || int.Parse(dr["RelationNum"].ToString()) < 0)
                {
                    dr["RelationNum"] = Utility.getMaxPKVlaue(db, "tbCustomTableFieldRelation", "RelationNum", 0);
                }
            }
        }

        /// <summary>
        /// 保存之后的必要的数据操作
        /// </summary>
        public void afterSave()
        {
            // Commits all row states, so rows marked deleted are removed and later saves see no
            // pending changes.
            m_dsBase.AcceptChanges();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only drops the reference; the DataSet itself is not disposed here.
            m_dsBase = null;
        }

        /// <summary>
        /// 获取最小的关系式编码(必须为负数)
        /// </summary>
        public int GetMinRelationNum()
        {
            // Starts at -1 so the result is always negative. Keys {3, -1, -4} give minimum -4 and
            // return -5; keys {5, 7} leave -1 and return -2; an empty index returns -1.
            int iMinRelationNum = -1;
            if (_DicIndex.Count > 0)
            {
                foreach (int key in _DicIndex.Keys)
                {
                    if (key <= iMinRelationNum)
                        iMinRelationNum = key;
                }
                iMinRelationNum--;
            }
            else
            {
                iMinRelationNum = -1;
            }
            return iMinRelationNum;
        }

        #endregion
    }
}
