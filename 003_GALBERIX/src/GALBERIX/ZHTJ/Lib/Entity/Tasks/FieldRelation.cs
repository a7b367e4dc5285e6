/*
 * Wraps the first table of a DataSet of field relation rows and exposes one row at a time as
 * string properties. A cursor, iCurRowNum, picks the row that every property reads and writes, and
 * DicIndex maps each RelationNum to its row position. New rows get negative placeholder numbers
 * from GetMinRelationNum. beforeSave replaces null or negative numbers with keys from
 * Utility.getMaxPKVlaue, and afterSave commits the row states once the changes are written.
 * Deleted rows are skipped when a save is prepared.
 */
using System;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using System.Collections.Generic;

namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    public class FieldRelation
    {
        public FieldRelation()
        {
        }

        #region 表字段

        public string RelationNum
        {
            // Reads through getValue, so an empty DBNull cell comes back as an empty string.
            get { return this.getValue("RelationNum").ToString(); }
            set { this.setValue("RelationNum", value); }
        }

        public string RelationName
        {
            get { return this.getValue("RelationName").ToString(); }
            set { this.setValue("RelationName", value); }
        }

        public string Message
        {
            get { return this.getValue("Message").ToString(); }
            set { this.setValue("Message", value); }
        }

        public string Expression
        {
            get { return this.getValue("Expression").ToString(); }
            set { this.setValue("Expression", value); }
        }

        public string RelationTypeNum
        {
            get { return this.getValue("RelationTypeNum").ToString(); }
            set { this.setValue("RelationTypeNum", value); }
        }

        public string TaskFormID
        {
            get { return this.getValue("TaskFormID").ToString(); }
            set { this.setValue("TaskFormID", value); }
        }

        public string TaskInfoID
        {
            get { return this.getValue("TaskInfoID").ToString(); }
            set { this.setValue("TaskInfoID", value); }
        }
        #endregion;

        private DataSet m_dsBase;
        /// <summary>
        /// Maps RelationNum to row position in Tables[0]; the constructor fills it, and only
        /// AddNewRow and DeleteRow keep it in step.
        /// </summary>
        private Dictionary<int, int> _DicIndex;

        public Dictionary<int, int> DicIndex
        {
            get { return _DicIndex; }
        }

        /// <summary>
        /// Row position used by getValue and setValue; it is not bounds checked, so it must point
        /// at an existing row.
        /// </summary>
        private int m_iCurRowNum = 0;

        public int iCurRowNum
        {
            get { return m_iCurRowNum; }
            set { m_iCurRowNum = value; }
        }

        #region 表字段

        public string ChiExpression
        {
            get { return this.getValue("ChiExpression").ToString(); }
            set { this.setValue("ChiExpression", value); }
        }
        public string iIsAutoCalculate
        {
            // The property name differs from its column: it reads and writes IsAutoCalculate.
            get { return this.getValue("IsAutoCalculate").ToString(); }
            set { this.setValue("IsAutoCalculate", value); }
        }
        public string ManageOrganID
        {
            get { return this.getValue("ManageOrganID").ToString(); }
            set { this.setValue("ManageOrganID", value); }
        }
        public string UserID
        {
            get { return this.getValue("UserID").ToString(); }
            set { this.setValue("UserID", value); }
        }
        #endregion

        /// <summary>
        /// Returns the current row's cell, or null when the table has no such column; an empty cell
        /// comes back as DBNull.Value.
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
        /// Does nothing when the column is missing, so a value written under a mistyped name is
        /// dropped without an error.
        /// </summary>
        public void setValue(string strFieldName, object objValue)
        {
            if (m_dsBase.Tables[0].Columns.Contains(strFieldName))
            {
                m_dsBase.Tables[0].Rows[m_iCurRowNum][strFieldName] = objValue;
            }
        }
        public DataSet dsBase
        {
            get { return m_dsBase; }
        }

        /// <summary>
        /// Appends an empty row, moves the cursor to it and records it under iRelationNum. For a
        /// number already indexed it returns false and leaves the table and the cursor unchanged.
        /// The row's RelationNum column is not filled here, so callers set it through the property.
        /// </summary>
        public bool AddNewRow(int iRelationNum)
        {

            if (!this._DicIndex.ContainsKey(iRelationNum))
            {
                m_dsBase.Tables[0].Rows.Add(m_dsBase.Tables[0].NewRow());
                this.m_iCurRowNum = m_dsBase.Tables[0].Rows.Count - 1;
                _DicIndex.Add(iRelationNum, this.m_iCurRowNum);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Finds the row by the text of its RelationNum, marks it with DataRow.Delete and drops its
        /// key from the index; a number that is not indexed is ignored.
        /// </summary>
        public void DeleteRow(int iRelationNum)
        {
            if (_DicIndex.ContainsKey(iRelationNum))
            {
                m_dsBase.Tables[0].Select("RelationNum='" + iRelationNum.ToString() + "'")[0].Delete();
                _DicIndex.Remove(iRelationNum);
            }
        }
        #region 构造函数
        /// <summary>
        /// Indexes every row by RelationNum; when two rows share a number, only the position of the
        /// first is kept.
        /// </summary>
        public FieldRelation(DataSet baseDS)
        {
            this.m_dsBase = baseDS;
            this._DicIndex = new Dictionary<int, int>();
            for (int i = 0; i < this.m_dsBase.Tables[0].Rows.Count; i++)
            {
                if (!(_DicIndex.ContainsKey(int.Parse(this.m_dsBase.Tables[0].Rows[i]["RelationNum"].ToString()))))
                {
                     this._DicIndex.Add((int)this.m_dsBase.Tables[0].Rows[i]["RelationNum"], i);
                }
            }
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// Every row not marked deleted is stamped with strTaskInfoID. A RelationNum that is null
        /// or below zero, such as -2 from GetMinRelationNum, is replaced by a key from
        /// Utility.getMaxPKVlaue on tbFormFieldRelation.
        /// </summary>
        public void beforeSave(Database db, string strTaskInfoID)
        {
            foreach (DataRow dr in this.m_dsBase.Tables[0].Rows)
            {
                // Reading a field of a row in the Deleted state throws
                // DeletedRowInaccessibleException, so such rows must be skipped.
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                //更新任务ID
                dr["TaskInfoID"] = strTaskInfoID;

                //新增记录的ID
                if ((Convert.IsDBNull(dr["RelationNum"]) || int.Parse(dr["RelationNum"].ToString()) < 0))
                {
                    dr["RelationNum"] = Utility.getMaxPKVlaue(db, "tbFormFieldRelation", "RelationNum", 0);
                }
            }
        }

        /// <summary>
        /// 自定义表单XML保存
        /// </summary>
        /// <param name="db"></param>
        public void beforeSave(Database db)
        {
            // Assigns keys the same way as the other overload but leaves TaskInfoID untouched.
            foreach (DataRow dr in this.m_dsBase.Tables[0].Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                //新增记录的ID
                if ((Convert.IsDBNull(dr["RelationNum"]) || int.Parse(dr["RelationNum"].ToString()) < 0))
                {
                    dr["RelationNum"] = Utility.getMaxPKVlaue(db, "tbFormFieldRelation", "RelationNum", 0);
                }
            }
        }


        /// <summary>
        /// 自定义表单Xml保存
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strTaskInfoID"></param>
        public void CustombeforeSave(Database db, string strTaskInfoID)
        {
            // Uses tbCustomFormFieldRelation for new keys; for integers the test <= -1 is the same
            // as < 0 in the other overloads.
            foreach (DataRow dr in this.m_dsBase.Tables[0].Rows)
            {
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                //更新任务ID
                dr["TaskInfoID"] = strTaskInfoID;

                //新增记录的ID
                if ((Convert.IsDBNull(dr["RelationNum"]) || int.Parse(dr["RelationNum"].ToString()) <= -1))
                {
                    dr["RelationNum"] = Utility.getMaxPKVlaue(db, "tbCustomFormFieldRelation", "RelationNum", 0);
                }
            }
        }
        /// <summary>
        /// AcceptChanges makes added and modified rows unchanged and removes deleted rows. It
        /// belongs after the changes have been written, because calling it earlier loses the row
        /// states needed to save them.
        /// </summary>
        public void afterSave()
        {
            this.m_dsBase.AcceptChanges();
        }
        public void Dispose()
        {
            this.m_dsBase = null;
        }
        #endregion

        #region 获取函数

        /// <summary>
        /// Returns a number below every placeholder in use, so new rows never collide. It starts at
        /// -1, keeps the smallest key that is at most that value, then subtracts one. Keys {5, -1,
        /// -3} give -3 and then -4; keys {5, 7} give -2; an empty index gives -1.
        /// </summary>
        public int GetMinRelationNum()
        {
            int iRelationNum=-1;
            if (this._DicIndex.Count > 0)
            {               
                foreach (int iKey in this._DicIndex.Keys)
                {
                    if (iKey <= iRelationNum)
                        iRelationNum = iKey;
                }
                iRelationNum--;
            }
            else
            {
                iRelationNum = -1;
            }
           return iRelationNum;          
        }
        #endregion
    }
}
