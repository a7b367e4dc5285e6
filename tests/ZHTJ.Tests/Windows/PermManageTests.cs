using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using RALVAZA.Base.Constant;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Module.SysManage;
using ZHTJ.Tests.Screens;
using Xunit;

namespace ZHTJ.Tests.Windows
{
    /// <summary>权限管理(导航 402)：各对象类型的对象树、授权的保存与收回、本地库上读已授权限时的框架错误对话框</summary>
    public class PermManageTests : ScreenTest
    {
        [Fact]
        public void EachObjectTypeShowsItsObjectsAndType3ExpandsAnEntryIntoItsButtons()
        {
            FormPermManage form = Open<FormPermManage>("402");
            ComboBox types = Field<ComboBox>(form, "cmbObjType");
            TreeView objects = Field<TreeView>(form, "tvObjType");
            Assert.Equal(new[] { "任务管理", "数据交换", "查询统计", "系统管理" }, objects.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Equal("402", objects.Nodes[3].Nodes[1].Tag.ToString());   // 导航模块：编号为 BizNav_GUID

            types.SelectedValue = 3;
            TreeNode entry = objects.Nodes[2].Nodes[0];                      // 查询目录
            objects.SelectedNode = entry;                                    // 业务树节点：选中窗体时展开为其按钮
            Shot("permmanage-type3");
            Assert.Equal("设计查询", Assert.Single(entry.Nodes.Cast<TreeNode>()).Text);
            Assert.IsType<ControlInfo>(entry.Nodes[0].Tag);

            foreach (var type in new[] { Tuple.Create(4, "组织机构名录"), Tuple.Create(5, "土地调查表"), Tuple.Create(6, "tbLandSurvey"), Tuple.Create(7, "国土资源部") })
            {
                types.SelectedValue = type.Item1;
                Assert.Equal(type.Item2, objects.Nodes[0].Text);
            }
        }

        [Fact]
        public void NavigationGrantIsSavedTakenBackAndReadAtTheNextLogin()
        {
            FormPermManage form = Open<FormPermManage>("402");
            DataGridView perms = Field<DataGridView>(form, "dgvObjPerm");
            Field<TreeView>(form, "tvUserType").SelectedNode = Field<TreeView>(form, "tvUserType").Nodes[0];   // 角色“系统管理员”
            // 读已授权限的语句用 SQL Server 的 isnull(,)，本地库不认；授权与保存不受影响
            Assert.ThrowsAny<Exception>(() => Field<TreeView>(form, "tvObjType").SelectedNode = Field<TreeView>(form, "tvObjType").Nodes[2].Nodes[0]);   // 查询目录
            Func<bool> usable = () =>
            {
                string msg;
                User.UserPermission = new System.Collections.Hashtable();
                Assert.True(FormLogin.Login(User, "1100001", "123456", out msg), msg);
                return PermissionUtility.getModulePermission(User, "301", EPermissionType.USEABLE);
            };
            const string rows = "select PermTypeID from Sys_ObjPerm where ObjTypeID=1 and ObjectID='301' and UserTypeID=3 and UserRoleID=1";
            Action tick = () =>   // 鼠标在“可用”的勾选框上按下、抬起
            {
                System.Drawing.Rectangle box = perms.GetCellDisplayRectangle(0, 0, false);
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, box.X + box.Width / 2, box.Y + box.Height / 2, 0);
                Call(perms, "OnMouseDown", e);
                Call(perms, "OnMouseUp", e);
            };

            tick();   // 勾上“可用”
            Assert.Equal("1", Seed.Scalar(rows).ToString());
            Assert.True(usable());

            tick();   // 取消
            Assert.Null(Seed.Scalar(rows));
            Assert.False(usable());
        }

        [Fact]
        public void SelectingAnObjectForAGranteeShowsTheErrorDialogAndTheClientGoesOn()
        {
            var handler = (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler),
                typeof(FormMain).Assembly.GetType("GALBERIX.ZHTJ.AppClient.Program").GetMethod("OnThreadException", BindingFlags.NonPublic | BindingFlags.Static));
            string shown = null;
            OnDialog = f =>
            {
                if (!(f is ThreadExceptionDialog)) return false;
                shown = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text));
                Shot("permmanage-error");
                f.DialogResult = DialogResult.Ignore;
                return true;
            };
            FormPermManage form = Open<FormPermManage>("402");
            TreeView grantees = Field<TreeView>(form, "tvUserType"), objects = Field<TreeView>(form, "tvObjType");
            Application.ThreadException += handler;
            try
            {
                // 选了角色，再点进对象树：树得到焦点时选中第一项(与 Windows 相同)，在消息循环里读已授权限
                grantees.SelectedNode = grantees.Nodes[0];
                objects.Focus();
                Wait(() => shown != null);
            }
            finally { Application.ThreadException -= handler; }
            Assert.Contains("isnull", shown);

            Assert.Same(objects.Nodes[0], objects.SelectedNode);
            Assert.True(form.Visible && Main.Visible);
            Call(form, "dgvObjPerm_CellClick", Field<DataGridView>(form, "dgvObjPerm"), new DataGridViewCellEventArgs(0, 1));   // 程序继续：“不可用”照样存下
            Assert.Equal("2", Seed.Scalar("select PermTypeID from Sys_ObjPerm where ObjTypeID=1 and ObjectID='1' and UserRoleID=1").ToString());
        }
    }
}
