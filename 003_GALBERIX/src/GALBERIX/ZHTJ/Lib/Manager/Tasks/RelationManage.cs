/*
 * Loads check-relation definitions and stored report field values for a task from the database.
 * Each Create...Entitys method runs one or two parameterised selects over a relation table, turns
 * every row into a RelationDef and fills a caller-supplied list, reporting errors through a bool
 * and a message instead of throwing. The GetHashTable overloads walk the task's forms, pull
 * DataField names from each form's XML through GetFieldFormXML and GetNodeFromXML, then let
 * SetFormFieldHashTable read the stored rows and key each value as CUR. or OLD. plus the
 * upper-cased table name and field name. They return form id → record key → field key → value,
 * while GetFormRecordHashTable returns one form's record table directly.
 */
using System;
using System.Data;
using RALVAZA.Base.DataAccess;
using System.Collections;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using System.Xml;
using RALVAZA.Expr;
using RALVAZA.SystemFrame;
namespace GALBERIX.ZHTJ.Lib.Manager.Tasks
{
    public class RelationManage
    {
        /// <summary>
        /// 表间勾稽验证的关系定义
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TaskInfoID"></param>
        /// <param name="TaskFormID"></param>
        /// <param name="FormRelations"></param>
        /// <param name="strErrMsg"></param>
        /// <returns>成功 True 失败 False</returns>
        public static bool CreateFormFieldRelationEntitys(Database db, string TaskInfoID, string TaskFormID, ref ArrayList FormRelations, out string strErrMsg)
        {
            // strErrMsg stays empty on success; on failure it holds the full exception text, stack
            // trace included.
            strErrMsg = "";
            // A null list is replaced with a new one and a supplied list is emptied, so the list
            // never mixes this call's rows with earlier contents.
            if (FormRelations == null)
            {
                FormRelations = new ArrayList();
            }
            FormRelations.Clear();
            try
            {

                // IsAutoCalculate<>1 leaves out the assignment relations that
                // CreateAutoCalRelationEntitys loads; under SQL comparison rules, a row whose
                // IsAutoCalculate is NULL is left out as well.
                const string sSql = "select * from tbFormFieldRelation where TaskInfoID=@TaskInfoID and TaskFormID=@TaskFormID and IsAutoCalculate<>1";

                // Values and parameter names are passed as two arrays in matching order, so
                // TaskInfoID binds to @TaskInfoID and TaskFormID binds to @TaskFormID.
                System.Data.DataSet c = db.ExecuteDataset(sSql, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskInfoID, TaskFormID }, new string[] { "TaskInfoID", "TaskFormID" }, DB.DbType));

