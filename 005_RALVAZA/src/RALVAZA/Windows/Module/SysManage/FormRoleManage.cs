/*
 * Manages roles on top of the shared tree form. The add command opens a user picker, and the
 * picker's callback passes the chosen keys to the base class to create relation records. Toolbar
 * clicks are routed by button name, and role names are looked up in the database so duplicates are
 * reported.
 */
using System;
using System.Data;
using System.Windows.Forms;
using RALVAZA.Windows.Util;
using System.Collections;
namespace RALVAZA.Windows.Module.SysManage
{
    public partial class FormRoleManage : RALVAZA.Windows.Module.ClassTree.FormRoot
    {
        /// <summary>
        /// Replaced by a new picker on every add click.
        /// </summary>
        FormUserSelect fus; 
        public FormRoleManage()
        {
            InitializeComponent(); 
        }

        private void tsbtnAddFile_Click(object sender, EventArgs e)
        {
            fus = new FormUserSelect();
            fus.StartPosition = FormStartPosition.CenterScreen;
            // Subscribing before ShowDialog means a selection made in the dialog reaches AddUser.
            fus.SendMessage += new FormUserSelect.PostStr(AddUser);
            fus.ShowDialog();
        }

        private void AddUser(ArrayList al)
        {
            // The selection is stored first because AddRelationRecord takes no arguments.
            this.SelectedSubViewPKValue = al;
            this.AddRelationRecord();
        }

        public override void OnFunControlClickEvent(object sender, EventArgs e)
        {
            base.OnFunControlClickEvent(sender, e);

            // The cast assumes every sender is a ToolStripButton.
            ToolStripButton tsb = (ToolStripButton)sender;
            // Lowercasing makes a button named AddFile match "addfile"; any other name does
            // nothing.
            string funcode = tsb.Name.ToLower();
            switch (funcode)
            {
                case "addfile":
                    this.tsbtnAddFile_Click(sender, e);
                    break;
                case "deletefile":
                    this.tsbtnDeleteFile_Click(sender, e);
                    break;
            }
        }

        /// <summary>
        /// 角色名称不允许重复
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ClassNameField"></param>
        /// <param name="ClassName"></param>
        /// <returns></returns>
        protected override bool CheckRepeat(string TableName, string ClassNameField, string ClassName)
        {
            RALVAZA.Base.DataAccess.Database db = DataAccess.WinConnectionPool.getInstance();

            try
            {
                string strsql = "select * from {0} where {1}='{2}'";
                string safeClassName = ClassName == null ? null : ClassName.Replace("'", "''");
                DataSet ds = db.ExecuteDataset(string.Format(strsql, TableName, ClassNameField, safeClassName));
                // Any matching row shows a notice and returns false.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    MessageBox.Show("该角色名称已经存在！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                return true;
            }
            catch (Exception )
            {
                // A query error also returns false, the same result as a duplicate.
                return false;
            }
            finally
            {
                // Runs on every path, including the early returns.
                db.Dispose();
            }
        }
    }
}
