/*
 * Wraps the first table of a DataSet of task organ rows, one row per declaring organ, and exposes
 * the row at a cursor as string properties. A Hashtable maps each DeclareOrganID value to its row
 * position; the constructor builds it, and setting DeclareOrganID adds to it. beforeSave fills
 * defaults and keys on newly added rows only, and afterSave commits row states after the changes
 * are written. GetTaskOrganInfo looks up the statistics level, the area code and the state, city
 * and county names for an organ class.
 */
using System;
using System.Data;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using System.Collections;

namespace GALBERIX.ZHTJ.Lib.Entity.Tasks
{
    public class TaskOrgan
    {
        private DataSet m_dsBase;
        /// <summary>
        /// Keys are the DeclareOrganID cell objects themselves. Hashtable matches keys by Equals,
        /// so a lookup finds them only with a value of the same type.
        /// </summary>
        private Hashtable m_htIndex;

        private int m_iCurRowNum = 0;

        /// <summary>
        /// iCurRowNum and CurrentRowNum share m_iCurRowNum, which selects the row that all
        /// properties use.
        /// </summary>
        public int iCurRowNum
        {
            get { return m_iCurRowNum; }
            set { m_iCurRowNum = value; }
        }

        #region 自动生成
        public string TaskOrganID
        {
            get { return this.getValue("TaskOrganID").ToString(); }
            set { this.setValue("TaskOrganID", value); }
        }
        
        public string TaskInfoID
        {
            get { return this.getValue("TaskInfoID").ToString(); }
            set { this.setValue("TaskInfoID", value); }
        }
        
        public string AcceptOrganID
        {
            get { return this.getValue("AcceptOrganID").ToString(); }
            set { this.setValue("AcceptOrganID", value); }
        }
        
        public string DeclareOrganID
        {
            get { return this.getValue("DeclareOrganID").ToString(); }
            set { this.setValue("DeclareOrganID", value); }
        }
        
        /// <summary>
        /// Reads and writes the column AcceptStatusNum.
        /// </summary>
        public string AcceptStateNum
        {
            get { return this.getValue("AcceptStatusNum").ToString(); }
            set { this.setValue("AcceptStatusNum", value); }
        }

        public string HasErr
        {
            get { return this.getValue("HasErr").ToString(); }
            set { this.setValue("HasErr", value); }
        }

        public string ErrMsg
        {
            get { return this.getValue("ErrMsg").ToString(); }
            set { this.setValue("ErrMsg", value); }
        }

        public string OrganName
        {
            get { return this.getValue("OrganName").ToString(); }
            set { this.setValue("OrganName", value); }
        }
        
        public string StatLevel
        {
            get { return this.getValue("StatLevel").ToString(); }
            set { this.setValue("StatLevel", value); }
        }

        public string AdminAreaNum
        {
            get { return this.getValue("AdminAreaNum").ToString(); }
            set { this.setValue("AdminAreaNum", value); }
        }

        public string StateName
        {
            get { return this.getValue("StateName").ToString(); }
            set { this.setValue("StateName", value); }
        }

        public string CityName
        {
            get { return this.getValue("CityName").ToString(); }
            set { this.setValue("CityName", value); }
        }

        public string CountyName
        {
            get { return this.getValue("CountyName").ToString(); }
            set { this.setValue("CountyName", value); }
        }

        public string FillDescription
        {
            get { return this.getValue("FillDescription").ToString(); }
            set { this.setValue("FillDescription", value); }
        }

        public string NextAcceptOrganID
        {
            get { return this.getValue("NextAcceptOrganID").ToString(); }
            set { this.setValue("NextAcceptOrganID", value); }
        }

        public int CurrentRowNum
        {
            get { return m_iCurRowNum; }
            set { m_iCurRowNum = value; }
        }
        #endregion

        /// <summary>
        /// beforeSave sets this to 1 on added rows where it is empty.
        /// </summary>
        public string IsPublic
        {
            get { return this.getValue("IsPublic").ToString(); }
            set { this.setValue("IsPublic", value); }
        }

