using System;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.Lib;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using RALVAZA.Windows.Module.ClassTree.Functions;
using ZHTJ.Tests.Database;
using Xunit;

namespace ZHTJ.Tests.Client
{
    /// <summary>客户端的启动：没有用户时注册、登录(无服务器时用本地库)与主窗体的导航</summary>
    [Collection("LoginUser")]
    public class ClientStartTests : IDisposable
    {
        private readonly SeededDatabase m_Db = new SeededDatabase();
        private readonly WinUser m_User = LoginUser.CreateInstance();

        public ClientStartTests()
        {
            m_User.DbConnString = m_Db.ConnString;
            m_User.ServerIP = "127.0.0.1:1";   // 没有服务器在听
            m_User.ServerProxy = "";
            m_User.UserPermission = new System.Collections.Hashtable();   // 同一进程里的单例用户再次登录
            // AssemblyTool 按入口程序集(客户端 exe)的引用找窗体类型；测试宿主没有入口程序集，这里把 exe 会找到的类型交给它
            var cache = (System.Collections.Generic.Dictionary<string, Type>)typeof(RALVAZA.Base.AssemblyTool)
                .GetField("typeCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            foreach (Type t in new[] { typeof(FormMain), typeof(GALBERIX.ZHTJ.Lib.Module.TaskQuery.frmQueryResult), typeof(AbstractDataWindow) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => typeof(AbstractDataWindow).IsAssignableFrom(t)))
                cache[t.FullName] = t;
            cache["No.Such.Window"] = null;
        }

        public void Dispose() { m_Db.Dispose(); }

        [Fact]
        public void SeedUserLogsInOnTheLocalDatabaseWhenNoServerAnswers()
        {
            string msg;
            Assert.True(FormLogin.Login(m_User, "1100001", "123456", out msg), msg);
            Assert.False(m_User.NetConnect);
            Assert.Equal(100001, m_User.UserID);
            Assert.Equal("系统管理员", m_User.UserShowName);
            Assert.True(m_User.OrganID > 0);
            Assert.Equal(m_Db.ConnString, m_User.DbConnString);
        }

        [Fact]
        public void WrongPasswordAndUnknownUserAreRefusedWithTheLoginMessage()
        {
            string msg;
            Assert.False(FormLogin.Login(m_User, "1100001", "654321", out msg));
            Assert.Equal("用户名称或者密码输入有误。", msg);
            Assert.False(FormLogin.Login(m_User, "nobody", "123456", out msg));
            Assert.Equal("数据库中无此登录用户。", msg);
        }

        [Fact]
        public void StartWithNoUserRegistersFromAKeyAndLogsInAsTheRegisteredUser()
        {
            string key;
            using (RALVAZA.Base.DataAccess.Database db = m_Db.Open())
            {
                db.ExecuteNonQuery("delete from Sys_UserDef");
                key = UserKeyManage.CreateKeySerialNum(db, "100002", "1", "2");   // 服务器一方给 2100002(角色 1，机构 2)的序列号
            }
            using (DialogDriver driver = new DialogDriver())
            using (Timer timer = new Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    Form form = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f is FormUserRegister || f is FormLogin);
                    if (form == null) return;
                    timer.Stop();
                    if (form is FormLogin) { form.Close(); return; }   // 没有注册窗体
                    form.Controls.Find("txtUserSerialNum", true)[0].Text = "2100002";
                    form.Controls.Find("txtUserKey", true)[0].Text = key;
                    ((Button)form.Controls.Find("btnCheck", true)[0]).PerformClick();
                    form.Controls.Find("txtPWD", true)[0].Text = form.Controls.Find("txtPWD2", true)[0].Text = "654321";
                    ((Button)form.Controls.Find("btnRegister", true)[0]).PerformClick();
                };
                timer.Start();
                Assert.True(Program.Login(m_User));
                Assert.Equal(new[] { "注册成功！" }, driver.Messages);
            }
            Assert.Equal(100002, m_User.UserID);
            Assert.Equal(2, m_User.OrganID);
        }

        [Fact]
        public void MainWindowBuildsTheNavigationAndOpensAJoinedScreenWithItsButtons()
        {
            using (RALVAZA.Base.DataAccess.Database db = m_Db.Open())
            {
                db.ExecuteNonQuery("INSERT INTO Sys_BizNavigation (BizNavID, PBizNavID, BizNav_GUID, NavName, Implement, SortNum, DataWinName, NavXML) VALUES (999, 4, '999', '未加入的窗体', 0, 99, 'No.Such.Window', NULL)");
                db.ExecuteNonQuery("INSERT INTO Sys_ObjPerm VALUES (999, '999', 1, 1, 1, 3, 1)");
            }
            string msg;
            Assert.True(FormLogin.Login(m_User, "1100001", "123456", out msg), msg);
            using (FormMain main = new FormMain())
            {
                main.Show();
                DataClassTree tree = (DataClassTree)main.Controls.Find("tvNav", true)[0];
                Assert.Equal(new[] { "任务管理", "数据交换", "查询统计", "系统管理" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());

                DataClassTreeNode perm = (DataClassTreeNode)tree.Nodes.Find("402", true)[0];
                Assert.Equal("402", ((TreeNodeInfo)perm.Tag).BizNavClassID);
                AbstractDataWindow win = main.OpenDataWindow(perm);
                Assert.Equal("RALVAZA.Windows.Module.SysManage.FormPermManage", win.GetType().FullName);
                Assert.Same(perm, win.m_TreeNode);
                Assert.Same(perm.TagObj, win.OwnerDataCtrl);
                Assert.True(win.MdiParent == main && win.Visible);
                Assert.NotNull(win.FindButtonByName("tsbtnClose"));
                Assert.Same(win, main.OpenDataWindow(perm));

                Assert.Null(main.OpenDataWindow((DataClassTreeNode)tree.Nodes.Find("999", true)[0]));
            }
        }

        [Fact]
        public void AnEntryTheUserMayNotUseIsNotShown()
        {
            // 角色 1 对 301 另有“不可用”(PermTypeID 2)；402 没有权限记录(导航没有记录即不可用)；组 2 不可用则其下级一并不显示
            using (RALVAZA.Base.DataAccess.Database db = m_Db.Open())
            {
                db.ExecuteNonQuery("INSERT INTO Sys_ObjPerm VALUES (901, '301', 1, 2, 1, 3, 1), (902, '2', 1, 2, 1, 1, 100001)");
                db.ExecuteNonQuery("DELETE FROM Sys_ObjPerm WHERE ObjectID = '402'");
            }
            string msg;
            Assert.True(FormLogin.Login(m_User, "1100001", "123456", out msg), msg);
            using (FormMain main = new FormMain())
            {
                main.Show();
                DataClassTree tree = (DataClassTree)main.Controls.Find("tvNav", true)[0];
                Assert.Equal(new[] { "任务管理", "查询统计", "系统管理" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
                Assert.Equal(new[] { "查询结果", "任务统计", "统计报表管理" }, tree.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
                Assert.Equal(new[] { "角色管理" }, tree.Nodes[2].Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray());
            }
        }
    }
}
