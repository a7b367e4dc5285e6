/*
 * Shows one stored record of a task form in a dialog, builds its layout from the form XML and
 * saves edits after a relation check. The constructor keeps the task, organ and record
 * identifiers. Load creates a FormPanel filtered by store key and record key, adds one
 * FormUserCtrl per Form node (as tabs when there are several), then binds auto-calculation
 * expressions read through RelationManage. Save collects the panel values, refuses a duplicate of
 * another record of the same form and merges the values into the task's table of all forms. It
 * runs FieldRelationCheck unless Ctrl and Shift are both held. After a successful submit it
 * advances the organ's task status and, on the checked path, may write a per-day log row.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using RALVAZA.Base.DataAccess;
using RALVAZA.Base.Utility;
using RALVAZA.Windows;
using RALVAZA.Windows.CSForm;
using RALVAZA.Windows.CSForm.Entity;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.Entity;
using RALVAZA.Windows.FormDesign.Controls.RunTimeNewControl;


namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    public partial class AddFormRecord : Form
    {
        /// <summary>
        /// Logged-in user, assigned only in the parameterized constructor; its OrganID is the
        /// accepting organ in SetWaitStatus and the saving organ in the log.
        /// </summary>
        WinUser user=null;
        private GALBERIX.ZHTJ.Lib.Entity.Tasks.TaskFormDef m_TaskFormDef = null;
        /// <summary>
        /// Key of the shown record; "-1" marks a new entry, which after a successful save offers to
        /// start another blank record instead of returning OK.
        /// </summary>
        private string m_FieldPKID = "";
        private string m_TaskInfoID = "";
        /// <summary>
        /// When false the Save button is hidden and a read-only notice is shown, so btnSave_Click
        /// cannot be reached from the toolbar.
        /// </summary>
        private bool m_CanBeSave = false;
        private string m_TaskOrganID = "";
        private string m_DeclareOrganID = "";
        private string m_DeclareOrganName = "";
        private string m_Title = "";
        /// <summary>
        /// Set while Ctrl and Shift are held, which the form sees first because KeyPreview is on;
        /// if both are true when Save is clicked, the save skips relation checks.
        /// </summary>
        private bool bControl = false;
        private bool bShift = false;
        /// <summary>
        /// Builds the controls only; Load reads m_TaskFormDef, which only the other constructor
        /// assigns.
        /// </summary>
        public AddFormRecord()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TaskInfoID and TaskOrganID must later parse as long in SetWaitStatus and the logging
        /// methods.
        /// </summary>
        public AddFormRecord(string TaskInfoID,
            GALBERIX.ZHTJ.Lib.Entity.Tasks.TaskFormDef taskFormDef, string FieldPKID, 
            string Title, string DeclareOrganName, bool CanBeSave, 
            string TaskOrganID, string DeclareOrganID)
        {
            InitializeComponent();
            m_TaskInfoID = TaskInfoID;
            m_TaskFormDef = taskFormDef;
            m_FieldPKID = FieldPKID;
            m_CanBeSave = CanBeSave;
            m_DeclareOrganID = DeclareOrganID;
            m_TaskOrganID = TaskOrganID;
            user = RALVAZA.Windows.Controller.LoginUser.CreateInstance();
            m_Title = Title;
            m_DeclareOrganName = DeclareOrganName;
            // Read-only mode: Save is hidden and a bold red label is appended to the toolbar in
            // its place.
            if (!m_CanBeSave)
            {
                this.btnSave.Visible = false;
                ToolStripLabel label = new ToolStripLabel("当前表单窗体只提供浏览功能，不能保存数据");
                label.DisplayStyle = ToolStripItemDisplayStyle.Text;               
                label.Font = new Font(label.Font.FontFamily, label.Font.Size, FontStyle.Bold);
                label.ForeColor = Color.Red;
                this.toolStrip1.Items.Add(label);
            }
        }


        private void btnCacel_Click(object sender, EventArgs e)
        {
            // On a modal form, setting DialogResult closes it; nothing is saved.
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Also re-run after a new entry is saved, once the old panel is disposed, to give a fresh
        /// empty form.
        /// </summary>
        private void AddFormRecord_Load(object sender, EventArgs e)
        {
            // Selects one row, e.g. store key 12 and record key 5 give " FieldFKID=12 and
            // FieldPKID=5"; the values are inserted unquoted.
            string WhereExpress = " FieldFKID=" + m_TaskFormDef.TaskFormStorePKID + " and FieldPKID=" + m_FieldPKID;
            FormPanel formPanel = new FormPanel(m_TaskFormDef.BizViewID, m_TaskFormDef.FormXML, WhereExpress);
            // btnSave_Click finds this panel again through Controls by this name.
            formPanel.Name = "FormPanel" + m_TaskFormDef.TaskFormID;
            formPanel.Location = new Point(0, 0);
            this.panel1.Controls.Add(formPanel);
            // With empty form XML the panel gets no field controls and no auto-calculation
            // binding.
            if (m_TaskFormDef.FormXML != "")
            {
                AddFillForm(formPanel, m_TaskFormDef.FormXML);
            }
        }

        /// <summary>
        /// One form is placed straight on the panel and sets its size; several become tab pages,
        /// and the panel grows to the largest Width and Height among them.
        /// </summary>
        private void AddFillForm(FormPanel panel, string FormXML)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(FormXML);
            TabControl tabControl = null;
            XmlNodeList list = doc.SelectNodes("/root/Form");
            // Tabs are used only when more than one /root/Form node exists; the loop tests the
            // same choice through tabControl being null.
            if (list != null && list.Count > 1)
            {
                tabControl = new TabControl();
                tabControl.Dock = DockStyle.Fill;
                panel.Controls.Add(tabControl);
            }
            FormUserCtrl ctrl = null;
            TabPage tabPage = null;
            // Iterates the root's children and skips any node not named Form; each Form node needs
            // numeric Width and Height children, or int.Parse throws.
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                if (node.Name != "Form") continue;
                ctrl = new FormUserCtrl();
                ctrl.ReadInfoForXmlNode(node);
                ctrl.Dock = System.Windows.Forms.DockStyle.Fill;
                if (tabControl == null)
                {
                    panel.Controls.Add(ctrl);
                    panel.Width = int.Parse(node["Width"].InnerText);
                    panel.Height = int.Parse(node["Height"].InnerText);
                }
                else
                {
                    tabPage = new TabPage();
                    if (node["Text"] != null) tabPage.Text = node["Text"].InnerText;
                    tabControl.TabPages.Add(tabPage);
                    tabPage.Controls.Add(ctrl);
                    // The panel only grows, e.g. tabs 500 and 700 wide leave it at least 700 wide.
                    if (int.Parse(node["Width"].InnerText) > panel.Width)
                    {
                        panel.Width = int.Parse(node["Width"].InnerText);
                    }
                    if (int.Parse(node["Height"].InnerText) > panel.Height)
                    {
                        panel.Height = int.Parse(node["Height"].InnerText);
                    }
                }
            }
            // Binding happens after every form control is added; if GetAutoExpression failed, it
            // passes null here.
            ArrayList autoExpressions = GetAutoExpression(this.m_TaskFormDef.TaskFormID, panel.bizView.BizViewName);
            panel.BindControlVaule(autoExpressions);
        }

        //获取自动计算关系
        private ArrayList GetAutoExpression(string TaskFormID, string TableName)
        {
            // The connection is disposed in finally, both on success and when any exception is
            // swallowed to return null.
            Database database = WinConnectionPool.getInstance();
            try
            {
                ArrayList expressions = new ArrayList();
                string whereExpress = "";
                ArrayList autoRealations = new ArrayList();
                // Fills autoRealations with RelationDef entries for this form; the out where
                // clause is not used here.
                RelationManage.CreateAutoCalRelationEntitys(database, TaskFormID, ref autoRealations, out whereExpress);
                for (int i = 0; i < autoRealations.Count; i++)
                {
                    string relation = (autoRealations[i] as RelationDef).Expression;
                    // Splits at the first '=' into result field and formula, upper-cases both and
                    // strips the current-table prefix, e.g. "cur.T1.A = cur.T1.B+cur.T1.C" on
                    // table T1 gives A and B+C. A relation without '=' makes Substring throw, so
                    // the whole list becomes null.
                    int index = relation.IndexOf("=");
                    string FieldName = relation.Substring(0, index).Trim().ToUpper().Replace("CUR." + TableName.ToUpper() + ".", "");
                    string Expression = relation.Substring(index + 1).Trim().ToUpper().Replace("CUR." + TableName.ToUpper() + ".", "");
                    AutoCalExpression ac = new AutoCalExpression();
                    ac.ResultFieldControl = new FieldControl(FieldName);
                    ac.Expression = Expression;
                    // The parameter list starts empty and nothing here fills it.
                    ac.ParamFieldControl = new ArrayList();

                    expressions.Add(ac);
                }
                return expressions;
            }
            catch { return null; }
            finally
            {
                database.Dispose();
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            Database database = null;
            try
            {
                database = WinConnectionPool.getInstance();
                string TaskFormStoreID = m_TaskFormDef.TaskFormStorePKID;
                string FormXML = m_TaskFormDef.FormXML;
                // If GetTableFieldValue returns null, the click ends without any message.
                FormPanel panel = (FormPanel)this.panel1.Controls["FormPanel" + m_TaskFormDef.TaskFormID];
                Hashtable FieldValues = panel.GetTableFieldValue();
                if (FieldValues == null) return;
                #region 判断是否已存在记录
                Hashtable htRecord = new Hashtable();
                // htRecord maps each stored record key of this form to a hashtable of that
                // record's field values.
                RelationManage.GetFormRecordHashTable(database, m_TaskInfoID, m_TaskFormDef.TaskFormID, true, out htRecord);
                if (htRecord != null)
                {
                    foreach (object Key in htRecord.Keys)
                    {
                        // Skips the record being edited, so re-saving it unchanged is not reported
                        // as a duplicate.
                        if (Key != "" && Key.ToString() != m_FieldPKID)
                        {
                            int count = 0;
                            Hashtable htTemp = htRecord[Key] as Hashtable;
                            // A duplicate needs every panel value to equal the stored one after
                            // conversion to the stored value's type; the first mismatch stops this
                            // record. E.g. with 3 fields, three matches reach count 3 and abort
                            // the save.
                            foreach (object k in FieldValues.Keys)
                            {
                                count++;
                                try
                                {
                                    // A failed conversion or a field missing from the stored
                                    // record is ignored and comparison goes on, but if that was
                                    // the last field no duplicate is reported.
                                    object value = Convert.ChangeType(FieldValues[k], htTemp[k].GetType());
                                    if (!value.Equals(htTemp[k]))//值类型的对比
                                    {
                                        break;
                                    }
                                    else if (count == FieldValues.Count)
                                    {
                                        MessageBox.Show("您所试图保存的记录已存在,请勿重复添加!", "提示", MessageBoxButtons.OK);
                                        return;
                                    }
                                }
                                catch (Exception exx)
                                {
                                    string s = exx.ToString();
                                }
                            }
                        }
                    }
                }
                // The current values go under an empty record key, as this form's single record
                // for the check.
                Hashtable htTemp1 = new Hashtable();
                htTemp1.Add("", FieldValues);

                #endregion 

                Hashtable hsAllTemp = new Hashtable();
                // hsAllTemp holds every form of the task keyed by form ID; this form's entry is
                // replaced by the unsaved values, so the check sees what will be stored.
                RelationManage.GetHashTable(database, m_TaskInfoID, true, out hsAllTemp);
                if (hsAllTemp.Contains(m_TaskFormDef.TaskFormID))
                {
                    hsAllTemp[m_TaskFormDef.TaskFormID] = htTemp1;
                }
                else
                {
                    hsAllTemp.Add(m_TaskFormDef.TaskFormID, htTemp1);
                }
                
                // The forced path asks for confirmation, skips FieldRelationCheck and does not
                // call WriteLogInfo.
                if (bControl == true && bShift == true)
                {
                    bControl = false;
                    bShift = false;
                    if (MessageBox.Show("强制保存时将不检测逻辑关系，您确认是否继续？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        // FieldFKID ties the row to the form store before the panel submits it.
                        panel.SetFieldValue("FieldFKID", m_TaskFormDef.TaskFormStorePKID);
                        panel.SubmitBtn_Click(sender, e);
                        // The status update and follow-up run only when SubmitBtn_Click reports a
                        // saved result.
                        if (panel.SavedResult)
                        {
                            SetWaitStatus();
                            if (m_FieldPKID == "-1")
                            {
                                if (MessageBox.Show("保存成功，是否继续录入下一条记录？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    // Only the named FormPanel is disposed here; Load then adds a
                                    // fresh one, and its null arguments are ignored.
                                    this.panel1.Controls["FormPanel" + m_TaskFormDef.TaskFormID].Dispose();
                                    AddFormRecord_Load(null, null);

                                }
                                else
                                {
                                    this.Close();
                                }
                            }
                            else
                            {
                                MessageBox.Show("保存成功!", "提示", MessageBoxButtons.OK);
                                this.DialogResult = DialogResult.OK;
                                this.Close();
                            }
                        }
                    }
                }
                else
                {
                    // Cleared on this path as well, so the next click starts with neither key
                    // flagged.
                    bControl = false;
                    bShift = false;
                    string Memo = "";
                    FieldRelationCheck fieldRelationCheck = new FieldRelationCheck();
                    // A false result shows Memo and stops before anything is written.
                    bool YesOrNo = fieldRelationCheck.CheckTaskRelation(hsAllTemp, m_TaskInfoID, m_Title, m_DeclareOrganName, m_TaskFormDef.TaskFormID, out Memo);
                    if (!YesOrNo)
                    {
                        MessageBox.Show(Memo, "提示", MessageBoxButtons.OK);
                        return;
                    }
                    else
                    {
                        // 警告与错误在勾稽检查窗口中列出；有错误(类型 2)的关系不成立时不保存
                        if (!fieldRelationCheck.CheckResult()) return;
                        panel.SetFieldValue("FieldFKID", m_TaskFormDef.TaskFormStorePKID);
                        panel.SubmitBtn_Click(sender, e);
                        if (panel.SavedResult)
                        {
                            SetWaitStatus();
                            // The status update comes before the log; a logging failure only shows
                            // a message and leaves the saved data in place.
                            WriteLogInfo();
                            if (m_FieldPKID == "-1")
                            {
                                if (MessageBox.Show("保存成功，是否继续录入下一条记录？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                                {
                                    //restore form defaulit value
                                    foreach (Control ctrl in this.panel1.Controls)
                                    {
                                        ctrl.Dispose();
                                    }
                                    // Every child of panel1 is disposed, not just the FormPanel,
                                    // before Load rebuilds an empty entry form.
                                    AddFormRecord_Load(null, null);
                                }
                                else
                                {
                                    this.Close();
                                }
                            }
                            else
                            {
                                MessageBox.Show("保存成功!", "提示", MessageBoxButtons.OK);
                                // On a modal dialog this closes it with OK.
                                this.DialogResult = DialogResult.OK;
                            }
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Errors from any step end up here, including those from SetWaitStatus, which has
                // no catch of its own.
                MessageBox.Show("保存失败：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (database != null) database.Dispose();
            }
        }

        private void AddFormRecord_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyUp clears these flags, and btnSave_Click resets both after reading them.
            if (e.KeyCode == Keys.ControlKey)
            {
                bControl = true;
            }
            if (e.KeyCode == Keys.ShiftKey)
            {
                bShift = true;
            }
        }

        private void AddFormRecord_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ControlKey)
            {
                bControl = false;
            }
            if (e.KeyCode == Keys.ShiftKey)
            {
                bShift = false;
            }
        }

        /// <summary>
        /// 本单位接收的任务保存了数据：申报单位的任务状态由已发布改为待上报，已退回的改为重新上报；
        /// 下一接收单位按任务的报送方式（AbstracTask 的接收规则）：直报(1)为任务的管理单位，逐级上报为本单位的上级单位（最高一级时为其本身）
        /// </summary>
        private void SetWaitStatus()
        {
            Database database = WinConnectionPool.getInstance();
            try
            {
                // The provider kind goes to every GetSqlParameterArray call, with values and names
                // given in matching order.
                EDataBaseType kind = RALVAZA.SystemFrame.DB.Kind(database);
                // Rows[0] expects the task row to exist; TaskInfoID must parse as long.
                System.Data.DataRow task = database.ExecuteDataset("SELECT SendTypeID, ManageOrganID FROM tbTaskInfo WHERE TaskInfoID = @TaskInfoID",
                    RALVAZA.SystemFrame.ReflectionHelper.GetSqlParameterArray(new object[] { long.Parse(m_TaskInfoID) }, new string[] { "TaskInfoID" }, kind)).Tables[0].Rows[0];
                // The user's organ row supplies ClassDeep and the ClassNID columns read below.
                System.Data.DataRow organ = database.ExecuteDataset("SELECT * FROM Sys_OrganClass WHERE OrganClassID = @OrganID",
                    RALVAZA.SystemFrame.ReflectionHelper.GetSqlParameterArray(new object[] { user.OrganID }, new string[] { "OrganID" }, kind)).Tables[0].Rows[0];
                // When SendTypeID is "1", the next receiver is ManageOrganID; otherwise it is the
                // Class(ClassDeep-1)ID column, floored at Class1ID. E.g. ClassDeep 3 reads
                // Class2ID, while ClassDeep 1 reads Class1ID.
                int next = Convert.ToInt32(task["SendTypeID"].ToString() == "1" ? task["ManageOrganID"] : organ["Class" + Math.Max(Convert.ToInt32(organ["ClassDeep"]) - 1, 1) + "ID"]);
                // Each (old, new) pair runs as its own UPDATE and changes this organ's row only if
                // it holds the old status; since 4 is not 5, at most one of the two changes it.
                foreach (int[] status in new int[][] { new int[] { 2, 4 }, new int[] { 5, 6 } })
                    database.ExecuteNonQuery("UPDATE tbTaskOrganInfo SET AcceptStatusNum = @NewStatus, NextAcceptOrganID = @NextAcceptOrganID WHERE TaskOrganID = @TaskOrganID AND AcceptOrganID = @AcceptOrganID AND AcceptStatusNum = @OldStatus",
                        RALVAZA.SystemFrame.ReflectionHelper.GetSqlParameterArray(new object[] { status[1], next, long.Parse(m_TaskOrganID), user.OrganID, status[0] },
                            new string[] { "NewStatus", "NextAcceptOrganID", "TaskOrganID", "AcceptOrganID", "OldStatus" }, kind));
            }
            finally
            {
                // Exceptions are not caught here; they reach btnSave_Click after the connection is
                // disposed.
                database.Dispose();
            }
        }

        /// <summary>
        /// 记录修改、保存日志
        /// </summary>
        private void WriteLogInfo()
        {
            if (user.OrganID.ToString() != m_DeclareOrganID)//本级单位直接保存数据时不做记录
            {
                // IDs are compared as strings, and only one log row per organ, task and day is
                // written.
                if (!CheckLogExist(user.OrganID.ToString(), m_TaskOrganID))//当天不存在记录时插入修改、保存日志
                {
                    Database database = null;
                    try
                    {
                        database = WinConnectionPool.getInstance();
                        string sqlText = "";

                        // The two statements differ only in bracketing the Memo column for the
                        // non-SqlClient provider.
                        if (database.lnIsSqlClient)
                        {
                            sqlText = "insert into tbTaskLogInfo(TaskLogNum,SaveDateTime,SaveOrganID,Memo,TaskOrganID) values({0},'{1}',{2},'{3}',{4})";
                        }
                        else
                        {
                            sqlText = "insert into tbTaskLogInfo(TaskLogNum,SaveDateTime,SaveOrganID,[Memo],TaskOrganID) values({0},'{1}',{2},'{3}',{4})";
                        }

                        // The next log key comes from the utility, scoped by the user's organ.
                        string TaskLogNum = RALVAZA.Base.Utility.Utility.getMaxPKVlaue(database, "tbTaskLogInfo", "TaskLogNum", user.OrganID);
                        // Current local date and time, as text in the culture's default format.
                        string CurDateTime = System.DateTime.Now.ToString();

                        // string.Format puts the values into the text; TaskOrganID is parsed as
                        // long first, so a non-numeric value throws into the catch.
                        database.ExecuteNonQuery(string.Format(sqlText, TaskLogNum, CurDateTime, user.OrganID, "修改填报数据", long.Parse(m_TaskOrganID)));
                    }
                    catch(Exception err)
                    {
                        MessageBox.Show("记录日志失败！", "提示", MessageBoxButtons.OK);
                    }
                    finally
                    {
                        if (database != null) database.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// 查找当天是否已存在保存数据的操作
        /// </summary>
        /// <param name="SaveOrganID"></param>
        /// <param name="TaskOrganID"></param>
        /// <returns></returns>
        private bool CheckLogExist(string SaveOrganID, string TaskOrganID)
        {
            Database database = null;
            try
            {
                database = WinConnectionPool.getInstance();
                string sqlText = "";

                if (database.lnIsSqlClient)
                {
                    // SQL Server compares against today's date as yyyy-mm-dd text, other providers
                    // use Date(); a row counts only on an exact match.
                    sqlText = "select count(*) from tbTaskLogInfo where SaveDateTime = CONVERT(char(10), GETDATE(), 20) and SaveOrganID={0} and TaskOrganID={1}";
                }
                else
                {
                    sqlText = "select count(*) from tbTaskLogInfo where SaveDateTime = Date() and SaveOrganID={0} and TaskOrganID={1}";
                }

                // Both IDs must parse as long; a parse or query error falls to the catch and
                // returns false, so WriteLogInfo then inserts.
                object result = database.ExecuteScalar(string.Format(sqlText, long.Parse(SaveOrganID), long.Parse(TaskOrganID)));

                // A null scalar counts as no existing row.
                if (result != null)
                {
                    if (int.Parse(result.ToString()) > 0)
                    {
                        return true;//存在当天数据
                    }
                    else
                    {
                        return false;//不存在
                    }
                }
                else
                {
                    return false;
                }
            }
            catch(Exception err)
            {
                return false;
            }
            finally
            {
                if (database != null) database.Dispose();
            }
        }

        private void AddFormRecord_FormClosing(object sender, FormClosingEventArgs e)
        {

        }
    }
}
