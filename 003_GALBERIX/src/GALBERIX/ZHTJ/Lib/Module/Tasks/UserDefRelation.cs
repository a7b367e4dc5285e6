/*
 * Lets the user maintain three kinds of custom relations for one task: between fields, between
 * forms and between records, each kind in its own grid tab. On load it builds entity objects
 * through TaskDataManage, fills a hashtable of the task's forms keyed by FORM_ID, and binds each
 * entity's first table view to its grid. Adding, editing by double-click and deleting all change
 * the shared entity objects, either inside CheckConditionForm or through DeleteRow. Each then
 * calls Save with a kind string, which writes only that entity and reloads all three. The
 * select-all box ticks or clears the first column of the grid on the visible tab.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;

using RALVAZA.Windows.DataAccess;

using GALBERIX.ZHTJ.Lib.Entity.Tasks;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using RALVAZA.Base.DataAccess;
 
namespace GALBERIX.ZHTJ.Lib.Module.Tasks
{
    public partial class UserDefRelation : Form
    {
        /// <summary>
        /// With this constructor both IDs keep their empty defaults, and the Load handler still
        /// runs with them.
        /// </summary>
        public UserDefRelation()
        {
            InitializeComponent();
        }

        private string m_TaskClassID = "";
        private string m_TaskInfoID = "";
        /// <summary>
        /// Both IDs are kept for the Load handler, every save and each expression-builder dialog;
        /// the "Table" save path also needs m_TaskInfoID to parse as an int.
        /// </summary>
        public UserDefRelation(string TaskClassID, string TaskInfoID)
        {
            InitializeComponent();
            m_TaskClassID = TaskClassID;
            m_TaskInfoID = TaskInfoID;
        }

        /// <summary>
        /// Passes an empty relation number where the double-click handler passes the selected row's
        /// RelationNum. The dialog receives m_CustomFieldRelation itself, and Save runs however the
        /// dialog was closed, because the ShowDialog result is not checked.
        /// </summary>
        private void btnAddConditon_Click(object sender, EventArgs e)
        {
            CheckConditionForm frm = new CheckConditionForm("表达式生成器-指标间关系", m_TaskClassID, m_TableHash, "Field", m_CustomFieldRelation, m_TaskInfoID, "", true);
            frm.ShowDialog(); 

            Save("Field");
        }

        /// <summary>
        /// Same flow as the field case, in "Table" mode against m_CustomTableFieldRelation.
        /// </summary>
        private void btnAddTablFieldCondition_Click(object sender, EventArgs e)
        {
            CheckConditionForm frm = new CheckConditionForm("表达式生成器-表单间指标关系", m_TaskClassID, m_TableHash, "Table", m_CustomTableFieldRelation, m_TaskInfoID, "", true);
            frm.ShowDialog();

            Save("Table");
        }
        /// <summary>
        /// Same flow in "Record" mode against m_CustomRecordFieldRelation.
        /// </summary>
        private void btnAddRecordFieldRelation_Click(object sender, EventArgs e)
        {
            CheckConditionForm frm = new CheckConditionForm("表达式生成器-记录间指标关系", m_TaskClassID, m_TableHash, "Record", m_CustomRecordFieldRelation, m_TaskInfoID, "", true);
            frm.ShowDialog();

            Save("Record");
        }

        /// <summary>
        /// 任务表单Hash
        /// </summary>
        private void SetTaskFormHash()
        {
            foreach (DataRow dr in m_FormEntity.dsBase.Tables[0].Rows)
            {
                // Reading a column of a deleted DataRow throws, so such rows are skipped.
                if (dr.RowState == DataRowState.Deleted)
                    continue;

                // The first row seen for a FORM_ID wins. The hash is never cleared, so on each
                // reload this check also stops Hashtable.Add from throwing on keys that are
                // already stored.
                if (!m_TableHash.Contains(dr["FORM_ID"].ToString()))
                {
                    m_TableHash.Add(dr["FORM_ID"].ToString(), dr);
                }
            }
        }

        private GALBERIX.ZHTJ.Lib.Entity.Tasks.FormEntity m_FormEntity = null;
        private GALBERIX.ZHTJ.Lib.Entity.Tasks.RecordFieldRelation m_CustomRecordFieldRelation = null;
        private GALBERIX.ZHTJ.Lib.Entity.Tasks.TableFieldRelation m_CustomTableFieldRelation = null;
        private GALBERIX.ZHTJ.Lib.Entity.Tasks.FieldRelation m_CustomFieldRelation = null;
        /// <summary>
        /// Shared by all three dialogs; entries from earlier loads stay in it.
        /// </summary>
        private System.Collections.Hashtable m_TableHash = new Hashtable();

        /// <summary>
        /// Runs on form load and again at the end of every Save, so it must be safe to repeat. Any
        /// exception is swallowed, which leaves the grids showing whatever was bound before.
        /// </summary>
        private void UserDefRelation_Load(object sender, EventArgs e)
        {
            string sErr = "";
            // A fresh connection is taken for each load and disposed in finally.
            Database db = WinConnectionPool.getInstance();
            try
            {
                //报表定义实体
                TaskDataManage.CreateTaskFormEntity(db, m_TaskInfoID, out m_FormEntity, out sErr); //报表定义

                // Each call assigns the matching field through its out parameter, so after a
                // reload the grids and dialogs work on new entity objects.
                TaskDataManage.CreateCustomFormFieldRelationEntity(db, m_TaskInfoID, out m_CustomFieldRelation, out sErr);
                TaskDataManage.CreateCustomRecordFieldRelationEntity(db, -1, m_TaskInfoID, out m_CustomRecordFieldRelation, out sErr);
                TaskDataManage.CreateCustomTableFieldRelationEntity(db, -1, m_TaskInfoID, out m_CustomTableFieldRelation, out sErr);

                // The form hash is filled only when the form entity has a DataSet; otherwise it
                // keeps its earlier contents.
                if (m_FormEntity.dsBase != null)
                {
                    SetTaskFormHash();
                }
                if (m_CustomTableFieldRelation.dsBase != null)
                {
                    // Binding the DefaultView makes each grid row's DataBoundItem a DataRowView,
                    // which the delete and double-click handlers cast to.
                    dgvTablerelation.DataSource = m_CustomTableFieldRelation.dsBase.Tables[0].DefaultView;
                }
                if (m_CustomFieldRelation.dsBase != null)
                {
                    dgvFormFieldRelation.DataSource = m_CustomFieldRelation.dsBase.Tables[0].DefaultView;
                }
                if (m_CustomRecordFieldRelation.dsBase != null)
                {
                    dgvRecordRelation.DataSource = m_CustomRecordFieldRelation.dsBase.Tables[0].DefaultView;
                }
            }
            catch { }
            finally
            {
                db.Dispose();
            }
        }

        /// <summary>
        /// Deletes every ticked row of the field grid after the user confirms, then saves.
        /// </summary>
        private void btnDelFieldRelation_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确认要删除记录吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                int iCheckCount = 0;
                //删除
                for (int i = 0; i < this.dgvFormFieldRelation.Rows.Count; i++)
                {
                    // An untouched checkbox cell has a null Value, so the null test must come
                    // before the bool cast.
                    if ((dgvFormFieldRelation.Rows[i].Cells[0].Value != null) && ((bool)dgvFormFieldRelation.Rows[i].Cells[0].Value == true))
                    {
                        DataRowView drv = (DataRowView)this.dgvFormFieldRelation.Rows[i].DataBoundItem;
                        // A RelationNum that is not an integer makes int.Parse throw here, outside
                        // any try.
                        this.m_CustomFieldRelation.DeleteRow(int.Parse(drv["RelationNum"].ToString()));
                        // Setting i to -1 makes the next pass start at row 0 again, so the scan
                        // does not rely on row indexes that the deletion may have shifted.
                        i = -1;
                        iCheckCount = iCheckCount + 1;
                    }
                }
                // The warning is shown when nothing was ticked, but Save still runs.
                if (!(iCheckCount > 0)) MessageBox.Show("请在要删除的数据前打√！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Save("Field");
            }
        }

        /// <summary>
        /// Same logic as the field grid, applied to the record grid and its entity.
        /// </summary>
        private void btnDelRecordFieldRelation_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确认要删除记录吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                int iCheckCount = 0;
                //删除
                for (int i = 0; i < dgvRecordRelation.Rows.Count; i++)
                {
                    if ((dgvRecordRelation.Rows[i].Cells[0].Value != null) && ((bool)dgvRecordRelation.Rows[i].Cells[0].Value == true))
                    {
                        DataRowView drv = (DataRowView)this.dgvRecordRelation.Rows[i].DataBoundItem;
                        string ss = drv["RelationNum"].ToString();
                        this.m_CustomRecordFieldRelation.DeleteRow(int.Parse(ss));
                        i = -1;
                        iCheckCount = iCheckCount + 1;
                    }
                }
                if (!(iCheckCount > 0)) MessageBox.Show("请在要删除的数据前打√！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Save("Record");
            }
        }

        /// <summary>
        /// Same logic as the field grid, applied to the form grid and its entity.
        /// </summary>
        private void btnDelTablFieldCondition_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("确认要删除记录吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                int iCheckCount = 0;
                //删除
                for (int i = 0; i < dgvTablerelation.Rows.Count; i++)
                {
                    if ((dgvTablerelation.Rows[i].Cells[0].Value != null) && ((bool)dgvTablerelation.Rows[i].Cells[0].Value == true))
                    {
                        DataRowView drv = (DataRowView)this.dgvTablerelation.Rows[i].DataBoundItem;
                        string ss = drv["RelationNum"].ToString();
                        this.m_CustomTableFieldRelation.DeleteRow(int.Parse(ss));
                        i = -1;
                        iCheckCount = iCheckCount + 1;
                    }
                }
                if (!(iCheckCount > 0)) MessageBox.Show("请在要删除的数据前打√！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Save("Table");
            }
        }

        /// <summary>
        /// Type picks which one entity is written: "Table", "Field" or "Record". Any other value
        /// writes nothing, still commits the empty transaction, and then reloads.
        /// </summary>
        private void Save(string Type)
        {
            string sErr = "";
            Database db = WinConnectionPool.getInstance();
            try
            {
                // All changes of one kind are written in a single transaction. Any exception rolls
                // everything back and is shown to the user. The sErr output is not checked.
                db.BeginTran();

                switch (Type)
                {
                    case "Table":
                        // Only this path parses m_TaskInfoID to an int; the other two pass the
                        // string as is.
                        TaskDataManage.saveCustomTableFieldRelationEntity(db, int.Parse(m_TaskInfoID), ref m_CustomTableFieldRelation, out sErr);
                        break;
                    case "Field":
                        TaskDataManage.saveCustomFieldRelationEntity(db, m_TaskInfoID, ref m_CustomFieldRelation, out sErr);
                        break;
                    case "Record":
                        TaskDataManage.saveCustomRecordFieldRelationEntity(db, m_TaskInfoID, ref m_CustomRecordFieldRelation, out sErr);
                        break;
                }

                db.Commit();
            }
            catch (Exception ex)
            {
                db.Rollback();
                MessageBox.Show("保存失败：" + ex.Message, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                db.Dispose();
            }
            // 保存时新关系的临时编号换成了正式编号，重新读出实体，删除才能按正式编号找到行
            UserDefRelation_Load(this, EventArgs.Empty);
        }

        private void dgvFormFieldRelation_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double-click on the column header (row -1) opens nothing; on a row, that row is
            // the current row.
            if (e.RowIndex < 0) return;
            // A double-click on a cell makes its row current, so CurrentRow is the clicked row.
            // Its RelationNum goes to the dialog as a string to pick the relation to edit.
            DataRowView drv = (DataRowView)this.dgvFormFieldRelation.CurrentRow.DataBoundItem;
            string ss = drv["RelationNum"].ToString();
            CheckConditionForm frm = new CheckConditionForm("表达式生成器-指标间关系", m_TaskClassID, m_TableHash, "Field", m_CustomFieldRelation, m_TaskInfoID, ss, true);
            frm.ShowDialog();

            Save("Field");
        }

        private void dgvTablerelation_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Same edit flow as the field grid, in "Table" mode.
            if (e.RowIndex < 0) return;
            DataRowView drv = (DataRowView)this.dgvTablerelation.CurrentRow.DataBoundItem;
            string ss = drv["RelationNum"].ToString();
            CheckConditionForm frm = new CheckConditionForm("表达式生成器-表单间指标关系", m_TaskClassID, m_TableHash, "Table", m_CustomTableFieldRelation, m_TaskInfoID, ss, true);
            frm.ShowDialog();

            Save("Table");
        }

        private void dgvRecordRelation_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Same edit flow as the field grid, in "Record" mode.
            if (e.RowIndex < 0) return;
            DataRowView drv = (DataRowView)this.dgvRecordRelation.CurrentRow.DataBoundItem;
            string ss = drv["RelationNum"].ToString();
            CheckConditionForm frm = new CheckConditionForm("表达式生成器-记录间指标关系", m_TaskClassID, m_TableHash, "Record", m_CustomRecordFieldRelation, m_TaskInfoID, ss, true);
            frm.ShowDialog();

            Save("Record");
        }

        /// <summary>
        /// Ticking or clearing the box applies only to the grid on the currently selected tab.
        /// </summary>
        private void chbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            TabPage tlpC = this.tabControl1.SelectedTab;

            // The grid is chosen by the tab caption, so renaming a tab's Text in the designer
            // makes this switch match nothing, and the box then does nothing.
            switch (tlpC.Text)
            {
                case "指标间关系":
                    CheckAll(this.dgvFormFieldRelation);
                    break;
                case "表单间关系":
                    CheckAll(this.dgvTablerelation);
                    break;
                case "记录间关系":
                    CheckAll(this.dgvRecordRelation);
                    break;
            }
        }

        /// <summary>
        /// Sets column 0, the column the delete handlers read, of every row to the box's state.
        /// Clearing the box also clears any ticks the user set by hand.
        /// </summary>
        private void CheckAll(DataGridView dgv)
        {
            if (this.chbSelectAll.Checked)
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    dgv.Rows[i].Cells[0].Value = true;
                }
            }
            else
            {
                for (int i = 0; i < dgv.Rows.Count; i++)
                {
                    dgv.Rows[i].Cells[0].Value = false;
                }
            }
        }
    }
}