        /// <summary>
        /// Returns the current row's cell, or null for an unknown column. It returns the string
        /// "-1" when reading the row itself throws, for example when the cursor is past the last
        /// row or the row is deleted.
        /// </summary>
        private object getValue(string strTaskOrganName)
        {
            if (this.m_dsBase.Tables[0].Columns.Contains(strTaskOrganName))
            {
                try
                {
                    return this.m_dsBase.Tables[0].Rows[this.m_iCurRowNum][strTaskOrganName];
                }
                catch
                {
                    return "-1";
                }
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Writing DeclareOrganID also records the current row under the new value. Hashtable.Add
        /// throws ArgumentException when that value is already indexed, and by then the cell has
        /// already been changed.
        /// </summary>
        private void setValue(string strTaskOrganName, object objTaskOrganValue)
        {
            if (this.m_dsBase.Tables[0].Columns.Contains(strTaskOrganName))
            {
                this.m_dsBase.Tables[0].Rows[this.m_iCurRowNum][strTaskOrganName] = objTaskOrganValue;
                
                if (strTaskOrganName == "DeclareOrganID")
                {
                    this.m_htIndex.Add(this.m_dsBase.Tables[0].Rows[this.m_iCurRowNum]["DeclareOrganID"], m_iCurRowNum);
                }
            }
        }

        /// <summary>
        /// Refuses an organ that is already indexed; otherwise it appends an empty row and points
        /// the cursor at it. The index entry is made only when DeclareOrganID is set afterwards, so
        /// callers set it next.
        /// </summary>
        public bool AddNewRow(int iDeclareOrganID)
        {
           
            if (this.m_htIndex.Contains(iDeclareOrganID))
            {
                return false;
            }


            this.m_dsBase.Tables[0].Rows.Add(this.m_dsBase.Tables[0].NewRow());
            this.m_iCurRowNum = this.m_dsBase.Tables[0].Rows.Count - 1;

            return true;
        }

        /// <summary>
        /// Finds the row with an unquoted numeric filter, marks it deleted and removes its index
        /// entry; an id that is not indexed is ignored.
        /// </summary>
        public void DeleteRow(int iDeclareOrganID)
        {
            if (this.m_htIndex.Contains(iDeclareOrganID))
            {
                this.m_dsBase.Tables[0].Select("DeclareOrganID=" + iDeclareOrganID)[0].Delete();
                this.m_htIndex.Remove(iDeclareOrganID);
            }
        }

        public DataSet dsBase
        {
            get { return m_dsBase; }
        }

        #region 构造

        /// <summary>
        /// Indexes each row by DeclareOrganID; for a repeated id, only the position of the first
        /// row is kept.
        /// </summary>
        public TaskOrgan(DataSet baseDS)
        {
            this.m_dsBase = baseDS;
            this.m_htIndex = new Hashtable();

            for (int i = 0; i < this.m_dsBase.Tables[0].Rows.Count; i++)
            {

                if (!this.m_htIndex.Contains(this.m_dsBase.Tables[0].Rows[i]["DeclareOrganID"]))
                {
                    m_htIndex.Add(this.m_dsBase.Tables[0].Rows[i]["DeclareOrganID"], i);
                }
            }
        }
        #endregion

        #region  事件处理

        /// <summary>
        /// Only rows in the Added state are changed, so rows loaded from the database keep their
        /// values. Each added row is stamped with TaskInfoID, NextAcceptOrganID starts equal to
        /// DeclareOrganID, an empty IsPublic becomes 1, and a TaskOrganID that is null or "-1" gets
        /// a key from Utility.getMaxPKVlaue on tbTaskOrganInfo.
        /// </summary>
        public void beforeSave(Database db, string strTaskOrganID, string strTaskInfoID)
        {
            foreach (DataRow dr in this.m_dsBase.Tables[0].Rows)
            {
                if (dr.RowState == DataRowState.Added)
                {

                    //新增记录的ID
                    dr["TaskInfoID"] = strTaskInfoID;

                    dr["NextAcceptOrganID"] = dr["DeclareOrganID"];

                    // A DBNull cell converts to an empty string, so this test also covers cells
                    // never set.
                    if (dr["IsPublic"] == null || dr["IsPublic"].ToString() == "")
                    {
                        dr["IsPublic"] = 1;
                    }

                    if ((Convert.IsDBNull(dr["TaskOrganID"]) || dr["TaskOrganID"].ToString() == "-1"))
                    {
                        dr["TaskOrganID"] = Utility.getMaxPKVlaue(db, "tbTaskOrganInfo", "TaskOrganID", 0);
                    }

                }
            }
        }
        /// <summary>
        /// AcceptChanges clears the Added state, so it runs after writing; a later beforeSave then
        /// leaves these rows alone.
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

        #region  业务处理

        /// <summary>
        /// ClassDeep selects which ancestor area ids name the state, city and county. Depth 2 fills
        /// only the state, and depths 2, 3 and 4 all take the state from Class2ID. Other depths leave
        /// the names empty.
        /// </summary>
        public bool GetTaskOrganInfo(Database db, string strOrganClassID, out string StatLevelName, out string strStateName, out string strCityName, out string strCountyName, out string strAdminAreaNum)
        {
            // All outputs start empty, so a class with no matching row returns true with empty
            // values.
            StatLevelName = "";
            strStateName = "";
            strCityName = "";
            strCountyName = "";
            strAdminAreaNum = "";

            try
            {
                // Joins the organ class to its admin area through IntTarget and to its stat level
                // through StrTarget. long.Parse throws FormatException for a non-numeric id before
                // any query runs, and the catch passes that exception on.
                string strSql1 = " SELECT dbo.tbStatLevelDic.*, dbo.tbAdminAreaClass.*  FROM dbo.Sys_OrganClass " +
                                 " INNER JOIN tbAdminAreaClass ON Sys_OrganClass.IntTarget = tbAdminAreaClass.AdminAreaClassID " +
                                 " INNER JOIN tbStatLevelDic ON Sys_OrganClass.StrTarget = dbo.tbStatLevelDic.StatLevelNum " +
                                 " WHERE (dbo.Sys_OrganClass.OrganClassID = " + long.Parse(strOrganClassID).ToString() + ")";

                DataSet objOrgan = db.ExecuteDataset(strSql1);

                if (objOrgan.Tables[0].Rows.Count > 0)
                {
                    // ClassDeep, StatLevelName, AdminAreaNum and the Class2ID to Class4ID ids come
                    // from the joined tables through the * selections.
                    string strClassDeep = objOrgan.Tables[0].Rows[0]["ClassDeep"].ToString();
                    StatLevelName = objOrgan.Tables[0].Rows[0]["StatLevelName"].ToString();
                    strAdminAreaNum = objOrgan.Tables[0].Rows[0]["AdminAreaNum"].ToString();

                    switch (strClassDeep)
                    {
                        case "2":
                            strStateName = db.ExecuteScalar("SELECT AdminAreaName FROM tbAdminAreaClass WHERE (AdminAreaClassID = " + objOrgan.Tables[0].Rows[0]["Class2ID"] + ")").ToString();
                            strCityName = "";
                            strCountyName = "";
                            break;
                        case "3":
                            strStateName = db.ExecuteScalar("SELECT AdminAreaName FROM tbAdminAreaClass WHERE (AdminAreaClassID = " + objOrgan.Tables[0].Rows[0]["Class2ID"] + ")").ToString();
                            strCityName = db.ExecuteScalar("SELECT AdminAreaName FROM tbAdminAreaClass WHERE (AdminAreaClassID = " + objOrgan.Tables[0].Rows[0]["Class3ID"] + ")").ToString();
                            strCountyName = "";
                            break;
                        case "4":
                            strStateName = db.ExecuteScalar("SELECT AdminAreaName FROM tbAdminAreaClass WHERE (AdminAreaClassID = " + objOrgan.Tables[0].Rows[0]["Class2ID"] + ")").ToString();
                            strCityName = db.ExecuteScalar("SELECT AdminAreaName FROM tbAdminAreaClass WHERE (AdminAreaClassID = " + objOrgan.Tables[0].Rows[0]["Class3ID"] + ")").ToString();
                            strCountyName = db.ExecuteScalar("SELECT AdminAreaName FROM tbAdminAreaClass WHERE (AdminAreaClassID = " + objOrgan.Tables[0].Rows[0]["Class4ID"] + ")").ToString();
                            break;

                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                strStateName = "";
                strCityName = "";
                strCountyName = "";
                strAdminAreaNum = "";
                throw ex;
            }
        }


        #endregion
    }
}
