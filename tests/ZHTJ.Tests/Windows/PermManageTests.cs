/*
 * Exercises the permission manager window at navigation 402 through its private controls. Choosing
 * a type in cmbObjType rebuilds the object tree, and selecting a grantee and an object fills the
 * permission grid. Ticking a grid row by simulated mouse clicks writes or removes Sys_ObjPerm rows
 * straight away. The second test then logs in again with a new main window to check which
 * navigation entries and buttons the stored grants leave visible.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Module.SysManage;
using ZHTJ.Tests.Screens;
using Xunit;

namespace ZHTJ.Tests.Windows
{
    /// <summary>权限管理(导航 402)：各对象类型的对象树；已授权限的显示、授权的保存与收回</summary>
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

            // Under object type 3, selecting a form entry adds its buttons as child nodes, here
            // one node tagged with a ControlInfo.
            types.SelectedValue = 3;
            TreeNode entry = objects.Nodes[2].Nodes[0];                      // 查询目录
            objects.SelectedNode = entry;                                    // 业务树节点：选中窗体时展开为其按钮
            Shot("permmanage-type3");
            Assert.Equal("设计查询", Assert.Single(entry.Nodes.Cast<TreeNode>()).Text);
            Assert.IsType<ControlInfo>(entry.Nodes[0].Tag);

            // Types 4 to 7 each fill the tree from a different source; the first node's text tells
            // them apart.
            foreach (var type in new[] { Tuple.Create(4, "组织机构名录"), Tuple.Create(5, "土地调查表"), Tuple.Create(6, "tbLandSurvey"), Tuple.Create(7, "国土资源部") })
            {
                types.SelectedValue = type.Item1;
                Assert.Equal(type.Item2, objects.Nodes[0].Text);
            }
        }

        [Fact]
        public void StoredGrantsAreShownTickedAndSavingKeepsThemUntilTakenBack()
        {
            FormPermManage form = Open<FormPermManage>("402");
            ComboBox types = Field<ComboBox>(form, "cmbObjType");
            TreeView grantees = Field<TreeView>(form, "tvUserType"), objects = Field<TreeView>(form, "tvObjType");
            DataGridView perms = Field<DataGridView>(form, "dgvObjPerm");
            grantees.SelectedNode = grantees.Nodes[0];   // 角色“系统管理员”
            // ticked joins, with commas, the column-2 names of rows whose column-0 check value is
            // "1"; an empty grid gives "".
            Func<string> ticked = () => string.Join(",", perms.Rows.Cast<DataGridViewRow>().Where(r => r.Cells[0].Value.ToString() == "1").Select(r => r.Cells[2].Value));
            Action<int> tick = row =>   // 鼠标在一行的勾选框上按下、抬起
            {
                // Both mouse events target the centre of row's check cell in column 0.
                Rectangle box = perms.GetCellDisplayRectangle(0, row, false);
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, box.X + box.Width / 2, box.Y + box.Height / 2, 0);
                Call(perms, "OnMouseDown", e);
                Call(perms, "OnMouseUp", e);
            };
            Func<int, int> ink = row =>   // 画出的勾选框里深色的点
            {
                Rectangle box = perms.GetCellDisplayRectangle(0, row, false);
                using (Bitmap shot = new Bitmap(perms.Width, perms.Height))
                {
                    perms.DrawToBitmap(shot, new Rectangle(Point.Empty, perms.Size));
                    // Worked: the 81 samples form a 9×9 square around the check box centre, with
                    // k%9 and k/9 giving x and y offsets from -4 to +4. Pixels with brightness
                    // below 0.5 are counted, so a painted tick yields more dark pixels than an
                    // empty box.
                    return Enumerable.Range(0, 81).Count(k => shot.GetPixel(box.X + box.Width / 2 - 4 + k % 9, box.Y + box.Height / 2 - 4 + k / 9).GetBrightness() < 0.5f);
                }
            };
            // granted lists role 1's stored grants other than permission type 1 as
            // objtype:object:perm triples ordered by object type. usable counts type-1 objects
            // with permission 1, to show that ticking leaves those rows alone.
            const string granted = "select group_concat(ObjTypeID || ':' || ObjectID || ':' || PermTypeID, ' ') from (select * from Sys_ObjPerm where UserTypeID=3 and UserRoleID=1 and PermTypeID<>1 order by ObjTypeID)";
            const string usable = "select count(*) from Sys_ObjPerm where ObjTypeID=1 and PermTypeID=1";
            object seeded = Seed.Scalar(usable);

            objects.SelectedNode = objects.Nodes[2].Nodes[0];   // 导航模块：查询目录，种子的“可用”勾着
            Shot("permmanage-stored");
            Assert.Equal("可用", ticked());
            // Row 0 draws darker than row 1, showing that the stored tick is also painted.
            Assert.True(ink(0) > ink(1));
            tick(1);                                            // 不可用
            types.SelectedValue = 3;
            TreeNode messages = objects.Nodes[0].Nodes[2];
            objects.SelectedNode = messages;                    // 业务树节点：催办消息展开为其按钮
            objects.SelectedNode = messages.Nodes[1];           // 全部消息
            tick(1);
            // Worked: ticking row 1 on the query entry stored 1:301:2, and ticking row 1 on all
            // messages stored 3:1025:2, while the usable count stayed as seeded.
            Assert.Equal("1:301:2 3:1025:2", Seed.Scalar(granted));
            Assert.Equal(seeded, Seed.Scalar(usable));

            objects.SelectedNode = messages.Nodes[0];           // 未读消息是另一个权限对象
            // Unread messages is a separate object, so it starts with nothing ticked.
            Assert.Equal("", ticked());
            tick(1);
            objects.SelectedNode = objects.Nodes[2].Nodes[2];   // 任务统计：由表填充的子结点“名称”的按钮“关闭”
            objects.SelectedNode = objects.Nodes[2].Nodes[2].Nodes[0].Nodes[2];
            tick(1);
            objects.SelectedNode = messages.Nodes[1];
            Assert.Equal("不可用", ticked());
            tick(1);                                            // 收回按钮的“不可用”
            types.SelectedValue = 1;
            objects.SelectedNode = objects.Nodes[2].Nodes[0];
            Assert.Equal("可用,不可用", ticked());
            // Worked: the second tick on all messages removed 3:1025:2, while unread messages
            // (3:1024) and the table-filled button (3:30310117) were added, and 1:301:2 remains.
            Assert.Equal("1:301:2 3:1024:2 3:30310117:2", Seed.Scalar(granted));

            types.SelectedValue = 4;                            // 换了对象类型，没选对象
            // With type 4 chosen but no object selected, a tick only shows a message and the
            // stored grants stay as they were.
            tick(0);
            Assert.Equal(new[] { "请选择一个对象！" }, Messages.ToArray());
            Assert.Equal("1:301:2 3:1024:2 3:30310117:2", Seed.Scalar(granted));

            // Disposing the main window and logging in as 1100001 with a fresh permission table
            // rebuilds navigation from the stored grants.
            Main.Dispose();                                     // 重新登录：查询目录不再显示，别的导航照旧
            string msg;
            User.UserPermission = new System.Collections.Hashtable();
            Assert.True(FormLogin.Login(User, "1100001", "123456", out msg), msg);
            Main = new FormMain();
            Main.Show();
            Assert.Equal(new[] { "查询结果", "任务统计", "统计报表管理" }, Tree.Nodes[2].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Equal(new[] { "任务定义", "需要我填报的任务", "催办消息" }, Tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            string[] buttons = Open<AbstractDataWindow>("102").FunControlsParent.Items.OfType<ToolStripButton>().Select(b => b.Text).ToArray();
            Assert.DoesNotContain("未读消息", buttons);        // 按钮的“不可用”在重新登录后生效，收回的不影响
            Assert.Contains("全部消息", buttons);
            // Tree.Nodes[2].Nodes[1] is task statistics here because the query entry is no longer
            // listed; its child window lacks the 关闭 button that received 不可用 above.
            AbstractDataWindow report = Main.OpenDataWindow((DataClassTreeNode)Tree.Nodes[2].Nodes[1].Nodes[0]);   // 组织机构名录
            Assert.Equal(new[] { "重新统计", "上一步" }, report.FunControlsParent.Items.OfType<ToolStripButton>().Select(b => b.Text).ToArray());
        }
    }
}
