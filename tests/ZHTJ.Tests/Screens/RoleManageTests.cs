/*
 * Exercises role management through toolbar buttons. The single OnDialog handler fills each name
 * prompt from the captured variable name, and in the user-selection dialog it ticks user 100002.
 * Each step is then checked against the tree, the users grid and the Sys_UserRoleRelation and
 * Sys_RoleClass tables.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RALVAZA.Windows.Module.SysManage;
using RALVAZA.Windows.Util;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>角色管理(导航 401)：角色树与所选角色的用户；新建、重命名(重名拒绝)、删除角色，增加、删除角色的用户(Sys_UserRoleRelation)</summary>
    public class RoleManageTests : ScreenTest
    {
        [Fact]
        public void RolesAreAddedRenamedAndDeletedAndGetAndLoseUsers()
        {
            FormRoleManage role = Open<FormRoleManage>("401");
            TreeView tree = Field<TreeView>(role, "tvClass");
            DataGridView users = Field<DataGridView>(role, "dgvFile");
            Assert.Equal("系统管理员", tree.SelectedNode.Text);
            // The seeded admin role starts with two users.
            Assert.Equal(2, users.Rows.Count);
            // The handler reads name when the prompt appears, so it is set before each click.
            string name = null;
            OnDialog = f =>
            {
                if (f is FormUserSelect)   // 选 2100002
                {
                    DataGridView grid = Field<DataGridView>(f, "dgvUser");
                    // Ticks the row whose colUserID is 100002; Single throws if there is no such
                    // row or more than one.
                    grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["colUserID"].Value.ToString() == "100002").Cells["colCheck"].Value = true;
                    Call(f, "btnOK_Click", f, EventArgs.Empty);
                    return true;
                }
                // Every other dialog is taken as a name prompt with exactly one TextBox; Single
                // throws otherwise.
                f.Controls.OfType<TextBox>().Single().Text = name;   // 分组名输入框
                f.DialogResult = DialogResult.OK;
                return true;
            };

            name = "审核员";
            Click(role, "tsbtnAddGroup");
            Assert.Equal("审核员", tree.SelectedNode.Text);
            // The new node's Name is the role id used in the SQL below.
            string id = tree.SelectedNode.Name;
            Click(role, "tsbtnAddFile");
            Assert.Equal(1L, Convert.ToInt64(Seed.Scalar("select count(*) from Sys_UserRoleRelation where UserID = 100002 and RoleClassID = " + id)));
            Assert.Equal(1, users.Rows.Count);

            name = "系统管理员";
            Click(role, "tsbtnEditGroup");
            // A duplicate name only raises this message; the rename that follows succeeds.
            Assert.Equal(new[] { "该角色名称已经存在！" }, Messages.ToArray());
            name = "复核员";
            Click(role, "tsbtnEditGroup");
            Assert.Equal("复核员", Seed.Scalar("select ClassName from Sys_RoleClass where RoleClassID = " + id));

            users.Rows[0].Selected = true;
            Click(role, "tsbtnDeleteFile");
            Assert.Equal(0L, Convert.ToInt64(Seed.Scalar("select count(*) from Sys_UserRoleRelation where RoleClassID = " + id)));
            Click(role, "tsbtnDeleteGroup");
            // After both deletions only the admin role is left, with no child nodes.
            Assert.Equal(new[] { "系统管理员" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Empty(tree.Nodes[0].Nodes);
            Assert.Empty(Unexpected);
        }
    }
}
