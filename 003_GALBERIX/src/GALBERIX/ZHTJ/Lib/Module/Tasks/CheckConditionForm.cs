/*
 * Edits one relation row held in the dsBase table of a FieldRelation, TableFieldRelation or
 * RecordFieldRelation entity. On load it lists the task's forms and, when RelationNum names an
 * existing row, copies that row into the inputs and reselects its form. Selecting a form lists
 * indicator keys read from its XML, and double-clicking a key inserts it into the expression. OK
 * writes the inputs into the row, creating one first for a new relation, and closes with
 * DialogResult.OK; Cancel writes nothing.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using RALVAZA.Windows.Controller;

namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    /// <summary>
    /// 表达式生成器：新增或修改一条自定义勾稽关系
    /// 指标以 CUR.视图名.字段(本条记录) 或 OLD.视图名.字段(记录间关系的前一记录) 写入表达式，
    /// 与勾稽检查(FieldRelationCheck)代入数值时所用的键相同；确定后改写传入实体的数据集，由调用方保存
    /// </summary>
    public class CheckConditionForm : Form
    {
        #region 私有变量
        private string m_TaskClassID;
        private string m_TaskInfoID;
        /// <summary>
        /// Empty means a new relation. NewRow replaces it with the new row's number so a later
        /// lookup finds that row.
        /// </summary>
        private string m_RelationNum;
        /// <summary>
        /// "Record" adds OLD. keys to the indicator list besides CUR. keys.
        /// </summary>
        private string m_Type;
        private bool m_IsCustom;
        private Hashtable m_Forms;
        /// <summary>
        /// Must be one of the three relation entity types that Table and NewRow cast to.
        /// </summary>
        private object m_Entity;

        private ComboBox cbxForm = new ComboBox();
        private ListBox lstField = new ListBox();
        private TextBox txtName = new TextBox();
        private TextBox txtMessage = new TextBox();
        private TextBox txtExpression = new TextBox();
        private ComboBox cbxType = new ComboBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();
        #endregion

        #region 构造函数
        /// <param name="Title">窗口标题</param>
        /// <param name="TaskClassID">任务分类</param>
        /// <param name="Forms">任务的报表(FORM_ID → 报表定义行)</param>
        /// <param name="Type">Field 指标间/Table 表单间/Record 记录间</param>
        /// <param name="Entity">FieldRelation、TableFieldRelation 或 RecordFieldRelation</param>
        /// <param name="TaskInfoID">任务ID</param>
        /// <param name="RelationNum">修改的关系编号，新增时为空</param>
        /// <param name="IsCustom">是否自定义关系</param>
        public CheckConditionForm(string Title, string TaskClassID, Hashtable Forms, string Type, object Entity, string TaskInfoID, string RelationNum, bool IsCustom)
        {
            m_TaskClassID = TaskClassID;
            m_Forms = Forms;
            m_Type = Type;
            m_Entity = Entity;
            m_TaskInfoID = TaskInfoID;
            m_RelationNum = RelationNum;
            m_IsCustom = IsCustom;
            InitializeComponent();
            this.Text = Title;
        }
        #endregion

        private void InitializeComponent()
        {
            this.ClientSize = new Size(560, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            TaskGuidForm.AddLabel(this, "报表", 10, 12);
            cbxForm.SetBounds(70, 10, 200, 20);
            cbxForm.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxForm.SelectedIndexChanged += new EventHandler(cbxForm_SelectedIndexChanged);
            lstField.SetBounds(10, 40, 260, 310);
            lstField.DoubleClick += new EventHandler(lstField_DoubleClick);
            TaskGuidForm.AddLabel(this, "名称", 285, 12);
            txtName.SetBounds(345, 10, 200, 20);
            TaskGuidForm.AddLabel(this, "提示信息", 285, 42);
            txtMessage.SetBounds(345, 40, 200, 20);
            TaskGuidForm.AddLabel(this, "类型", 285, 72);
            cbxType.SetBounds(345, 70, 200, 20);
            cbxType.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxType.Items.AddRange(new object[] { "1 警告", "2 错误" });
            cbxType.SelectedIndex = 1;
            TaskGuidForm.AddLabel(this, "表达式(双击左侧指标插入)", 285, 102);
            txtExpression.SetBounds(285, 122, 260, 228);
            txtExpression.Multiline = true;
            btnOK.Text = "确定";
            btnOK.SetBounds(380, 362, 75, 25);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "取消";
            btnCancel.SetBounds(470, 362, 75, 25);
            btnCancel.DialogResult = DialogResult.Cancel;
            this.Controls.AddRange(new Control[] { cbxForm, lstField, txtName, txtMessage, cbxType, txtExpression, btnOK, btnCancel });
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.Load += new EventHandler(CheckConditionForm_Load);
        }

        private void CheckConditionForm_Load(object sender, EventArgs e)
        {
            if (m_Forms != null)
            {
                foreach (DictionaryEntry de in m_Forms)
                {
                    DataRow dr = de.Value as DataRow;
                    // Uses FORM_NAME as the text when the value is a DataRow with that column;
                    // otherwise it uses the hashtable key.
                    cbxForm.Items.Add(new Item(de.Key.ToString(), dr != null && dr.Table.Columns.Contains("FORM_NAME") ? dr["FORM_NAME"].ToString() : de.Key.ToString(), dr));
                }
            }
            DataRow row = CurrentRow();
            if (row != null)
            {
                txtName.Text = row["RelationName"].ToString();
                txtMessage.Text = row["Message"].ToString();
                txtExpression.Text = row["Expression"].ToString();
                // "1" selects index 0, the warning item; any other value selects the error item.
                cbxType.SelectedIndex = row["RelationTypeNum"].ToString() == "1" ? 0 : 1;
                // The form is reselected only in entity tables that have a TaskFormID column.
                if (row.Table.Columns.Contains("TaskFormID"))
                {
                    foreach (Item fi in cbxForm.Items)
                        if (fi.ID == row["TaskFormID"].ToString()) cbxForm.SelectedItem = fi;
                }
            }
            // Defaults to the first form; setting the index raises SelectedIndexChanged, which
            // fills the indicator list.
            if (cbxForm.SelectedIndex < 0 && cbxForm.Items.Count > 0)
                cbxForm.SelectedIndex = 0;
        }

        /// <summary>
        /// 列出所选报表的指标(报表XML中的 DataField)
        /// </summary>
        private void cbxForm_SelectedIndexChanged(object sender, EventArgs e)
        {
            lstField.Items.Clear();
            Item fi = cbxForm.SelectedItem as Item;
            if (fi == null || fi.Row == null) return;
            // The view name and field names are upper-cased. Example: view "bv_sales" with
            // DataField "amt" yields "CUR.BV_SALES.AMT", plus "OLD.BV_SALES.AMT" for the Record
            // type.
            string view = fi.Row["BizView_NAME"].ToString().ToUpper();
            XmlDocument doc = new XmlDocument();
            // Unparsable XML leaves the list empty instead of raising an error.
            try { doc.LoadXml(fi.Row["Form_XML"].ToString()); }
            catch (XmlException) { return; }
            // "//" matches DataField elements at any depth under /root/Form.
            foreach (XmlNode nd in doc.SelectNodes("/root/Form//DataField"))
            {
                // Empty DataField elements are skipped.
                if (nd.InnerText == "") continue;
                string field = view + "." + nd.InnerText.ToUpper();
                // The Contains checks keep a field that occurs twice in the XML from being listed
                // twice.
                if (!lstField.Items.Contains("CUR." + field)) lstField.Items.Add("CUR." + field);
                if (m_Type == "Record" && !lstField.Items.Contains("OLD." + field)) lstField.Items.Add("OLD." + field);
            }
        }

        private void lstField_DoubleClick(object sender, EventArgs e)
        {
            // SelectedText replaces any selected text, or inserts at the caret when nothing is
            // selected.
            if (lstField.SelectedItem != null)
                txtExpression.SelectedText = lstField.SelectedItem.ToString();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only the expression is required; the name and message may be empty.
            if (txtExpression.Text.Trim() == "")
            {
                MessageBox.Show("请输入表达式！", "提示", MessageBoxButtons.OK);
                return;
            }
            DataRow row = CurrentRow();
            if (row == null)
                row = NewRow();
            row["RelationName"] = txtName.Text.Trim();
            row["Message"] = txtMessage.Text.Trim();
            row["Expression"] = txtExpression.Text.Trim();
            // Index 0 becomes 1 and index 1 becomes 2, matching the "1"/"2" prefixes of the type
            // items.
            row["RelationTypeNum"] = cbxType.SelectedIndex + 1;
            // ChiExpression receives the same text as Expression.
            SetValue(row, "ChiExpression", txtExpression.Text.Trim());
            SetValue(row, "IsAutoCalculate", 0);
            SetValue(row, "TaskInfoID", m_TaskInfoID);
            Item fi = cbxForm.SelectedItem as Item;
            if (fi != null)
                SetValue(row, "TaskFormID", fi.ID);
            SetValue(row, "ManageOrganID", LoginUser.CreateInstance().OrganID);
            SetValue(row, "UserID", LoginUser.CreateInstance().UserID);
            // Setting DialogResult closes the modal dialog; the caller saves the entity's dataset.
            this.DialogResult = DialogResult.OK;
        }

        #region 实体操作
        private DataTable Table
        {
            get
            {
                // Any entity that is neither of the first two types is cast to
                // RecordFieldRelation, so another type throws InvalidCastException.
                if (m_Entity is FieldRelation) return ((FieldRelation)m_Entity).dsBase.Tables[0];
                if (m_Entity is TableFieldRelation) return ((TableFieldRelation)m_Entity).dsBase.Tables[0];
                return ((RecordFieldRelation)m_Entity).dsBase.Tables[0];
            }
        }

        private DataRow CurrentRow()
        {
            if (string.IsNullOrEmpty(m_RelationNum)) return null;
            // int.Parse throws on a non-numeric RelationNum; the parsed value is put into a
            // numeric filter, and the first matching row is used.
            DataRow[] rows = Table.Select("RelationNum=" + int.Parse(m_RelationNum));
            return rows.Length > 0 ? rows[0] : null;
        }

        /// <summary>
        /// 以临时的负编号新增一行，保存时换成正式编号
        /// </summary>
        private DataRow NewRow()
        {
            int num;
            if (m_Entity is FieldRelation)
            {
                num = ((FieldRelation)m_Entity).GetMinRelationNum();
                ((FieldRelation)m_Entity).AddNewRow(num);
            }
            else if (m_Entity is TableFieldRelation)
            {
                num = ((TableFieldRelation)m_Entity).GetMinRelationNum();
                ((TableFieldRelation)m_Entity).AddNewRow(num);
            }
            else
            {
                num = ((RecordFieldRelation)m_Entity).GetMinRelationNum();
                ((RecordFieldRelation)m_Entity).AddNewRow(num);
            }
            // Takes the table's last row as the one AddNewRow just added.
            DataRow row = Table.Rows[Table.Rows.Count - 1];
            row["RelationNum"] = num;
            // Keeps this row's number so CurrentRow finds it if OK is pressed again.
            m_RelationNum = num.ToString();
            return row;
        }

        private static void SetValue(DataRow row, string column, object value)
        {
            // Skips columns missing from the entity's table, so one code path fills all three
            // entity kinds.
            if (row.Table.Columns.Contains(column))
                row[column] = value;
        }
        #endregion
    }
}
