/*
 * A modal picker over every user in Sys_UserDef. The grid is filled on Load and the user ticks
 * check boxes. OK collects the ticked UserIDs as strings, raises SendMessage with that list, and
 * closes with DialogResult.OK. Cancel closes without raising the event.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Base.DataAccess;
using RALVAZA.Windows.DataAccess;

namespace RALVAZA.Windows.Util
{
    /// <summary>
    /// 选择用户：列出全部用户，确定时通过 SendMessage 发出所选用户编号的列表
    /// </summary>
    public class FormUserSelect : Form
    {
        /// <summary>
        /// 发送所选用户编号的委托
        /// </summary>
        public delegate void PostStr(ArrayList al);
        /// <summary>
        /// 确定选择时引发
        /// </summary>
        public event PostStr SendMessage;

        private DataGridView dgvUser;
        private Button btnOK;
        private Button btnCancel;
        private Panel panel1;

        public FormUserSelect()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.dgvUser = new DataGridView();
            this.panel1 = new Panel();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // dgvUser
            // 
            this.dgvUser.Dock = DockStyle.Fill;
            this.dgvUser.AllowUserToAddRows = false;
            this.dgvUser.AllowUserToDeleteRows = false;
            this.dgvUser.AutoGenerateColumns = false;
            this.dgvUser.RowHeadersVisible = false;
            this.dgvUser.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DataGridViewCheckBoxColumn colCheck = new DataGridViewCheckBoxColumn();
            colCheck.Name = "colCheck";
            colCheck.HeaderText = "选择";
            colCheck.Width = 50;
            DataGridViewTextBoxColumn colUserID = new DataGridViewTextBoxColumn();
            colUserID.Name = "colUserID";
            colUserID.HeaderText = "用户编号";
            colUserID.DataPropertyName = "UserID";
            colUserID.ReadOnly = true;
            DataGridViewTextBoxColumn colUserName = new DataGridViewTextBoxColumn();
            colUserName.Name = "colUserName";
            colUserName.HeaderText = "用户名";
            colUserName.DataPropertyName = "UserName";
            colUserName.ReadOnly = true;
            colUserName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dgvUser.Columns.AddRange(new DataGridViewColumn[] { colCheck, colUserID, colUserName });
            // 
            // panel1
            // 
            this.panel1.Dock = DockStyle.Bottom;
            this.panel1.Height = 40;
            this.panel1.Controls.Add(this.btnOK);
            this.panel1.Controls.Add(this.btnCancel);
            this.btnOK.Text = "确定";
            this.btnOK.Location = new System.Drawing.Point(200, 8);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.Location = new System.Drawing.Point(290, 8);
            this.btnCancel.DialogResult = DialogResult.Cancel;
            // 
            // FormUserSelect
            // 
            this.ClientSize = new System.Drawing.Size(400, 360);
            this.Controls.Add(this.dgvUser);
            this.Controls.Add(this.panel1);
            this.Name = "FormUserSelect";
            this.Text = "选择用户";
            this.CancelButton = this.btnCancel;
            this.Load += new EventHandler(this.FormUserSelect_Load);
            this.ResumeLayout(false);
        }

        private void FormUserSelect_Load(object sender, EventArgs e)
        {
            // The connection is disposed in finally, so it is released even if the query throws.
            Database db = WinConnectionPool.getInstance();
            try
            {
                this.dgvUser.DataSource = db.ExecuteDataset("select UserID,UserName from Sys_UserDef order by UserID").Tables[0];
            }
            finally
            {
                db.Dispose();
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // EndEdit commits a check box that is still in edit mode; without it, the last click
            // could be missed.
            this.dgvUser.EndEdit();
            ArrayList al = new ArrayList();
            foreach (DataGridViewRow row in this.dgvUser.Rows)
            {
                // An untouched check box has a null Value, which Convert.ToBoolean treats as
                // false.
                if (Convert.ToBoolean(row.Cells["colCheck"].Value))
                    al.Add(row.Cells["colUserID"].Value.ToString());
            }
            // With nothing ticked, the form stays open and SendMessage is not raised.
            if (al.Count == 0)
            {
                MessageBox.Show("请选择用户！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (SendMessage != null)
                SendMessage(al);
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
