/*
 * Wraps the first table of a DataSet of record field relations and exposes the current row, chosen
 * by iCurRowNum, through string properties and public getValue and setValue. _DicIndex maps
 * RelationNum to row position and is built in the constructor, then updated by AddNewRow and
 * DeleteRow. GetMinRelationNum supplies a number below all indexed ones. Before the write,
 * beforeSave or CustombeforeSave stamps the task ID and replaces null or negative numbers with
 * keys from one of two tables; afterSave then accepts the changes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;

namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    public class RecordFieldRelation
    {
        private System.Data.DataSet m_dsBase;

        public System.Data.DataSet dsBase
        {
            get { return m_dsBase; }
        }

        private int m_iCurRowNum = 0;
        public int iCurRowNum
        {
            get { return m_iCurRowNum; }
            set { m_iCurRowNum = value; }
        }

        public string RelationNum
        {
            // Getters call ToString on getValue, so a missing column throws, and a DBNull cell
            // reads as an empty string.
            get { return getValue("RelationNum").ToString(); }
            set { setValue("RelationNum", value); }
        }

        public string RelationName
        {
            get { return getValue("RelationName").ToString(); }
            set { setValue("RelationName", value); }
        }

        public string Message
        {
            get { return getValue("Message").ToString(); }
            set { setValue("Message", value); }
        }

        public string Expression
        {
            get { return getValue("Expression").ToString(); }
            set { setValue("Expression", value); }
        }

        public string RelationTypeNum
        {
            get { return getValue("RelationTypeNum").ToString(); }
            set { setValue("RelationTypeNum", value); }
        }

        public string TaskInfoID
        {
            get { return getValue("TaskInfoID").ToString(); }
            set { setValue("TaskInfoID", value); }
        }

        private Dictionary<int, int> _DicIndex;

        public Dictionary<int, int> DicIndex
        {
            get { return _DicIndex; }
        }

        public RecordFieldRelation(System.Data.DataSet baseDS)
        {
            m_dsBase = baseDS;
            _DicIndex = new Dictionary<int, int>();
            for (int i = 0; i < m_dsBase.Tables[0].Rows.Count; i++)
            {
                // The check parses the cell's text, but the add unboxes with an int cast, so the
                // RelationNum column must hold Int32 values and no cell may be DBNull. Duplicate
                // numbers keep their first row.
                if (!_DicIndex.ContainsKey(int.Parse(m_dsBase.Tables[0].Rows[i]["RelationNum"].ToString())))
                {
                    _DicIndex.Add((int)m_dsBase.Tables[0].Rows[i]["RelationNum"], i);
                }
            }


        }

        public void beforeSave(Database db, string strTaskInfoID)
        {
            foreach (System.Data.DataRow dr in m_dsBase.Tables[0].Rows)
            {
                // Deleted rows are skipped because their current values cannot be read.
                if (dr.RowState != DataRowState.Deleted)
                {
                    dr["TaskInfoID"] = strTaskInfoID;
                    // A DBNull or negative RelationNum, such as one from GetMinRelationNum, is
                    // replaced with a value from Utility.getMaxPKVlaue for tbRecordFieldRelation.
                    if (Convert.IsDBNull(dr["RelationNum"]) || int.Parse(dr["RelationNum"].ToString()) < 0)
                    {
                        dr["RelationNum"] = Utility.getMaxPKVlaue(db, "tbRecordFieldRelation", "RelationNum", 0);
                    }
                }
            }
        }

        /// <summary>
        /// 自定义字段映射保存
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strTaskInfoID"></param>
        public void CustombeforeSave(Database db, string strTaskInfoID)
        {
            foreach (System.Data.DataRow dr in m_dsBase.Tables[0].Rows)
            {
                // Same steps as beforeSave, but the key for a DBNull or negative RelationNum comes
                // from tbCustomRecordFieldRelation.
                if (dr.RowState != DataRowState.Deleted)
                {
                    dr["TaskInfoID"] = strTaskInfoID;
                    if (Convert.IsDBNull(dr["RelationNum"]) || int.Parse(dr["RelationNum"].ToString()) < 0)
                    {
                        dr["RelationNum"] = Utility.getMaxPKVlaue(db, "tbCustomRecordFieldRelation", "RelationNum", 0);
                    }
                }
            }
        }


        public void afterSave()
        {
            // AcceptChanges marks rows unchanged and removes deleted ones; call it after the
            // database write.
            m_dsBase.AcceptChanges();
        }

        public void Dispose()
        {
            m_dsBase = null;
        }

        public string PreTaskInfoID
        {
            get { return getValue("PreTaskInfoID").ToString(); }
            set { setValue("PreTaskInfoID", value); }
        }

        public string ChiExpression
        {
            get { return getValue("ChiExpression").ToString(); }
            set { setValue("ChiExpression", value); }
        }

        public string ManageOrganID
        {
            get { return getValue("ManageOrganID").ToString(); }
            set { setValue("ManageOrganID", value); }
        }

        public string UserID
        {
            get { return getValue("UserID").ToString(); }
            set { setValue("UserID", value); }
        }

        /// <summary>
        /// 添加一行数据到当前编辑的DataSet中
        /// </summary>
        /// <param name="iRelationNum">RelationNum</param>
        /// <returns>操作成功为true,否则为false</returns>
        public bool AddNewRow(int iRelationNum)
        {
            // On success the new row's RelationNum cell is still DBNull; the number exists only in
            // the index until it is set through RelationNum. iCurRowNum now points at the new row.
            if (!_DicIndex.ContainsKey(iRelationNum))
            {
                m_dsBase.Tables[0].Rows.Add(m_dsBase.Tables[0].NewRow());
                m_iCurRowNum = m_dsBase.Tables[0].Rows.Count - 1;
                _DicIndex.Add(iRelationNum, m_iCurRowNum);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取对象的值
        /// </summary>
        /// <param name="strFieldName">对象名</param>
        /// <returns>对象的值</returns>
        public object getValue(string strFieldName)
        {
            // There is no error handling here, so an out-of-range iCurRowNum throws.
            if (m_dsBase.Tables[0].Columns.Contains(strFieldName))
                return m_dsBase.Tables[0].Rows[m_iCurRowNum][strFieldName];
            else
                return null;
        }
        /// <summary>
        /// 设置对象值
        /// </summary>
        /// <param name="strFieldName">对象名</param>
        /// <param name="objValue">值</param>
        public void setValue(string strFieldName, object objValue)
        {
            if (m_dsBase.Tables[0].Columns.Contains(strFieldName))
            {
                m_dsBase.Tables[0].Rows[m_iCurRowNum][strFieldName] = objValue;

            }
        }

        /// <summary>
        /// 删除一行数据
        /// </summary>
        /// <param name="iRelationNum">RelationNum</param>
        public void DeleteRow(int iRelationNum)
        {
            if (_DicIndex.ContainsKey(iRelationNum))
            {
                // The row is matched by its stored RelationNum. A row whose number was never
                // written, such as a fresh AddNewRow row, is not found, and drDelete[0] then
                // throws.
                DataRow[] drDelete = m_dsBase.Tables[0].Select("RelationNum='" + iRelationNum + "'");
                drDelete[0].Delete();
                _DicIndex.Remove(iRelationNum);
            }

        }

        /// <summary>
        /// 取得RelationNum最小值,取值方法是取DicIndex中最小数减一
        /// </summary>
        /// <returns></returns>
        public int GetMinRelationNum()
        {
            // Starts at -1, takes any smaller key and subtracts one. Keys {3, -2, -5} give -6,
            // keys {3, 8} give -2, and an empty index gives -1.
            int iRet = -1;
            if (_DicIndex.Count > 0)
            {
                foreach (int iKey in _DicIndex.Keys)
                {
                    if (iKey < iRet)
                        iRet = iKey;
                }
                iRet = iRet - 1;
            }
            else
            {
                iRet = -1;
            }
            return iRet;
        }
    }
}
