/*
 * Lists send types, every form, and the login organization's subordinate organizations, then
 * publishes a task for the checked forms and organizations. Publishing runs in one transaction on
 * one pooled connection. It builds a Task and a TaskOrgan dataset, then inserts the task row, one
 * form row per checked form, one organization row per checked organization, and one
 * organization-form row for each organization and form pair, followed by a version row. Keys come
 * from NewKey. A failure at any step rolls everything back; success calls afterSave and refreshes
 * the navigation tree. Item supplies the list entries here and in CheckConditionForm.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using RALVAZA.Base.DataAccess;
using RALVAZA.SystemFrame;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataAccess;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Module.ClassTree.Functions;

namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    /// <summary>
    /// 任务向导：在选中的任务分类下新建并发布一个任务
    /// 经 Task、TaskFormDef、TaskOrgan 写入任务(tbTaskInfo，状态2 已发布)、任务报表(tbTaskFormInfo)、各申报单位(tbTaskOrganInfo，由本单位接收)、
    /// 各申报单位的任务报表(tbTaskOrganFormInfo，其 TaskFormStorePKID 为报表数据行的 FieldFKID)和任务版本(tbVersion)
    /// </summary>
    public class TaskGuidForm : AbstractDataWindow
    {
        /// <summary>
        /// Stays empty when the node carries no TreeNodeInfo row; the task is then saved with class
        /// ID "0".
        /// </summary>
        private string m_TaskClassID = "";
        private TextBox txtTitle = new TextBox();
        private DateTimePicker dtpEndDate = new DateTimePicker();
        private NumericUpDown nudYear = new NumericUpDown();
        private NumericUpDown nudMonth = new NumericUpDown();
        private ComboBox cbxSendType = new ComboBox();
        private CheckedListBox clbForms = new CheckedListBox();
        private CheckedListBox clbOrgans = new CheckedListBox();
        private Button btnOK = new Button();
        private Label lblMsg = new Label();

        /// <param name="node">选中的任务分类节点</param>
        public TaskGuidForm(TreeNode node)
        {
            // The first column of the node's row is taken as the class ID.
            if (node != null && node.Tag is TreeNodeInfo && ((TreeNodeInfo)node.Tag).NodeRow != null)
                m_TaskClassID = ((TreeNodeInfo)node.Tag).NodeRow[0].ToString();
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.Text = "任务向导";
            this.ClientSize = new Size(640, 460);
            int y = 12;
            AddRow("任务名称", txtTitle, ref y);
            AddRow("截止日期", dtpEndDate, ref y);
            nudYear.Maximum = 9999; nudYear.Value = DateTime.Today.Year;
            nudMonth.Minimum = 1; nudMonth.Maximum = 12; nudMonth.Value = DateTime.Today.Month;
            AddRow("统计年份", nudYear, ref y);
            AddRow("统计月份", nudMonth, ref y);
            cbxSendType.DropDownStyle = ComboBoxStyle.DropDownList;
            AddRow("报送方式", cbxSendType, ref y);
            AddLabel(this, "任务报表", 12, y); AddLabel(this, "申报单位", 330, y);
            clbForms.SetBounds(12, y + 20, 300, 250);
            clbOrgans.SetBounds(330, y + 20, 298, 250);
            clbForms.CheckOnClick = clbOrgans.CheckOnClick = true;
            btnOK.Text = "发布任务";
            btnOK.SetBounds(540, y + 280, 88, 26);
            btnOK.Click += new EventHandler(btnOK_Click);
            lblMsg.SetBounds(12, y + 285, 500, 20);
            this.Controls.AddRange(new Control[] { clbForms, clbOrgans, btnOK, lblMsg });
            this.Load += new EventHandler(TaskGuidForm_Load);
        }

        /// <summary>
        /// Places the label and the control on one line at y, then moves y down 30 pixels for the
        /// next row.
        /// </summary>
        private void AddRow(string text, Control ctrl, ref int y)
        {
            AddLabel(this, text, 12, y);
            ctrl.SetBounds(100, y, 250, 22);
            this.Controls.Add(ctrl);
            y += 30;
        }

        internal static void AddLabel(Control parent, string text, int x, int y)
        {
            Label lbl = new Label();
            lbl.Text = text;
            lbl.AutoSize = true;
            // The label sits 3 pixels lower than the row's top edge.
            lbl.Location = new Point(x, y + 3);
            parent.Controls.Add(lbl);
        }

        private void TaskGuidForm_Load(object sender, EventArgs e)
        {
            Database db = WinConnectionPool.getInstance();
            // kind is passed to every parameter-array call so the parameters match this database
            // type.
            EDataBaseType kind = DB.Kind(db);
            try
            {
                cbxSendType.DisplayMember = "SendTypeName";
                cbxSendType.ValueMember = "SendTypeID";
                cbxSendType.DataSource = db.ExecuteDataset("select SendTypeID, SendTypeName from tbTaskSendTypeDic order by SendTypeID").Tables[0];
                foreach (DataRow dr in db.ExecuteDataset("select FORM_ID, FORM_NAME from Sys_FormDef order by FORM_ID").Tables[0].Rows)
                    clbForms.Items.Add(new Item(dr["FORM_ID"].ToString(), dr["FORM_NAME"].ToString(), null));
                // 本单位及其下级单位
                int organID = LoginUser.CreateInstance().OrganID;
                // Looks up ClassDeep for the login organization's own Sys_OrganClass row.
                DataTable deep = db.ExecuteDataset("select ClassDeep from Sys_OrganClass where OrganClassID = @OrganClassID",
                    ReflectionHelper.GetSqlParameterArray(new object[] { organID }, new string[] { "OrganClassID" }, kind)).Tables[0];
                if (deep.Rows.Count > 0)
                {
                    // The depth picks the column name. Example: ClassDeep 2 gives "Class2ID =
                    // @OrganClassID", which lists every organization whose Class2ID is the login
                    // organization. Only the integer from Convert.ToInt32 is formatted into the
                    // SQL. With no depth row the list stays empty, and publishing is refused.
                    string sql = string.Format("select OrganClassID, ClassName from Sys_OrganClass where Class{0}ID = @OrganClassID order by OrganClassID", Convert.ToInt32(deep.Rows[0][0]));
                    foreach (DataRow dr in db.ExecuteDataset(sql, ReflectionHelper.GetSqlParameterArray(new object[] { organID }, new string[] { "OrganClassID" }, kind)).Tables[0].Rows)
                        clbOrgans.Items.Add(new Item(dr["OrganClassID"].ToString(), dr["ClassName"].ToString(), null));
                }
            }
            finally
            {
                db.Dispose();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            if (txtTitle.Text.Trim() == "" || clbForms.CheckedItems.Count == 0 || clbOrgans.CheckedItems.Count == 0)
            {
                MessageBox.Show("请输入任务名称，并选择任务报表和申报单位！", "提示", MessageBoxButtons.OK);
                return;
            }
            Database db = WinConnectionPool.getInstance();
            int organID = LoginUser.CreateInstance().OrganID;
            EDataBaseType kind = DB.Kind(db);
            try
            {
                // Every statement until Commit belongs to this transaction.
                db.BeginTran();
                // 任务
                Task task = new Task();
                // Each key comes from NewKey for its own table and column, scoped by the login
                // organization.
                task.TaskInfoID = NewKey(db, "tbTaskInfo", "TaskInfoID", organID).ToString();
                task.TaskName = txtTitle.Text.Trim();
                task.TaskEndDate = dtpEndDate.Value.Date;
                task.TaskCreateTime = DateTime.Today;
                task.TaskCreator = LoginUser.CreateInstance().UserShowName;
                // With no send type selected, "0" is stored.
                task.TaskSendTypeID = cbxSendType.SelectedValue == null ? "0" : cbxSendType.SelectedValue.ToString();
                task.TaskStatusNum = "2";
                task.TaskYear = nudYear.Value.ToString();
                task.TaskMonth = nudMonth.Value.ToString();
                task.IsModified = "0";
                task.ManageOrganID = organID.ToString();
                task.TaskClassID = m_TaskClassID == "" ? "0" : m_TaskClassID;
                // 申报单位：由本单位接收，状态为已发布
                TaskOrgan taskOrgan = new TaskOrgan(db.ExecuteDataset("select * from tbTaskOrganInfo where 1=0"));
                foreach (Item organ in clbOrgans.CheckedItems)
                {
                    // The values set after each AddNewRow are later read back from the rows of
                    // taskOrgan.dsBase for the insert.
                    taskOrgan.AddNewRow(int.Parse(organ.ID));
                    taskOrgan.DeclareOrganID = organ.ID;
                    taskOrgan.OrganName = organ.Name;
                    taskOrgan.AcceptOrganID = organID.ToString();
                    taskOrgan.AcceptStateNum = "2";
                }
                // Runs before the insert loop, which reads TaskOrganID, TaskInfoID,
                // NextAcceptOrganID and IsPublic from these rows.
                taskOrgan.beforeSave(db, "-1", task.TaskInfoID);
                // The values array and the names array pair up by position, so both must keep the
                // same order.
                db.ExecuteNonQuery("INSERT INTO tbTaskInfo (TaskInfoID, Title, CreatDatetime, EndDate, Creator, IsModified, ManageOrganID, SendTypeID, TaskClassID, TaskStatusNum, StatYear, StatMonth) VALUES (@TaskInfoID, @Title, @CreatDatetime, @EndDate, @Creator, @IsModified, @ManageOrganID, @SendTypeID, @TaskClassID, @TaskStatusNum, @StatYear, @StatMonth)",
                    ReflectionHelper.GetSqlParameterArray(new object[] { int.Parse(task.TaskInfoID), task.TaskName, task.TaskCreateTime, task.TaskEndDate, task.TaskCreator, int.Parse(task.IsModified), organID,
                        int.Parse(task.TaskSendTypeID), int.Parse(task.TaskClassID), int.Parse(task.TaskStatusNum), int.Parse(task.TaskYear), int.Parse(task.TaskMonth) },
                        new string[] { "TaskInfoID", "Title", "CreatDatetime", "EndDate", "Creator", "IsModified", "ManageOrganID", "SendTypeID", "TaskClassID", "TaskStatusNum", "StatYear", "StatMonth" }, kind));
                // 任务报表
                ArrayList formInfoIDs = new ArrayList();
                foreach (Item form in clbForms.CheckedItems)
                {
                    TaskFormDef formDef = new TaskFormDef();
                    formDef.TaskFormID = form.ID;
                    formDef.FormName = form.Name;
                    // The keys are kept so every organization below gets one row per form.
                    formInfoIDs.Add(NewKey(db, "tbTaskFormInfo", "TaskFormInfoID", organID));
                    db.ExecuteNonQuery("INSERT INTO tbTaskFormInfo (TaskFormInfoID, TaskInfoID, TaskFormID, IsMultied, IsPublic) VALUES (@TaskFormInfoID, @TaskInfoID, @TaskFormID, @IsMultied, 0)",
                        ReflectionHelper.GetSqlParameterArray(new object[] { formInfoIDs[formInfoIDs.Count - 1], int.Parse(task.TaskInfoID), int.Parse(formDef.TaskFormID), formDef.IsMulited ? 1 : 0 },
                            new string[] { "TaskFormInfoID", "TaskInfoID", "TaskFormID", "IsMultied" }, kind));
                }
                // Example: 2 organizations and 3 forms give 2 tbTaskOrganInfo rows and 6
                // tbTaskOrganFormInfo rows.
                foreach (DataRow dr in taskOrgan.dsBase.Tables[0].Rows)
                {
                    db.ExecuteNonQuery("INSERT INTO tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, AcceptOrganID, NextAcceptOrganID, AcceptStatusNum, OrganName, IsPublic) VALUES (@TaskOrganID, @TaskInfoID, @DeclareOrganID, @AcceptOrganID, @NextAcceptOrganID, @AcceptStatusNum, @OrganName, @IsPublic)",
                        ReflectionHelper.GetSqlParameterArray(new object[] { Convert.ToInt32(dr["TaskOrganID"]), Convert.ToInt32(dr["TaskInfoID"]), Convert.ToInt32(dr["DeclareOrganID"]), Convert.ToInt32(dr["AcceptOrganID"]),
                            Convert.ToInt32(dr["NextAcceptOrganID"]), Convert.ToInt32(dr["AcceptStatusNum"]), dr["OrganName"].ToString(), Convert.ToInt32(dr["IsPublic"]) },
                            new string[] { "TaskOrganID", "TaskInfoID", "DeclareOrganID", "AcceptOrganID", "NextAcceptOrganID", "AcceptStatusNum", "OrganName", "IsPublic" }, kind));
                    // 申报单位的各张任务报表，填报的数据行以 TaskFormStorePKID 为 FieldFKID
                    foreach (int formInfoID in formInfoIDs)
                    {
                        // The same new key is stored as both TaskOrganFormID and
                        // TaskFormStorePKID.
                        int key = NewKey(db, "tbTaskOrganFormInfo", "TaskOrganFormID", organID);
                        db.ExecuteNonQuery("INSERT INTO tbTaskOrganFormInfo (TaskOrganFormID, TaskOrganID, TaskFormInfoID, TaskFormStorePKID) VALUES (@TaskOrganFormID, @TaskOrganID, @TaskFormInfoID, @TaskFormStorePKID)",
                            ReflectionHelper.GetSqlParameterArray(new object[] { key, Convert.ToInt32(dr["TaskOrganID"]), formInfoID, key },
                                new string[] { "TaskOrganFormID", "TaskOrganID", "TaskFormInfoID", "TaskFormStorePKID" }, kind));
                    }
                }
                // Records version 1 for the new task's key.
                db.ExecuteNonQuery("INSERT INTO tbVersion (VersionNum, TableName, PKValue, VerNumber) VALUES (@VersionNum, 'TBTASKINFO', @PKValue, 1)",
                    ReflectionHelper.GetSqlParameterArray(new object[] { NewKey(db, "tbVersion", "VersionNum", organID), int.Parse(task.TaskInfoID) },
                        new string[] { "VersionNum", "PKValue" }, kind));
                db.Commit();
                // afterSave runs only after a successful commit.
                taskOrgan.afterSave();
                lblMsg.Text = "任务已发布：" + txtTitle.Text.Trim();
                // The tree is refreshed only when there is an owner and a node carrying
                // TreeNodeInfo.
                if (OwnerDataCtrl != null && m_TreeNode != null && m_TreeNode.Tag is TreeNodeInfo)
                    RefreshTree(int.Parse(((TreeNodeInfo)m_TreeNode.Tag).BizNavClassID));
            }
            catch (Exception ex)
            {
                // Any exception, including a failed int.Parse, rolls back every insert made so
                // far.
                db.Rollback();
                MessageBox.Show("发布任务失败：" + ex.Message, "提示", MessageBoxButtons.OK);
            }
            finally
            {
                db.Dispose();
            }
        }

        private static int NewKey(Database db, string table, string field, int organID)
        {
            // The helper's string result is parsed with int.Parse, so a non-numeric value throws
            // and rolls the transaction back.
            return int.Parse(RALVAZA.Base.Utility.Utility.getMaxPKVlaue(db, table, field, organID));
        }

    }

    /// <summary>
    /// 列表项：编号、显示的名称与所代表的数据行
    /// </summary>
    internal class Item
    {
        public string ID;
        public string Name;
        /// <summary>
        /// Null for the entries created here; CheckConditionForm stores each form's definition row.
        /// </summary>
        public DataRow Row;
        public Item(string id, string name, DataRow row) { ID = id; Name = name; Row = row; }
        /// <summary>
        /// List and combo boxes display Name because they call ToString.
        /// </summary>
        public override string ToString() { return Name; }
    }
}