                RelationDef oRelationDef;
                // Tables[0] is the single result set; every row becomes one RelationDef, and an
                // empty result leaves the list empty while still returning true.
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    // Numeric columns go through ToString and int.Parse. A NULL column becomes an
                    // empty string, which makes int.Parse throw; the catch turns that into a false
                    // return, and the rows parsed before it stay in the list.
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskFormID = int.Parse(dr["TaskFormID"].ToString());
                    oRelationDef.TaskInfoID = int.Parse(dr["TaskInfoID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    oRelationDef.IsAutoCalculate = int.Parse(dr["IsAutoCalculate"].ToString());
                    // Rows are appended in the order the database returns them, and the query has
                    // no ORDER BY.
                    FormRelations.Add(oRelationDef);
                }
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }

        }
        /// <summary>
        /// 表间自定义勾稽验证的关系定义
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TaskInfoID"></param>
        /// <param name="TaskFormID"></param>
        /// <param name="FormRelations"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static bool CreateCustomFormFieldRelationEntitys(Database db, string TaskInfoID, string TaskFormID, ref ArrayList FormRelations, out string strErrMsg)
        {
            strErrMsg = "";
            if (FormRelations == null)
            {
                FormRelations = new ArrayList();
            }
            FormRelations.Clear();
            try
            {
                // Provincial relations are matched on the form id alone, unlike
                // CreateFormFieldRelationEntitys, so rows from any task that shares this
                // TaskFormID are included.
                const string sSql = "select * from tbFormFieldRelation where TaskFormID=@TaskFormID and IsAutoCalculate<>1";
                //省定义的勾稽关系
                System.Data.DataSet c = db.ExecuteDataset(sSql, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskFormID }, new string[] { "TaskFormID" }, DB.DbType));
                RelationDef oRelationDef;
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    // TaskInfoID is not copied for these provincial rows, while the custom rows
                    // below do set it.
                    oRelationDef.TaskFormID = int.Parse(dr["TaskFormID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    oRelationDef.IsAutoCalculate = int.Parse(dr["IsAutoCalculate"].ToString());
                    FormRelations.Add(oRelationDef);
                }
                // Custom relations are appended after the provincial ones and filtered on both
                // task and form, so the list holds provincial rows first and custom rows second.
                const string sSql1 = "select * from tbCustomFormFieldRelation where TaskInfoID=@TaskInfoID and TaskFormID=@TaskFormID and IsAutoCalculate<>1";
                
                //自定义的勾稽关系
                c = db.ExecuteDataset(sSql1, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskInfoID ,TaskFormID}, new string[] { "TaskInfoID","TaskFormID" }, DB.DbType));
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskFormID = int.Parse(dr["TaskFormID"].ToString());
                    oRelationDef.TaskInfoID = int.Parse(dr["TaskInfoID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    oRelationDef.IsAutoCalculate = int.Parse(dr["IsAutoCalculate"].ToString());
                    FormRelations.Add(oRelationDef);
                }
                // True needs both queries to succeed; an error in the second returns false with
                // the provincial rows already in the list.
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }

        }
        /// <summary>
        /// 表内验证关系定义
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TaskInfoID"></param>
        /// <param name="FormRelations"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static bool CreateTableFieldRelationEntitys(Database db, string TaskInfoID, ref ArrayList FormRelations, out string strErrMsg)
        {
            strErrMsg = "";
            if (FormRelations == null)
            {
                FormRelations = new ArrayList();
            }
            FormRelations.Clear();
            try
            {
                // Within-table relations are selected by task only: there is no form or
                // IsAutoCalculate filter, and TaskFormID and IsAutoCalculate are not set on these
                // RelationDefs.
                const string sSql = "select * from tbTableFieldRelation where TaskInfoID=@TaskInfoID";

                System.Data.DataSet c = db.ExecuteDataset(sSql, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskInfoID }, new string[] { "TaskInfoID"}, DB.DbType));
                RelationDef oRelationDef;
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskInfoID = int.Parse(dr["TaskInfoID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    FormRelations.Add(oRelationDef);
                }
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// 表内验证关系定义带有自定义表内关系
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TaskInfoID"></param>
        /// <param name="FormRelations"></param>
        /// <param name="strErrMsg"></param>
        /// <returns></returns>
        public static bool CreateCustomTableFieldRelationEntitys(Database db, string TaskInfoID, ref ArrayList FormRelations, out string strErrMsg)
        {
            strErrMsg = "";
            if (FormRelations == null)
            {
                FormRelations = new ArrayList();
            }
            FormRelations.Clear();
            try
            {
                // This is the same provincial load as CreateTableFieldRelationEntitys. The
                // tbCustomTableFieldRelation rows for the same task are then appended after it.
                const string sSql = "select * from tbTableFieldRelation where TaskInfoID=@TaskInfoID";
                //省定义的勾稽关系
                System.Data.DataSet c = db.ExecuteDataset(sSql, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskInfoID }, new string[] { "TaskInfoID" }, DB.DbType));
                RelationDef oRelationDef;
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskInfoID = int.Parse(dr["TaskInfoID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    FormRelations.Add(oRelationDef);
                }
                //自定义的勾稽关系
                const string sSql1 = "select * from tbCustomTableFieldRelation where TaskInfoID=@TaskInfoID";
                c = db.ExecuteDataset(sSql1, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskInfoID }, new string[] { "TaskInfoID" }, DB.DbType));
                // Custom rows map the same columns as the provincial rows, so both tables must
                // carry RelationNum, RelationTypeNum and TaskInfoID values that parse as int.
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskInfoID = int.Parse(dr["TaskInfoID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    FormRelations.Add(oRelationDef);
                }
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// 表记录验证关系定义(当期表间,任务内验证关系)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TaskInfoID"></param>
        /// <param name="FormRelations"></param>
        public static bool CreateRecordFieldRelationEntitys(Database db, string TaskInfoID, ref ArrayList FormRelations, out string strErrMsg)
        {
            strErrMsg = "";
            if (FormRelations == null)
            {
                FormRelations = new ArrayList();
            }
            FormRelations.Clear();
            try
            {
                // Record relations are selected by task only, with no form filter.
                const string sSql = "select * from tbRecordFieldRelation where TaskInfoID = @TaskInfoID";
                System.Data.DataSet c = db.ExecuteDataset(sSql, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskInfoID }, new string[] { "TaskInfoID" }, DB.DbType));

                RelationDef oRelationDef;
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskInfoID = int.Parse(dr["TaskInfoID"].ToString());
                    // PreTaskInfoID is required on every row: a NULL there makes int.Parse throw,
                    // and the whole load returns false.
                    oRelationDef.PreTaskInfoID = int.Parse(dr["PreTaskInfoID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    FormRelations.Add(oRelationDef);
                }
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// 表记录验证关系定义(当期表间,任务内验证关系和自定义表间勾稽关系)
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TaskInfoID"></param>
        /// <param name="FormRelations"></param>
        public static bool CreateCustomRecordFieldRelationEntitys(Database db, string TaskInfoID, ref ArrayList FormRelations, out string strErrMsg)
        {
            strErrMsg = "";
            if (FormRelations == null)
            {
                FormRelations = new ArrayList();
            }
            FormRelations.Clear();
            try
            {
                // Provincial rows from tbRecordFieldRelation come first, then the
                // tbCustomRecordFieldRelation rows for the same task; both tables must give a
                // parseable PreTaskInfoID.
                const string sSql = "select * from tbRecordFieldRelation where TaskInfoID = @TaskInfoID";
                //省定义的勾稽关系
                System.Data.DataSet c = db.ExecuteDataset(sSql, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskInfoID }, new string[] { "TaskInfoID" }, DB.DbType));

                RelationDef oRelationDef;
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskInfoID = int.Parse(dr["TaskInfoID"].ToString());
                    oRelationDef.PreTaskInfoID = int.Parse(dr["PreTaskInfoID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    FormRelations.Add(oRelationDef);
                }
                //自定义的勾稽关系
                const string sSql1 = "select * from tbCustomRecordFieldRelation where TaskInfoID=@TaskInfoID";
                c = db.ExecuteDataset(sSql1, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskInfoID }, new string[] { "TaskInfoID" }, DB.DbType));

                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskInfoID = int.Parse(dr["TaskInfoID"].ToString());
                    oRelationDef.PreTaskInfoID = int.Parse(dr["PreTaskInfoID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    FormRelations.Add(oRelationDef);
                }
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }
        }
        /// <summary>
        /// 表间赋值关系定义
        /// </summary>
        /// <param name="db"></param>
        /// <param name="TaskFormID"></param>
        /// <param name="FormRelations"></param>
        /// <param name="strErrMsg"></param>
        public static bool CreateAutoCalRelationEntitys(Database db, string TaskFormID, ref ArrayList FormRelations, out string strErrMsg)
        {
            strErrMsg = "";
            if (FormRelations == null)
            {
                FormRelations = new ArrayList();
            }
            FormRelations.Clear();
            try
            {
                // Only assignment relations (IsAutoCalculate = 1) for this form are loaded,
                // whatever the task. This is the complement of the <>1 filter in the check
                // loaders, except for NULL values, which neither filter picks up.
                const string sSql = "select * from tbFormFieldRelation where   TaskFormID = @TaskFormID and IsAutoCalculate = 1";
                System.Data.DataSet c = db.ExecuteDataset(sSql, ReflectionHelper.GetSqlParameterArray(
                    new object[] { TaskFormID}, new string[] { "TaskFormID" }, DB.DbType));
                RelationDef oRelationDef;
                foreach (DataRow dr in c.Tables[0].Rows)
                {
                    oRelationDef = new RelationDef();
                    oRelationDef.RelationNum = int.Parse(dr["RelationNum"].ToString());
                    oRelationDef.RelationName = dr["RelationName"].ToString();
                    oRelationDef.Message = dr["Message"].ToString();
                    oRelationDef.Expression = dr["Expression"].ToString();
                    oRelationDef.RelationTypeNum = int.Parse(dr["RelationTypeNum"].ToString());
                    oRelationDef.TaskFormID = int.Parse(dr["TaskFormID"].ToString());
                    oRelationDef.ChiExpression = dr["ChiExpression"].ToString();
                    oRelationDef.IsAutoCalculate = int.Parse(dr["IsAutoCalculate"].ToString());
                    FormRelations.Add(oRelationDef);
                }
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }

        }
        /// <summary>
        /// 获取任务内报表中字段(不区分机构)
        /// </summary>
        /// <param name="strTaskInfoID"></param>
        /// <returns></returns>
        public static void GetHashTable(Database db, string strTaskInfoID, bool IsCurRecord, out Hashtable HashTable)
        {
            FormEntity oRowEntity;
            string strDoc = "";
            // The result maps FORM_ID to a record table, which maps record key to field key to
            // value; when the task has no form data set, the result is an empty table.
            HashTable = new Hashtable();
            TaskDataManage.CreateTaskFormEntity(db, strTaskInfoID, out oRowEntity, out strDoc);
            // With no form data set nothing is read, and the caller gets the empty table created
            // above.
            if (oRowEntity.dsBase != null)
            {
                Hashtable FormFieldHashTable;
                ArrayList alFieldNames;
                int iFormID;
                foreach (DataRow dr in oRowEntity.dsBase.Tables[0].Rows)
                {
                    // Fresh tables are made per form, because SetFormFieldHashTable returns
                    // through out and each form's table is stored separately in HashTable.
                    FormFieldHashTable = new Hashtable();
                    FormFieldHashTable.Clear();

                    alFieldNames = new ArrayList();
                    alFieldNames.Clear();
                    // FORM_ID must parse as an int; exceptions in this method are not caught and
                    // reach the caller.
                    iFormID = int.Parse(dr["FORM_ID"].ToString());
                    // The one entity serves every form: CurRowNum is assigned from htIndex for
                    // this form id before Form_XML, BizView_NAME, TaskFormInfoID and FORM_ID are
                    // read below.
                    oRowEntity.CurRowNum = int.Parse(oRowEntity.htIndex[iFormID].ToString());
                    // Malformed Form_XML makes LoadXml throw an XmlException, which propagates out
                    // of this method.
                    GetFieldFormXML(oRowEntity.Form_XML, out alFieldNames);
                    // A form whose XML has no non-empty DataField entries is left out of the
                    // result entirely.
                    if (alFieldNames.Count > 0)
                    {
                        // This overload passes "0" as DeclareOrganID, so the storage subquery
                        // matches the task-organisation row whose DeclareOrganID is 0.
                        SetFormFieldHashTable(db, oRowEntity.BizView_NAME, IsCurRecord, oRowEntity.TaskFormInfoID, "0", alFieldNames, out FormFieldHashTable);
                        // When two dsBase rows give the same FORM_ID, the first form's table is
                        // kept and later ones are dropped.
                        if (!HashTable.Contains(oRowEntity.FORM_ID))
                        {
                            // The key is the entity's FORM_ID property, not the iFormID parsed
                            // from dr.
                            HashTable.Add(oRowEntity.FORM_ID, FormFieldHashTable);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取任务内特定报表中字段(不区分机构)
        /// </summary>
        /// <param name="strTaskInfoID"></param>
        /// <returns></returns>
        public static void GetFormRecordHashTable(Database db, string strTaskInfoID, string strTaskFormInfoID, bool IsCurRecord, out Hashtable HashTable)
        {
            FormEntity oRowEntity;
            string strDoc = "";
            // Unlike GetHashTable, the result is a single form's record table (record key → field
            // key → value), not one keyed by form id; it stays empty when no row matches
            // strTaskFormInfoID.
            HashTable = new Hashtable();
            TaskDataManage.CreateTaskFormEntity(db, strTaskInfoID, out oRowEntity, out strDoc);
            if (oRowEntity.dsBase != null)
            {
                int iFormID;
                Hashtable FormFieldHashTable;
                ArrayList alFieldNames;
                foreach (DataRow dr in oRowEntity.dsBase.Tables[0].Rows)
                {
                    iFormID = int.Parse(dr["FORM_ID"].ToString());
                    // The match compares the parsed FORM_ID back as text, so an strTaskFormInfoID
                    // of "07" never matches form 7, while "7" does.
                    if (iFormID.ToString() == strTaskFormInfoID)
                    {
                        FormFieldHashTable = new Hashtable();
                        FormFieldHashTable.Clear();

                        alFieldNames = new ArrayList();
                        alFieldNames.Clear();

                        // CurRowNum is set for the matched form before its XML, view name and
                        // TaskFormInfoID are read.
                        oRowEntity.CurRowNum = int.Parse(oRowEntity.htIndex[iFormID].ToString());
                        GetFieldFormXML(oRowEntity.Form_XML, out alFieldNames);
                        if (alFieldNames.Count > 0)
                        {
                            SetFormFieldHashTable(db, oRowEntity.BizView_NAME, IsCurRecord, oRowEntity.TaskFormInfoID, "0", alFieldNames, out FormFieldHashTable);
                            if (!HashTable.Contains(oRowEntity.FORM_ID))
                            {
                                // HashTable is replaced by this form's record table instead of
                                // receiving an entry under FORM_ID, so the caller sees record keys
                                // at the top level.
                                HashTable = FormFieldHashTable;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取任务内报表中字段(通过字典表取得需要医院的子表，如果没有字典表则取得申报机构的表)
        /// </summary>
        /// <param name="strTaskInfoID"></param>
        /// <returns></returns>
        public static void GetHashTable(Database db, string strTaskInfoID, string strDeclareOrganID, bool IsCurRecord, out Hashtable HashTable)
        {
            FormEntity oRowEntity;
            string strDoc = "";
            // This walk matches the organisation-free overload, but stored rows are looked up for
            // strDeclareOrganID, and forms tied to a dictionary table get extra keys.
            HashTable = new Hashtable();
            TaskDataManage.CreateTaskFormEntity(db, strTaskInfoID, out oRowEntity, out strDoc);
            if (oRowEntity.dsBase != null)
            {
                Hashtable FormFieldHashTable;
                ArrayList alFieldNames;
                int iFormID;
                string strSql;
                object Obj;
                foreach (DataRow dr in oRowEntity.dsBase.Tables[0].Rows)
                {
                    // Created per form, so that a form whose dictionary lookup returns nothing
                    // still gets an empty table added under its FORM_ID below.
                    FormFieldHashTable = new Hashtable();
                    FormFieldHashTable.Clear();

                    alFieldNames = new ArrayList();
                    alFieldNames.Clear();
                    iFormID = int.Parse(dr["FORM_ID"].ToString());
                    // htIndex gives the entity position for this form id, and it is set before the
                    // form properties below are read.
                    oRowEntity.CurRowNum = int.Parse(oRowEntity.htIndex[iFormID].ToString());
                    GetFieldFormXML(oRowEntity.Form_XML, out alFieldNames);
                    if (alFieldNames.Count > 0)
                    {
                        // A Dic_ID other than "0" takes the dictionary path. Among the fields of
                        // the view named BizView_NAME, it finds the alias of the one whose
                        // LKBizTable_ID equals Dic_ID.
                        if (dr["Dic_ID"].ToString() != "0")
                        {
                            // The view name has its single quotes doubled before going into the
                            // quoted literal; Dic_ID is placed unquoted into a numeric comparison.
                            strSql =
                                string.Format(@"select Sys_BizViewFieldDef.AliasName
from Sys_BizViewTableDef
left join Sys_BizViewFieldDef
on Sys_BizViewTableDef.BizTable_ID=Sys_BizViewFieldDef.BizTable_ID
where Sys_BizViewTableDef.BizView_AliasName='{0}'
 and Sys_BizViewFieldDef.LKBizTable_ID ={1} "
                                    , dr["BizView_NAME"].ToString().Replace("'", "''"), dr["Dic_ID"]);
                            // Only the single returned value is used, as the column name that
                            // holds each stored row's dictionary code.
                            Obj = db.ExecuteScalar(strSql);
                            if (Obj != null)
                            {
                                // The alias is passed as strDic, and SetFormFieldHashTable reads
                                // that column from each stored row to build the extra
                                // dictionary-qualified keys.
                                SetFormFieldHashTable(db, oRowEntity.BizView_NAME, IsCurRecord, oRowEntity.TaskFormInfoID, strDeclareOrganID, alFieldNames, Obj.ToString(), out FormFieldHashTable);
                            }
                        }
                        else
                        {
                            // A form without a dictionary uses the plain overload with the
                            // caller's organisation id.
                            SetFormFieldHashTable(db, oRowEntity.BizView_NAME, IsCurRecord, oRowEntity.TaskFormInfoID, strDeclareOrganID, alFieldNames, out FormFieldHashTable);
                        }
                        // Duplicate FORM_IDs keep the first form's table, as in the other
                        // overload.
                        if (!HashTable.Contains(oRowEntity.FORM_ID))
                        {
                            HashTable.Add(oRowEntity.FORM_ID, FormFieldHashTable);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 获取实际报表中数据
        /// </summary>
        /// <param name="strDeclareOrganID"></param>
        /// <param name="alFieldNames"></param>
        /// <param name="dtFormField"></param>
        /// <param name="htFieldReportData"></param>
        private static void SetFormFieldHashTable(Database db, string strTableName, bool IsCurRecord, string strTaskFormInfoID, string DeclareOrganID, ArrayList altFieldNames, out Hashtable FormFieldHashTable)
        {
            // Reads every stored row for this task form and organisation and returns record key
            // (FIELDPKID text) → field key → value. The field key is "CUR." or "OLD.", then the
            // upper-cased table name, then the field name; for example, table bizA, field F1 and
            // IsCurRecord true give "CUR.BIZA.F1".
            FormFieldHashTable = new Hashtable();

            // {0} takes the table or view name. The subquery finds the storage id that links this
            // task form to the declaring organisation, and every row whose fieldFKID equals it is
            // returned.
            string sSql = @"select * from {0} where fieldFKID =(SELECT tbTaskOrganFormInfo.TaskFormStorePKID
FROM ((tbTaskFormInfo 
 INNER JOIN tbTaskOrganFormInfo ON tbTaskFormInfo.TaskFormInfoID = tbTaskOrganFormInfo.TaskFormInfoID) 
 INNER JOIN tbTaskOrganInfo ON tbTaskOrganFormInfo.TaskOrganID = tbTaskOrganInfo.TaskOrganID) 
 WHERE (tbTaskOrganFormInfo.TaskFormInfoID = @TaskFormInfoID) AND (tbTaskOrganInfo.DeclareOrganID = @DeclareOrganID))";
            // The table name goes in through string.Format, while the two ids are bound as
            // parameters; query errors are not caught here.
            DataSet oDs = db.ExecuteDataset(string.Format(sSql, strTableName), ReflectionHelper.GetSqlParameterArray(
                new object[] { strTaskFormInfoID, DeclareOrganID }, new string[] { "TaskFormInfoID", "DeclareOrganID" }, DB.DbType));

            Hashtable FieldHashTable;
            int i;
            string strKey;
            // With no stored rows, the else branch still returns one placeholder record, so
            // callers find the expected field keys, each with a null value.
            if (oDs.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in oDs.Tables[0].Rows)
                {
                    // Each stored row gets its own field table, which is added below under that
                    // row's FIELDPKID.
                    FieldHashTable = new Hashtable();
                    if (altFieldNames.Count > 0)
                    {
                        // For each field name, IsCurRecord picks the key prefix: CUR. when true,
                        // OLD. otherwise.
                        for (i = 0; i < altFieldNames.Count; i++)
                        {
                            if (IsCurRecord)
                            {
                                if (!FormFieldHashTable.Contains("CUR." + strTableName.ToUpper() + "." + altFieldNames[i].ToString()))
                                {
                                    // Field names arrive upper-cased and de-duplicated from
                                    // GetFieldFormXML; this guard also keeps Hashtable.Add from
                                    // throwing if a name repeats anyway.
                                    if (!FieldHashTable.Contains("CUR." + strTableName.ToUpper() + "." + altFieldNames[i].ToString()))
                                    {
                                        // The value comes from the row's column of the same name,
                                        // so a field named in the form XML but missing from the
                                        // table makes the DataRow indexer throw.
                                        FieldHashTable.Add("CUR." + strTableName.ToUpper() + "." + altFieldNames[i].ToString(), dr[altFieldNames[i].ToString()]);
                                    }
                                }
                            }
                            else
                            {
                                // The OLD branch has no per-row duplicate guard, so it depends on
                                // the unique names that GetFieldFormXML produces; a repeated name
                                // would make Add throw.
                                if (!FormFieldHashTable.Contains("OLD." + strTableName.ToUpper() + "." + altFieldNames[i].ToString()))
                                    FieldHashTable.Add("OLD." + strTableName.ToUpper() + "." + altFieldNames[i].ToString(), dr[altFieldNames[i].ToString()]);
                            }
                        }
                    }
                    // FIELDPKID text is the record key, so two stored rows with the same FIELDPKID
                    // would make Add throw.
                    FormFieldHashTable.Add(dr["FIELDPKID"].ToString(), FieldHashTable);
                }
            }
            else
            {
                // The placeholder record has the same field keys as a real row, each mapped to
                // null.
                FieldHashTable = new Hashtable();
                if (altFieldNames.Count > 0)
                {
                    for (i = 0; i < altFieldNames.Count; i++)
                    {
                        if (IsCurRecord)
                        {
                            strKey = "CUR." + strTableName.ToUpper() + "." + altFieldNames[i].ToString();
                            if (!FormFieldHashTable.Contains(strKey))
                            {
                                if (!FieldHashTable.Contains(strKey))
                                    FieldHashTable.Add(strKey, null);
                            }
                        }
                        else
                        {
                            if (!FormFieldHashTable.Contains("OLD." + strTableName.ToUpper() + "." + altFieldNames[i].ToString()))
                                FieldHashTable.Add("OLD." + strTableName.ToUpper() + "." + altFieldNames[i].ToString(), null);
                        }
                    }
                }

                // The placeholder is stored under an empty-string record key. For one current
                // field the result looks like { "" → { "CUR.BIZA.F1" → null } }.
                FormFieldHashTable.Add("", FieldHashTable);
            }
        }
        /// <summary>
        /// 获取实际报表中数据(特定机构)
        /// </summary>
        /// <param name="strDeclareOrganID"></param>
        /// <param name="alFieldNames"></param>
        /// <param name="dtFormField"></param>
        /// <param name="htFieldReportData"></param>
        private static void SetFormFieldHashTable(Database db, string strTableName, bool IsCurRecord, string strTaskFormInfoID, string DeclareOrganID, ArrayList altFieldNames, string strDic, out Hashtable FormFieldHashTable)
        {
            // This works like the overload above, except that for current records each field also
            // gets a second key built from the row's value in column strDic, so strDic must name a
            // column of the selected rows.
            FormFieldHashTable = new Hashtable();

            string sSql = @"select * from {0} where fieldFKID =(SELECT tbTaskOrganFormInfo.TaskFormStorePKID
FROM ((tbTaskFormInfo 
 INNER JOIN tbTaskOrganFormInfo ON tbTaskFormInfo.TaskFormInfoID = tbTaskOrganFormInfo.TaskFormInfoID) 
 INNER JOIN tbTaskOrganInfo ON tbTaskOrganFormInfo.TaskOrganID = tbTaskOrganInfo.TaskOrganID) 
 WHERE (tbTaskOrganFormInfo.TaskFormInfoID = @TaskFormInfoID) AND (tbTaskOrganInfo.DeclareOrganID = @DeclareOrganID))";
            DataSet oDs = db.ExecuteDataset(string.Format(sSql, strTableName), ReflectionHelper.GetSqlParameterArray(
                new object[] { strTaskFormInfoID, DeclareOrganID }, new string[] { "TaskFormInfoID", "DeclareOrganID" }, DB.DbType));

            Hashtable FieldHashTable;
            int i;
            string strKey;

            if (oDs.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in oDs.Tables[0].Rows)
                {
                    FieldHashTable = new Hashtable();
                    if (altFieldNames.Count > 0)
                    {
                        for (i = 0; i < altFieldNames.Count; i++)
                        {
                            if (IsCurRecord)
                            {
                                if (!FormFieldHashTable.Contains("CUR." + strTableName.ToUpper() + "." + altFieldNames[i].ToString()))
                                {
                                    if (!FieldHashTable.Contains("CUR." + strTableName.ToUpper() + "." + altFieldNames[i].ToString()))
                                    {
                                        FieldHashTable.Add("CUR." + strTableName.ToUpper() + "." + altFieldNames[i].ToString(), dr[altFieldNames[i].ToString()]);
                                        // The second key is "CUR.", the strDic column value as
                                        // stored (not upper-cased), then the table and the field.
                                        // For example, code H01, table bizA and field F1 give
                                        // "CUR.H01.BIZA.F1"; a NULL code concatenates as empty and
                                        // gives "CUR..BIZA.F1".
                                        FieldHashTable.Add("CUR." + dr[strDic] + "." + strTableName.ToUpper() + "." + altFieldNames[i].ToString(), dr[altFieldNames[i].ToString()]);
                                    }
                                }
                            }
                            else
                            {
                                // OLD records get only the plain key, with no dictionary-qualified
                                // one.
                                if (!FormFieldHashTable.Contains("OLD." + strTableName.ToUpper() + "." + altFieldNames[i].ToString()))
                                    FieldHashTable.Add("OLD." + strTableName.ToUpper() + "." + altFieldNames[i].ToString(), dr[altFieldNames[i].ToString()]);
                            }
                        }
                    }
                    // Records are keyed by FIELDPKID text, exactly as in the other overload.
                    FormFieldHashTable.Add(dr["FIELDPKID"].ToString(), FieldHashTable);
                }
            }
            else
            {
                // The empty-result placeholder carries only the plain keys, because there is no
                // row to read a dictionary code from.
                FieldHashTable = new Hashtable();
                if (altFieldNames.Count > 0)
                {
                    for (i = 0; i < altFieldNames.Count; i++)
                    {
                        if (IsCurRecord)
                        {
                            strKey = "CUR." + strTableName.ToUpper() + "." + altFieldNames[i].ToString();
                            if (!FormFieldHashTable.Contains(strKey))
                            {
                                if (!FieldHashTable.Contains(strKey))
                                    FieldHashTable.Add(strKey, null);
                            }
                        }
                        else
                        {
                            if (!FormFieldHashTable.Contains("OLD." + strTableName.ToUpper() + "." + altFieldNames[i].ToString()))
                                FieldHashTable.Add("OLD." + strTableName.ToUpper() + "." + altFieldNames[i].ToString(), null);
                        }
                    }
                }

                FormFieldHashTable.Add("", FieldHashTable);
            }
        }

        /// <summary>
        /// 获取XML中的节点(递归)
        /// </summary>
        /// <param name="alNodes"></param>
        /// <param name="node"></param>
        private static void GetNodeFromXML(ref ArrayList alNodes, XmlNode node, string NodeName)
        {
            // Depth-first walk in document order that appends every descendant of node named
            // NodeName. It also descends into matching nodes, so a DataField nested inside another
            // DataField is collected too; node itself is never tested.
            if (alNodes == null)
            {
                // A null list is created here, so the first call may pass null; the recursive
                // calls then share that one list through ref.
                alNodes = new ArrayList();
            }

            foreach (XmlNode child in node.ChildNodes)
            {
                // The name comparison is exact and case-sensitive, and it uses the qualified name,
                // including any namespace prefix.
                if (child.Name == NodeName)
                {
                    alNodes.Add(child);
                }
                if (child.ChildNodes.Count > 0)
                {
                    // The same list is passed down, so matches from every depth land in one list
                    // in document order.
                    GetNodeFromXML(ref alNodes, child, NodeName);
                }
            }
        }

        /// <summary>
        /// 获取XML中字段定义
        /// </summary>
        /// <param name="nd"></param>
        /// <returns></returns>
        private static void GetFieldFormXML(string strXml, out ArrayList altFieldNames)
        {
            // Collects the distinct, upper-cased, non-empty inner texts of all DataField elements
            // below each /root/Form element. For example, a Form holding DataField "amt" twice and
            // "Amt" once yields the single name "AMT".
            altFieldNames = new ArrayList();
            XmlDocument oXmlDoc = new XmlDocument();
            // LoadXml throws on malformed text, and the exception is not caught here.
            oXmlDoc.LoadXml(strXml);
            // Only Form elements directly under a document element named root are read; any other
            // root name yields no fields.
            XmlNodeList oXmlNodeList = oXmlDoc.SelectNodes("/root/Form");
            ArrayList alNodes;
            int n;
            XmlNode DataFieldNode;
            foreach (XmlNode nd in oXmlNodeList)
            {
                // A new node list is made for each Form element, while the field names from all
                // Forms accumulate in altFieldNames.
                alNodes = new ArrayList();
                GetNodeFromXML(ref alNodes, nd, "DataField");
                if (alNodes.Count > 0)
                {
                    for (n = 0; n < alNodes.Count; n++)
                    {
                        DataFieldNode = alNodes[n] as XmlNode;
                        // InnerText joins all descendant text, so a DataField with child elements
                        // contributes their text combined, and an empty one is skipped.
                        if (DataFieldNode.InnerText != "")
                        {
                            // Duplicates are checked after upper-casing, which keeps the first
                            // occurrence, so the list order follows first appearance in the
                            // document.
                            if (!altFieldNames.Contains(DataFieldNode.InnerText.ToUpper()))
                            {
                                altFieldNames.Add(DataFieldNode.InnerText.ToUpper());
                            }
                        }
                    }
                }
            }
        }
    }
}
