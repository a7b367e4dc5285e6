/*
 * Wraps the first table of a form definition DataSet and exposes the columns of one current row,
 * chosen by CurRowNum, as string properties. A hashtable maps FORM_ID values to row positions. It
 * is filled by the constructor and kept in step by AddNewRow and DeleteRow. Before the database
 * write, beforeSave assigns FORM_ID and FormClassID to every row not deleted; afterSave then
 * accepts the changes, and Dispose drops the DataSet reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;

namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    /// <summary>
    /// 报表定义类,负责对保存报表定义内容的DataSet进行封装
    /// </summary>
    public class FormEntity
    {
        private System.Data.DataSet m_dsBase;

        /// <summary>
        /// Keys loaded by the constructor are the FORM_ID cell objects as stored, while AddNewRow
        /// adds boxed ints. An int lookup therefore matches loaded rows only when the column holds
        /// Int32 values.
        /// </summary>
        private Hashtable m_htIndex;

        /// <summary>
        /// Row position used by every property getter and setter; it is not bounds-checked when
        /// set.
        /// </summary>
        private int m_iCurRowNum = 0;

        public string FORM_ID
        {
            // Getters call ToString on getValue's result, so a column missing from the table makes
            // them throw, and a DBNull cell reads as an empty string.
            get { return getValue("FORM_ID").ToString(); }
            set { setValue("FORM_ID", value); }
        }

        public string FORM_VERNO
        {
            get { return getValue("FORM_VERNO").ToString(); }
            set { setValue("FORM_VERNO", value); }
        }

        public string FormClassID
        {
            get { return getValue("FormClassID").ToString(); }
            set { setValue("FormClassID", value); }
        }

        public string FORM_NAME
        {
            get { return getValue("FORM_NAME").ToString(); }
            set { setValue("FORM_NAME", value); }
        }

        public string FORM_DESC
        {
            get { return getValue("FORM_DESC").ToString(); }
            set { setValue("FORM_DESC", value); }
        }

        public string FORM_CREATORID
        {
            get { return getValue("FORM_CREATORID").ToString(); }
            set { setValue("FORM_CREATORID", value); }
        }

        public string FORM_CREATEDATE
        {
            get { return getValue("FORM_CREATEDATE").ToString(); }
            set { setValue("FORM_CREATEDATE", value); }
        }

        public string BizView_ID
        {
            get { return getValue("BizView_ID").ToString(); }
            set { setValue("BizView_ID", value); }
        }

        public string Form_Type
        {
            get { return getValue("Form_Type").ToString(); }
            set { setValue("Form_Type", value); }
        }

        public string Form_Code
        {
            get { return getValue("Form_Code").ToString(); }
            set { setValue("Form_Code", value); }
        }

        public string Form_XML
        {
            get
            {
                string strXml = "";
                // Unlike the other getters this one checks for null, so a DataSet without a
                // Form_XML column yields an empty string.
                if (getValue("Form_XML") != null)
                {
                    strXml = getValue("Form_XML").ToString();
                }
                return strXml;
            }
            set { setValue("Form_XML", value); }
        }

        public string TaskFormInfoID
        {
            get { return getValue("TaskFormInfoID").ToString(); }
            set { setValue("TaskFormInfoID", value); }
        }

        public string IsMultied
        {
            get { return getValue("IsMultied").ToString(); }
            set { setValue("IsMultied", value); }
        }

        public string BizView_NAME
        {
            get { return getValue("BizView_NAME").ToString(); }
            set { setValue("BizView_NAME", value); }
        }

        public Hashtable htIndex
        {
            get { return m_htIndex; }
        }

        public int CurRowNum
        {
            get { return m_iCurRowNum; }
            set { m_iCurRowNum = value; }
        }

        /// <summary>
        /// 获取对象的值
        /// </summary>
        /// <param name="strFieldName">对象名</param>
        /// <returns>对象的值</returns>
        private object getValue(string strFieldName)
        {
            // A missing column gives null. Any error reading an existing column, such as CurRowNum
            // out of range, gives the string "-1" instead of an exception.
            if (m_dsBase.Tables[0].Columns.Contains(strFieldName))
            {
                try
                {
                    return m_dsBase.Tables[0].Rows[m_iCurRowNum][strFieldName];
                }
                catch
                {
                    return "-1";
                }
            }
            else
                return null;
        }

        /// <summary>
        /// 设置对象值
        /// </summary>
        /// <param name="strFieldName">对象名</param>
        /// <param name="objFieldValue">值</param>
        private void setValue(string strFieldName, object objFieldValue)
        {
            // Writes to a missing column are ignored; a row position out of range throws.
            if (m_dsBase.Tables[0].Columns.Contains(strFieldName))
            {
                m_dsBase.Tables[0].Rows[m_iCurRowNum][strFieldName] = objFieldValue;
            }
        }

        /// <summary>
        /// 添加一行数据到当前编辑的DataSet中
        /// </summary>
        /// <param name="iFORM_ID">FORM_ID</param>
        /// <returns>操作成功为true,否则为false</returns>
        public bool AddNewRow(int iFORM_ID)
        {
            // Returns false and changes nothing when the ID is already indexed. Otherwise the new
            // row's FORM_ID cell stays DBNull, and CurRowNum moves to that row so the property
            // setters fill it.
            if (m_htIndex.Contains(iFORM_ID))
            {
                return false;
            }
            else
            {
                m_dsBase.Tables[0].Rows.Add(m_dsBase.Tables[0].NewRow());
                m_iCurRowNum = m_dsBase.Tables[0].Rows.Count - 1;
                m_htIndex.Add(iFORM_ID, m_iCurRowNum);
                return true;
            }
        }

        /// <summary>
        /// 删除一行数据
        /// </summary>
        /// <param name="iFieldID">FORM_ID</param>
        public void DeleteRow(int iFieldID)
        {
            if (m_htIndex.Contains(iFieldID))
            {
                // The row is found by filtering on the FORM_ID column, not through the stored
                // position. The ID must therefore also be written into the row, or drDelete[0]
                // throws.
                DataRow[] drDelete = m_dsBase.Tables[0].Select("FORM_ID=" + iFieldID);
                drDelete[0].Delete();
                m_htIndex.Remove(iFieldID);
            }
        }

        public System.Data.DataSet dsBase
        {
            get { return m_dsBase; }
        }

        public FormEntity(System.Data.DataSet baseDS)
        {
            m_dsBase = baseDS;
            m_htIndex = new Hashtable();
            // When several rows share a FORM_ID, only the first one is indexed.
            for (int i = 0; i < m_dsBase.Tables[0].Rows.Count; i++)
            {
                if (!m_htIndex.Contains(m_dsBase.Tables[0].Rows[i]["FORM_ID"]))
                {
                    m_htIndex.Add(m_dsBase.Tables[0].Rows[i]["FORM_ID"], i);
                }
            }
        }

        /// <summary>
        /// 保存前事件,整理需要保存的数据
        /// </summary>
        /// <param name="db"></param>
        /// <param name="strFieldID"></param>
        /// <param name="strClassID"></param>
        public void beforeSave(Database db, string strFieldID, string strClassID)
        {
            foreach (System.Data.DataRow dr in m_dsBase.Tables[0].Rows)
            {
                // Deleted rows are skipped because reading their current values throws.
                if (dr.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                // A DBNull or "-1" FORM_ID gets a value from Utility.getMaxPKVlaue for FORM_ID of
                // Sys_FormDef. Every other row is given strFieldID, so all such rows receive the
                // same ID.
                if (Convert.IsDBNull(dr["FORM_ID"]) || dr["FORM_ID"].ToString() == "-1")
                {
                    dr["FORM_ID"] = Utility.getMaxPKVlaue(db, "Sys_FormDef", "FORM_ID", 0);
                }
                else
                {
                    dr["FORM_ID"] = strFieldID;
                }
                dr["FormClassID"] = strClassID;
            }
        }

        /// <summary>
        /// 保存后事件，同步数据
        /// </summary>
        public void afterSave()
        {
            // Call after the database write. AcceptChanges turns added and modified rows into
            // unchanged ones and removes deleted rows from the table.
            m_dsBase.AcceptChanges();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Only the reference is dropped; any later property access fails on the null DataSet.
            m_dsBase = null;
        }
    }
}
