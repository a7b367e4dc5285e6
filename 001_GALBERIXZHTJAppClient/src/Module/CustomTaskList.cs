/*
 * Dialog listing server-published tasks in a grid with an added check box column, returning the
 * TaskInfoID of each checked row. The caller passes a DataSet whose first table must contain
 * TaskInfoID and reads SelectTaskList after an OK result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace GALBERIX.ZHTJ.AppClient.Module
{
    /// <summary>
    /// 自定义获取任务：从服务器发布的任务列表中选择要导入本地的任务
    /// </summary>
    public class CustomTaskList : Form
    {
        private DataGridView dgvTaskList;
        private Button btnOK;
        private Button btnCancel;
        private List<string> m_SelectTaskList = new List<string>();

        public CustomTaskList(DataSet dsTaskList)
        {
            InitializeComponent();
            // The check box column is added before binding, so it stays unbound and is kept
            // alongside the columns generated from the table.
            DataGridViewCheckBoxColumn colSelect = new DataGridViewCheckBoxColumn();
            colSelect.Name = "colSelect";
            colSelect.HeaderText = "选择";
            colSelect.Width = 40;
            dgvTaskList.Columns.Add(colSelect);
            dgvTaskList.DataSource = dsTaskList.Tables[0];
        }

        /// <summary>
        /// 选中任务的编号(TaskInfoID)
        /// </summary>
        public List<string> SelectTaskList
        {
            get { return m_SelectTaskList; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // EndEdit commits a check box still in edit mode; without it the last click may not be
            // read.
            dgvTaskList.EndEdit();
            m_SelectTaskList.Clear();
            foreach (DataGridViewRow r in dgvTaskList.Rows)
            {
                // A null cell value means the box was never touched and counts as unchecked.
                if (r.Cells["colSelect"].Value != null && (bool)r.Cells["colSelect"].Value)
                    m_SelectTaskList.Add(((DataRowView)r.DataBoundItem)["TaskInfoID"].ToString());
            }
            // With nothing checked the dialog stays open instead of returning OK.
            if (m_SelectTaskList.Count == 0)
            {
                MessageBox.Show("请选择要导入的任务", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.dgvTaskList = new DataGridView();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            Panel pnlButtons = new Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTaskList)).BeginInit();
            this.SuspendLayout();
            this.dgvTaskList.AllowUserToAddRows = false;
            this.dgvTaskList.AllowUserToDeleteRows = false;
            this.dgvTaskList.Dock = DockStyle.Fill;
            this.dgvTaskList.Name = "dgvTaskList";
            this.btnOK.Location = new System.Drawing.Point(420, 8);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(501, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.Text = "取消";
            pnlButtons.Controls.AddRange(new Control[] { this.btnOK, this.btnCancel });
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 40;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(588, 380);
            this.Controls.Add(this.dgvTaskList);
            this.Controls.Add(pnlButtons);
            this.Name = "CustomTaskList";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "选择要导入的任务";
            ((System.ComponentModel.ISupportInitialize)(this.dgvTaskList)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
