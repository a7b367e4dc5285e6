/*
 * Drives client start-up against the seeded local database through direct logins with
 * FormLogin.Login and the first-run registration form that Program.Login shows when Sys_UserDef is
 * empty. It also checks the main window's navigation tree, which is built from Sys_BizNavigation
 * and Sys_ObjPerm. Modal forms are answered by the OnDialog callback inherited from ScreenTest,
 * which gets each shown form; returning false cancels a form the test does not expect. Messages
 * collects the message boxes shown. Register must run before Program.Login because it empties the
 * user table and installs the callback that start-up relies on.
 */
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.Lib;
using RALVAZA.Base.Constant;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Module.ClassTree.Functions;
using Xunit;

namespace ZHTJ.Tests.Client
{
    /// <summary>客户端的启动：没有用户时注册、登录(无服务器时用本地库)与主窗体的导航</summary>
    public class ClientStartTests : ScreenTest
    {
        [Fact]
        public void SeedUserLogsInOnTheLocalDatabaseWhenNoServerAnswers()
        {
            // 进程里唯一的登录用户再次登录(底座已登录过一次)：角色、机构与权限重新装载
            string msg;
            // The seeded administrator logs in with the right password. NetConnect stays false
            // because no server answers, and the user ends up on the seed connection string.
            Assert.True(FormLogin.Login(User, "1100001", "123456", out msg), msg);
            Assert.False(User.NetConnect);
            Assert.Equal(100001, User.UserID);
            Assert.Equal("系统管理员", User.UserShowName);
            Assert.Equal("1 1 1", User.Roles + " " + User.Organs + " " + User.OrganID);
            // For this user, the BIZNAV permission group holds 17 entries after the reload.
            Assert.Equal(17, ((Hashtable)User.UserPermission[EPermissionGroup.BIZNAV.ToString()]).Count);
            Assert.Equal(Seed.ConnString, User.DbConnString);
        }

        [Fact]
        public void WrongPasswordAndUnknownUserAreRefusedWithTheLoginMessage()
        {
            string msg;
            // A known user with a wrong password and an unknown login name get different messages,
            // so the two refusals can be told apart.
            Assert.False(FormLogin.Login(User, "1100001", "654321", out msg));
            Assert.Equal("用户名称或者密码输入有误。", msg);
            Assert.False(FormLogin.Login(User, "nobody", "123456", out msg));
            Assert.Equal("数据库中无此登录用户。", msg);
        }

        /// <summary>
        /// 库中没有用户；服务器一方给 2100002(角色 1，机构 2)的序列号(bad 时改坏第一个字符)。启动时的注册窗体：
        /// 填用户名与序列号并检查，合法(注册按钮可用)时填口令注册，否则关掉窗体
        /// </summary>
        string Register(bool bad)
        {
            string key;
            using (var db = Seed.Open())
            {
                db.ExecuteNonQuery("delete from Sys_UserDef");
                // The key is created after the user table is cleared, so start-up finds no user
                // and shows the registration form instead of the login form.
                key = UserKeyManage.CreateKeySerialNum(db, "100002", "1", "2");
            }
            // Swapping the first character between Y and W keeps the key's length but makes it
            // invalid. For example, a key starting with Y comes out starting with W.
            if (bad) key = (key[0] == 'Y' ? "W" : "Y") + key.Substring(1);
            Form register = null;
            OnDialog = f =>
            {
                if (!(f is FormUserRegister)) return false;   // 没有注册窗体(如登录窗体)：取消
                // Only the first registration form is scripted; any later registration form is
                // accepted without being filled.
                if (register == null)
                {
                    register = f;
                    // BeginInvoke defers the typing and clicking until the modal form's own
                    // message loop runs, so the controls exist and the clicks behave as a user's
                    // would.
                    f.BeginInvoke((MethodInvoker)delegate
                    {
                        f.Controls.Find("txtUserSerialNum", true)[0].Text = "2100002";
                        f.Controls.Find("txtUserKey", true)[0].Text = key;
                        ((Button)f.Controls.Find("btnCheck", true)[0]).PerformClick();
                        Button ok = (Button)f.Controls.Find("btnRegister", true)[0];
                        // If btnRegister is still disabled after the check, the key was rejected.
                        // Closing the form ends start-up, which the bad-key test expects.
                        if (!ok.Enabled) { f.Close(); return; }
                        f.Controls.Find("txtPWD", true)[0].Text = f.Controls.Find("txtPWD2", true)[0].Text = "654321";
                        ok.PerformClick();
                        // Without this close, a form left open after a failed save would keep the
                        // modal loop, and so Program.Login, from returning.
                        if (f.Visible) f.Close();   // 注册失败时窗体仍开着
                    });
                }
                return true;
            };
            return key;
        }

        [Fact]
        public void StartWithNoUserRegistersFromAKeyAndLogsInAsTheRegisteredUser()
        {
            string key = Register(false);
            // Program.Login runs registration and then logs in with the registered user name and
            // password, and only the success box may appear.
            Assert.True(Program.Login(User));
            Assert.Equal(new[] { "注册成功！" }, Messages);
            // 以注册的用户与口令登录：角色与机构由序列号解出
            Assert.Equal("100002 1 2", User.UserID + " " + User.Roles + " " + User.OrganID);
            Assert.Equal(key, User.KeySerialNum);
        }

        [Fact]
        public void ABadKeyIsRefusedAndTheStartEnds()
        {
            Register(true);
            Assert.False(Program.Login(User));
            Assert.Equal(new[] { "不合法的用户名或序列号！" }, Messages);
            // The refused key left Sys_UserDef without any row.
            Assert.Null(Seed.Scalar("select UserID from Sys_UserDef"));
        }

