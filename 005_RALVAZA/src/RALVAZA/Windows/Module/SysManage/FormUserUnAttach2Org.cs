/*
 * Lists users that have no row in Sys_UserOrganRelation and lets the operator delete them all,
 * delete the selected ones, or edit one. BindGridView fills m_ds, which GetPKValues later reads to
 * build a comma-separated UserID list after a confirmation dialog. DelUser runs one DELETE with
 * that list, and on success the delete buttons set DialogResult to OK. Editing reloads the grid
 * when the user form returns OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

using RALVAZA.Base.DataAccess;
namespace RALVAZA.Windows.Module.SysManage
{
    public partial class FormUserUnAttach2Org : Form
    {
        #region 私有指针
        #region 私有成员
        /// <summary>
        /// Holds the last query result; GetPKValues reads its first table, so the grid must have
        /// been bound first.
        /// </summary>
        private DataSet m_ds = null;
        private string PKField = "UserID";
        /// <summary>
        /// Comma-joined keys built by GetPKValues and read by DelUser; cleared at the start of each
        /// confirmed call.
        /// </summary>
        private string PKValues = "";
        #endregion
        #endregion

        #region 构造函数
        public FormUserUnAttach2Org()
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Normal;
        }
        #endregion

        #region 事件处理
        private void FormUserManage_Load(object sender, EventArgs e)
        {
            this.BindGridView(); 
        }
        #endregion

        #region 内部方法
        private void BindGridView()
        {
            string sSQL = "select UserID,Sys_UserDef.UserName,UserSerialNum,KeySerialNum,PassWD " +
                " FROM         Sys_UserDef WHERE        (UserID NOT IN " +
                                          " (SELECT        UserID " +
                                                " FROM              Sys_UserOrganRelation) )";
            string errMsg = null;
            m_ds = DBHelper.ExecuteDataset(sSQL, out errMsg);
            // On a null result the grid keeps its old source and errMsg is not shown.
            if (m_ds != null)
                dataGridView1.DataSource = m_ds.Tables[0].DefaultView;
        }

        /// <summary>
        /// 得到选中用户的主键值
        /// </summary>
        private bool GetPKValues(bool isAll)
        {
            // Confirmation comes first, so answering No returns false before any rows are
            // examined.
            DialogResult result = MessageBox.Show("确认要删除选定的用户?","提示",MessageBoxButtons.YesNo,MessageBoxIcon.Question)
                ;
            if (result == DialogResult.No)
            {
                return false;
            }
            PKValues = "";
            if (m_ds != null && m_ds.Tables.Count > 0 && m_ds.Tables[0].Columns.Contains(PKField))
            {
                List<DataRow> list = new List<DataRow>();

                // With isAll false only rows selected in the grid count; with true, every row of
                // the first table does, regardless of selection.
                if (!isAll)
                {
                    foreach (DataGridViewRow dgvr in this.dataGridView1.SelectedRows)
                    {
                        list.Add((dgvr.DataBoundItem as DataRowView).Row);
                    }
                }
                else
                {
                    foreach (DataRow dr in m_ds.Tables[0].Rows)
                    {
                        list.Add(dr);
                    }
                }
                foreach (DataRow dr in list)
                {
                    // Keys 3 and 7 build '3,7,'; the trailing comma is dropped below, leaving
                    // '3,7'.
                    PKValues += dr[PKField].ToString() + ",";
                }
                if (PKValues.Length > 0)
                {
                    PKValues = PKValues.Substring(0, PKValues.Length - 1);
                    return true;
                }
            }
            // Reached when no key was collected or the table lacks the UserID column.
            MessageBox.Show("没有选中任何用户");
            return false;
        }

        bool DelUser(bool isAll)
        {
            if (GetPKValues(isAll))
            {
                // One statement removes all collected keys; success is judged only by errMsg
                // staying empty.
                string sSQL = string.Format("delete from sys_userdef where userid in ({0})", PKValues);
                string errMsg = "";
                DBHelper.ExecuteNonQuery(sSQL, out errMsg);
                if (errMsg != "")
                {
                    MessageBox.Show(errMsg);
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            // DialogResult is set only when DelUser succeeds; a declined confirmation or an error
            // leaves it unchanged.
            if (DelUser(true))
                this.DialogResult = DialogResult.OK;

        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnConfirmSelected_Click(object sender, EventArgs e)
        {
            if (DelUser(false))
                this.DialogResult = DialogResult.OK;
        }

        private void chbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking does not clear the selection; only checking selects every row.
            if (chbSelectAll.Checked)
                dataGridView1.SelectAll();
        }

        private void btnEditUser_Click(object sender, EventArgs e)
        {
            // Only the first selected row is edited; its fields go to FormUserInfo, and the grid
            // is reloaded only if that dialog returns OK.
            if (dataGridView1.SelectedRows.Count == 0) return;

            DataRowView dr = dataGridView1.SelectedRows[0].DataBoundItem as DataRowView;
            if (dr == null) return;
            
            DataRow drr = dr.Row;
            
            string userID = drr["UserID"].ToString();
            string userNum = drr["UserSerialNum"].ToString();
            string userName = drr["UserName"].ToString();
            string passwordc = drr["PassWD"].ToString();
            
            FormUserInfo f = new FormUserInfo(userID, userNum, userName, passwordc);
            
            if (f.ShowDialog() == DialogResult.OK)
            {
                BindGridView();
            }

        }
    }
}
