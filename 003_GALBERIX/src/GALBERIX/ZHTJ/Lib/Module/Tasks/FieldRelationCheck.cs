/*
 * Evaluates relation expressions against filled-in field values and shows the failures in a text
 * window. Each Check method fetches relation definitions through RelationManage and passes them,
 * with a field Hashtable, to CheckExpression. CheckExpression substitutes field values into each
 * upper-cased expression and evaluates it. A failure adds the relation's Message to alWarns (type
 * 1) or to alErrs (type 2, which also clears Result). PrintMessages appends both lists to the rich
 * text box and to sb. Callers run a check, then call CheckResult, which shows the window only when
 * text was written, or read StrResult.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using RALVAZA.Windows.Controller;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Expr;

namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    public class FieldRelationCheck : Form
    {
        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.ComponentModel.IContainer components = null;

        #region 属性及其私有变量
        /// <summary>
        /// Becomes true only after CheckResult has shown the window.
        /// </summary>
        public bool ISShowForm = false;

        /// <summary>
        /// Cleared by any type 2 failure and never set back to true, so it covers every check run
        /// on this instance.
        /// </summary>
        private bool Result = true;
        private Database db = null;

        /// <summary>
        /// Accumulates the same report as the text box across all checks.
        /// </summary>
        private StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Both lists are recreated at the start of each public check method, so each report lists
        /// only that run's messages.
        /// </summary>
        private System.Collections.ArrayList alWarns = null;
        private System.Collections.ArrayList alErrs = null;

        public Dictionary<string, string> dic_Warning = new Dictionary<string, string>();
        public Dictionary<string, string> dic_Error = new Dictionary<string, string>();  
        #endregion

        #region 构造函数
        public FieldRelationCheck()
        {
            InitializeComponent();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(506, 478);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            // 
            // FieldRelationCheck
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(506, 478);
            this.Controls.Add(this.richTextBox1);
            this.Name = "FieldRelationCheck";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "关系式检查结果";
            this.ResumeLayout(false);
        }

        #region 主函数及其涉及到的私有函数
        private bool CheckExpression(Hashtable Fields, ArrayList Relations)
        {            
            bool bBRight = true;

            // Relations is expected to hold RelationDef items; Fields maps upper-case field names
            // to their values.
            foreach (RelationDef r in Relations)
            {
                bool bIsContainsNull = false;

                // A relation tied to a previous task also sees that task's values. Fields is
                // merged first, so current values win on equal keys.
                if (r.PreTaskInfoID != 0)
                {
                    Hashtable hasTableFields = new Hashtable();
                    AppendHashTable(ref hasTableFields, Fields);

                    Hashtable hsPreTaskData = new Hashtable();
                    Hashtable hsPreTable = new Hashtable();
                    RelationManage.GetHashTable(db, r.PreTaskInfoID.ToString(), false, out hsPreTaskData);
                    // Only the first form of the first table in the previous task's data is used,
                    // since both loops break after one entry.
                    foreach (object TableNumKey in hsPreTaskData.Keys)
                    {
                        Hashtable eachTable = hsPreTaskData[TableNumKey] as Hashtable;
                        foreach (object FormIDKey in eachTable.Keys)
                        {
                            hsPreTable = eachTable[FormIDKey] as Hashtable;
                            break;
                        }
                        break;
                    }
                    AppendHashTable(ref hasTableFields, hsPreTable);

                    string exp = r.Expression.ToUpper();
                    foreach (object key in hasTableFields.Keys)
                    {
                        object strRFieldName = key;
                        // Keys are matched as plain substrings of the upper-cased expression, so
                        // only upper-case keys can be replaced.
                        if (exp.Contains(strRFieldName.ToString()))
                        {
                            // In this branch an empty value is replaced with nothing and flagged.
                            // So ISEMPTY(FIELD) becomes ISEMPTY(), which evaluates to "True".
                            if (hasTableFields[strRFieldName] == null || hasTableFields[strRFieldName].ToString() == null || hasTableFields[strRFieldName].ToString() == "")
                            {
                                bIsContainsNull = true;
                                exp = exp.Replace(strRFieldName.ToString(), "");
                            }
                            else
                            {
                                exp = exp.Replace(strRFieldName.ToString(), hasTableFields[strRFieldName].ToString());
                            }
                        }
                    }

                    object checkResult = CheckEmpty(exp);
                    if (checkResult.ToString() == "")
                    {
                        // For an ordinary expression with any empty field, the relation is skipped
                        // and counts as neither a warning nor an error.
                        if (!bIsContainsNull)
                        {
                            checkResult = Expression.ComputeExpression(exp);
                        }
                        else
                        { continue; }
                    }

                    // Anything other than the text "True" is a failure. For example, "A+B=C" with
                    // A=1, B=2, C=4 becomes "1+2=4".
                    if (checkResult.ToString() != "True")
                    {
                        // Type 1 adds a warning and type 2 adds an error. A failure of any other
                        // type only makes the method return false.
                        if (r.RelationTypeNum == 1)
                        {
                            alWarns.Add(r.Message);
                        }

                        if (r.RelationTypeNum == 2)
                        {
                            alErrs.Add(r.Message);
                            Result = false;
                        }
                        bBRight = false;
                    }
                }
                else
                {
                    string exp = r.Expression.ToUpper();
                    foreach (object key in Fields.Keys)
                    {
                        object strRFieldName = key;
                        if (exp.Contains(strRFieldName.ToString()))
                        {
                            if (Fields[strRFieldName] == null || Fields[strRFieldName].ToString() == null || Fields[strRFieldName].ToString() == "")
                            {
                                // Here an empty value becomes "0", so arithmetic still computes.
                                // ISEMPTY(FIELD) then reads ISEMPTY(0), which gives "False".
                                exp = exp.Replace(strRFieldName.ToString(), "0");
                            }
                            else
                            {
                                exp = exp.Replace(strRFieldName.ToString(), Fields[strRFieldName].ToString());
                            }
                        }
                    }

                    object checkResult = CheckEmpty(exp);
                    if (checkResult.ToString() == "")
                    {
                        // bIsContainsNull is not set in this branch, so an ordinary expression is
                        // always computed.
                        if (!bIsContainsNull)
                        {
                            checkResult = Expression.ComputeExpression(exp);
                        }
                        else
                        { continue; }
                    }

                    if (checkResult.ToString() != "True")
                    {
                        if (r.RelationTypeNum == 1)
                        {
                            alWarns.Add(r.Message);
                        }

                        if (r.RelationTypeNum == 2)
                        {
                            alErrs.Add(r.Message);
                            Result = false;
                        }
                        bBRight = false;
                    }
                }
            }
            return bBRight;
        }

        /// <summary>
        /// 验证关系式中ISEMPTY(X)的情况
        /// </summary>
        private object CheckEmpty(string strExpression)
        {
            // Handles only expressions that start with ISEMPTY or ISNOTEMPTY. The argument is the
            // text between the first "(" and the first ")". For example, "ISEMPTY( )" has argument
            // " ", which trims to empty, so the result is "True".
            if (strExpression.Trim().ToUpper().StartsWith("ISEMPTY"))
            {
                int begin = strExpression.IndexOf("(");
                int end = strExpression.IndexOf(")");
                string strValue = strExpression.Substring(begin + 1, end - begin - 1);
                if (strValue.Trim() == "")
                {
                    return "True";
                }
                else
                {
                    return "False";
                }
            }
            else if (strExpression.Trim().ToUpper().StartsWith("ISNOTEMPTY"))
            {
                int begin = strExpression.IndexOf("(");
                int end = strExpression.IndexOf(")");
                string strValue = strExpression.Substring(begin + 1, end - begin - 1);
                if (strValue.Trim() != "")
                {
                    return "True";
                }
                else
                {
                    return "False";
                }
            }
            else
            {
                // An empty string tells CheckExpression to compute the expression itself.
                return "";
            }
        }

        /// <summary>
        /// 对传入的字段列值参与验证
        /// </summary>
        /// <param name="hsFields">当前填报数据信息,包括自定义表和标准表</param>
        /// <param name="TaskInfoID">当前任务编码ID</param>
        /// <param name="Title">当前任务名称</param>
        /// <param name="DeclareOrganName">当前申报机构名称</param>
        /// <param name="TaskFormID">当前验证获取传入的表编码ID</param>
        /// <param name="strErrMsg">如果出现异常,此处进行记录</param>
        public bool CheckTaskRelation(Hashtable hsFields, string TaskInfoID, string Title, string DeclareOrganName, string TaskFormID, out string strErrMsg)
        {
            // hsFields maps a form ID to a Hashtable keyed by table number, whose values are
            // field-value Hashtables.
            strErrMsg = "";
            alWarns = new ArrayList();
            alErrs = new ArrayList();

            try
            {
                db = WinConnectionPool.getInstance(LoginUser.CreateInstance().DbConnString);
                Hashtable hsTmpFields = new Hashtable();

                //获取到当前传入的表ID编码(将其放置到hsFields[?]中即可验证当前的表)
                Hashtable curFormFields = hsFields[TaskFormID] as Hashtable;
                Hashtable realCurFormFieldsContent = new Hashtable();
                // Only the first table entry of the requested form is checked. If TaskFormID is
                // absent, curFormFields is null and the exception path returns false.
                foreach (object FormIDKey in curFormFields.Keys)
                {
                    realCurFormFieldsContent = curFormFields[FormIDKey] as Hashtable;
                    break;
                }


                // hsTmpFields collects the first table entry of every form; when keys repeat, the
                // first value wins.
                foreach (object FormIDKey in hsFields.Keys)
                {
                    Hashtable curTableNumFields = hsFields[FormIDKey] as Hashtable;
                    foreach (object TableNumKey in curTableNumFields.Keys)
                    {
                        Hashtable curTableRealContentFields = curTableNumFields[TableNumKey] as Hashtable;
                        AppendHashTable(ref hsTmpFields, curTableRealContentFields);
                        break;
                    }
                }

                ArrayList alRelations = new ArrayList();
                bool result0 = RelationManage.CreateCustomFormFieldRelationEntitys(db,TaskInfoID, TaskFormID, ref alRelations,out strErrMsg);
                if (result0)
                {
                    if (alRelations != null && alRelations.Count > 0)
                    {
                        this.CheckExpression(realCurFormFieldsContent, alRelations);
                    }
                }

                // The method returns true whenever no exception occurs, even if relations failed;
                // the outcome is read through CheckResult or StrResult.
                if (alWarns.Count > 0 || alErrs.Count > 0)
                {
                    PrintMessages(Title, DeclareOrganName);
                }

                //All done!
                return true;

            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// 只进行表间关系校验,而不采用table+record+field的方法校验
        /// </summary>
        public bool CheckTaskTableRelation(Hashtable hsFields, string TaskInfoID, string Title, string DeclareOrganName, out string strErrMsg)
        {
            strErrMsg = "";
            alWarns = new ArrayList();
            alErrs = new ArrayList();
            ArrayList alRelations = new ArrayList();

            try
            {
                db = WinConnectionPool.getInstance(LoginUser.CreateInstance().DbConnString);

                // Table-level relations are checked against hsFields exactly as given, with no
                // form or table nesting unpacked.
                bool result0 = RelationManage.CreateCustomTableFieldRelationEntitys(db, TaskInfoID, ref alRelations, out strErrMsg);
                if (result0)
                {
                    if (alRelations != null && alRelations.Count > 0)
                    {
                        // This result is not used; the method still returns true unless an
                        // exception occurs.
                        result0 = this.CheckExpression(hsFields, alRelations);
                    }
                }

                if (alWarns.Count > 0 || alErrs.Count > 0)
                {
                    PrintMessages(Title, DeclareOrganName);
                }

                //All done!
                return true;

            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }
        }

        /// <summary>
        /// 检查关系校验是否正确
        /// </summary>
        /// <param name="hsFields">需要校验的数据信息</param>
        /// <param name="TaskInfoID">任务编码</param>
        /// <param name="Title">任务名称</param>
        /// <param name="DeclareOrganID">申报机构编码</param>
        /// <param name="DeclareOrganName">申报机构名称</param>
        /// <param name="alErrRecords">关系校验错误后,错误的类别统计信息</param>
        /// <param name="strErrMsg">出错后,相关出错信息</param>
        public bool CheckCustomTaskRelation(Hashtable hsFields, string TaskInfoID, string Title, string DeclareOrganID, string DeclareOrganName, out ArrayList alErrRecords, out string strErrMsg)
        {
            strErrMsg = "";
            alWarns = new ArrayList();
            alErrs = new ArrayList();
            alErrRecords = new ArrayList();
            bool bCheckFormFieldResult = true;
            bool bCheckFormResult = true;
            bool bCheckCusotmFormResult = true;
            try
            {
                db = WinConnectionPool.getInstance(LoginUser.CreateInstance().DbConnString);
                Hashtable hsTmpFields = new Hashtable();
                // For each form, every table entry is checked separately against that form's
                // relations, and each failing entry adds an ErrRecord. All entries are also merged
                // into hsTmpFields, where the first key wins.
                foreach (object FormIDKey in hsFields.Keys)
                {
                    string curFormIDKey = FormIDKey.ToString();
                    Hashtable curTableNumFields = hsFields[FormIDKey] as Hashtable;
                    foreach (object TableNumKey in curTableNumFields.Keys)
                    {
                        Hashtable curTableRealContentFields = curTableNumFields[TableNumKey] as Hashtable;
                        AppendHashTable(ref hsTmpFields, curTableRealContentFields);


                        ArrayList alRelations = new ArrayList();
                        // Relations are fetched again for each table entry of the same form.
                        bool result = RelationManage.CreateCustomFormFieldRelationEntitys(db, TaskInfoID, curFormIDKey, ref alRelations,out strErrMsg);
                        if (result)
                        {
                            if (alRelations != null && alRelations.Count > 0)
                            {
                                if (!this.CheckExpression(curTableRealContentFields, alRelations))
                                {
                                    ErrRecord errdata = new ErrRecord();
                                    errdata.FormID = FormIDKey.ToString();
                                    errdata.FieldPKID = TableNumKey.ToString();
                                    errdata.DeclareOrganID = DeclareOrganID;
                                    errdata.TaskInfoID = TaskInfoID;
                                    alErrRecords.Add(errdata);
                                }
                            }
                        }
                    }
                    // Stays true only while no ErrRecord has been added in any form so far.
                    bCheckFormFieldResult = alErrRecords.Count > 0 ? false : true;
                }
                ArrayList alRelations2 = new ArrayList();
                bool result1 = RelationManage.CreateCustomTableFieldRelationEntitys(db,TaskInfoID, ref alRelations2, out strErrMsg);
                if (result1)
                {
                    if (alRelations2 != null && alRelations2.Count > 0)
                    {
                        // Table-level and record-level relations run on the merged values. Their
                        // outcomes reach the report and Result, but not the return value.
                        result1 = this.CheckExpression(hsTmpFields, alRelations2);
                    }
                }               
                ArrayList alCustomRelations = new ArrayList();
                bool result2 = RelationManage.CreateCustomRecordFieldRelationEntitys(db, TaskInfoID, ref alCustomRelations, out strErrMsg);
                if (result2)
                {
                    if (alCustomRelations != null && alCustomRelations.Count > 0)
                    {
                        result2 = this.CheckExpression(hsTmpFields, alCustomRelations);
                    }
                }

                if (alWarns.Count > 0 || alErrs.Count > 0)
                {
         
                    PrintMessages(Title, DeclareOrganName);                    
                }
                // The other two flags keep their initial true, so this returns false only when
                // some table entry failed its form relations, or on an exception.
                return bCheckFormFieldResult && bCheckFormResult != false && bCheckCusotmFormResult;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.ToString();
                return false;
            }
        }
        #endregion

        #region 公共方法
        public bool CheckResult()
        {
            // With no report text the form is disposed, so this instance cannot be shown
            // afterwards. Otherwise it is shown modally, and ISShowForm is set once it closes.
            if (richTextBox1.Text == "")
            {
                this.Dispose();
            }
            else
            {
                this.ShowDialog();
                ISShowForm = true;
            }

            return Result;
        }

        public string StrResult
        { 
            get
            {
                return sb.ToString();
            }
        }

        /// <summary>
        /// Clears only the visible text; sb and Result keep their content.
        /// </summary>
        public void RefleshResult()
        {
            this.richTextBox1.Text = "";
        }
        #endregion

        private void AppendHashTable(ref Hashtable MainHashTable, Hashtable SubHashTable)
        {
            // Adds only keys missing from MainHashTable, so earlier values win. A null table on
            // either side leaves everything unchanged.
            if (MainHashTable != null && SubHashTable != null)
            {
                foreach (object key in SubHashTable.Keys)
                {
                    if (!MainHashTable.Contains(key))
                    {
                        MainHashTable.Add(key, SubHashTable[key]);
                    }
                }
            }
        }

        private void PrintMessages(string Title, string DeclareOrganName)
        {
            // Messages are numbered from 1 within each list. The text box gets a trailing blank
            // line that sb does not.
            richTextBox1.AppendText("任务名称：" + Title + "\r\n");
            richTextBox1.AppendText("申报机构：" + DeclareOrganName + "\r\n");
            if (alWarns.Count > 0)
            {
                richTextBox1.AppendText("警告信息：" + "\r\n");
                for (int i = 0; i < alWarns.Count; i++)
                {
                    richTextBox1.AppendText((i + 1).ToString() + "." + alWarns[i].ToString() + "\r\n");
                }
            }
            if (alErrs.Count > 0)
            {
                richTextBox1.AppendText("错误信息：" + "\r\n");
                for (int i = 0; i < alErrs.Count; i++)
                {
                    richTextBox1.AppendText((i + 1).ToString() + "." + alErrs[i].ToString() + "\r\n");
                }
            }
            richTextBox1.AppendText("\r\n");

            sb.AppendLine("任务名称：" + Title);
            sb.AppendLine("申报机构：" + DeclareOrganName);
            if (alWarns.Count > 0)
            {
                sb.AppendLine("警告信息：");
                for (int i = 0; i < alWarns.Count; i++)
                {
                    sb.AppendLine((i + 1).ToString() + "." + alWarns[i].ToString());
                }
            }
            if (alErrs.Count > 0)
            {
                sb.AppendLine("错误信息：");
                for (int i = 0; i < alErrs.Count; i++)
                {
                    sb.AppendLine((i + 1).ToString() + "." + alErrs[i].ToString());
                }
            }
        }

    }
}