        [Fact]
        public void ARegistrationTheDatabaseRefusesLeavesTheUserTablesAsTheyWere()
        {
            Register(false);
            // The trigger makes registration fail partway, when it reaches Sys_UserOrganRelation.
            // The asserts below show no user row and an unchanged count of role links, so earlier
            // writes are not kept.
            Seed.Exec("CREATE TRIGGER refuse BEFORE INSERT ON Sys_UserOrganRelation BEGIN SELECT RAISE(ABORT, '库已锁定'); END");
            object roles = Seed.Scalar("select count(*) from Sys_UserRoleRelation");
            Assert.False(Program.Login(User));
            Assert.Equal(new[] { "注册失败！" }, Messages);
            Assert.Null(Seed.Scalar("select UserID from Sys_UserDef"));
            Assert.Equal(roles, Seed.Scalar("select count(*) from Sys_UserRoleRelation"));
        }

        [Fact]
        public void MainWindowBuildsTheNavigationAndOpensAJoinedScreenWithItsButtons()
        {
            // Entry 999 names a window class that does not exist, so OpenDataWindow returns null
            // for it at the end of the test.
            Seed.Exec("INSERT INTO Sys_BizNavigation (BizNavID, PBizNavID, BizNav_GUID, NavName, Implement, SortNum, DataWinName, NavXML) VALUES (999, 4, '999', '未加入的窗体', 0, 99, 'No.Such.Window', NULL)",
                "INSERT INTO Sys_ObjPerm VALUES (999, '999', 1, 1, 1, 3, 1)");
            // 装载时填充所有结点：由表填充的下级又有由表填充的下级
            string organs = "<TypeID>DataRecord</TypeID><TableName>Sys_OrganClass</TableName><PrimaryKey>OrganClassID</PrimaryKey><LableNameField>ClassName</LableNameField>";
            // Entry 998 fills the organ-class table at the first level and again under each of its
            // nodes. With three rows in that table, each of its three children has three children,
            // giving the 3, 3, 3 asserted below.
            Seed.Exec("INSERT INTO Sys_BizNavigation (BizNavID, PBizNavID, BizNav_GUID, NavName, Implement, SortNum, DataWinName, NavXML) VALUES (998, 4, '998', '机构', 0, 98, NULL, "
                + "'<DataClassTreeNodeInfo><Lable>机构</Lable><TreeFillType>OnLoadFillAllNode</TreeFillType><ChildInfo><DataClassTreeNodeInfo>" + organs
                + "<ChildInfo><DataClassTreeNodeInfo>" + organs + "</DataClassTreeNodeInfo></ChildInfo></DataClassTreeNodeInfo></ChildInfo></DataClassTreeNodeInfo>')",
                "INSERT INTO Sys_ObjPerm VALUES (998, '998', 1, 1, 1, 3, 1)");
            string msg;
            Assert.True(FormLogin.Login(User, "1100001", "123456", out msg), msg);
            // Opening navigation ID 402 shows the permission-management screen as a visible MDI
            // child of Main. The asserts tie that window to its tree node and to the node's data
            // object.
            AbstractDataWindow win = Open<AbstractDataWindow>("402");
            TreeNode organNav = Tree.Nodes.Find("998", true)[0];
            Assert.Equal(new[] { 3, 3, 3 }, organNav.Nodes.Cast<TreeNode>().Select(n => n.Nodes.Count).ToArray());
            Assert.Equal(new[] { "任务管理", "数据交换", "查询统计", "系统管理" }, Tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            DataClassTreeNode perm = (DataClassTreeNode)Tree.Nodes.Find("402", true)[0];
            Assert.Equal("402", ((TreeNodeInfo)perm.Tag).BizNavClassID);
            Assert.Equal("RALVAZA.Windows.Module.SysManage.FormPermManage", win.GetType().FullName);
            Assert.Same(perm, win.m_TreeNode);
            Assert.Same(perm.TagObj, win.OwnerDataCtrl);
            Assert.True(win.MdiParent == Main && win.Visible);
            Assert.NotNull(win.FindButtonByName("tsbtnClose"));
            // Opening the same node again returns the window already open instead of a second one.
            Assert.Same(win, Main.OpenDataWindow(perm));
            Assert.Null(Main.OpenDataWindow((DataClassTreeNode)Tree.Nodes.Find("999", true)[0]));
        }

        [Fact]
        public void AnEntryTheUserMayNotUseIsNotShown()
        {
            // 角色 1 对 301 另有“不可用”(PermTypeID 2)；402 没有权限记录(导航没有记录即不可用)；组 2 不可用则其下级一并不显示
            Seed.Exec("INSERT INTO Sys_ObjPerm VALUES (901, '301', 1, 2, 1, 3, 1), (902, '2', 1, 2, 1, 1, 100001)",
                "DELETE FROM Sys_ObjPerm WHERE ObjectID = '402'");
            string msg;
            Assert.True(FormLogin.Login(User, "1100001", "123456", out msg), msg);
            // Main is replaced by a new FormMain shown after this login, because the tree is built
            // from the permissions loaded at login.
            Main = new FormMain();
            Main.Show();
            Assert.Equal(new[] { "任务管理", "查询统计", "系统管理" }, Tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            // With 数据交换 hidden, index 1 is 查询统计, and the list of its children no longer holds
            // entry 301.
            Assert.Equal(new[] { "查询结果", "任务统计", "统计报表管理" }, Tree.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            Assert.Equal(new[] { "角色管理" }, Tree.Nodes[2].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
        }
    }
}
