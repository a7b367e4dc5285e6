using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.AppClient.Module;
using GALBERIX.ZHTJ.AppClient.Module.Tasks;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using ZHTJ.Tests.Database;
using Xunit;

namespace ZHTJ.Tests.Client
{
    /// <summary>001 的数据交换窗体从主窗体打开后的作业</summary>
    [Collection("LoginUser")]
    public class ClientJobTests : IDisposable
    {
        private readonly SeededDatabase m_Db = new SeededDatabase();
        private readonly WinUser m_User = LoginUser.CreateInstance();

        public ClientJobTests()
        {
            m_User.DbConnString = m_Db.ConnString;
            m_User.ServerIP = "127.0.0.1:1";
            m_User.ServerProxy = "";
            m_User.UserPermission = new System.Collections.Hashtable();
            string msg;
            Assert.True(FormLogin.Login(m_User, "1100001", "123456", out msg), msg);
            var cache = (System.Collections.Generic.Dictionary<string, Type>)typeof(RALVAZA.Base.AssemblyTool)
                .GetField("typeCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            foreach (Type t in typeof(FormMain).Assembly.GetTypes().Where(t => typeof(AbstractDataWindow).IsAssignableFrom(t)))
                cache[t.FullName] = t;
            // 一个下级单位报上来的任务与发给本单位的两条催办消息(一条 IsLooked=0，一条为空)
            Exec("INSERT INTO tbTaskInfo (TaskInfoID, Title, TaskClassID, TaskStatusNum, SendTypeID, ManageOrganID, EndDate) VALUES (1, '土地调查年报', 1, 2, 1, 1, '2030-12-31')",
                 "INSERT INTO tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, AcceptOrganID, NextAcceptOrganID, AcceptStatusNum, OrganName) VALUES (1, 1, 2, 1, 1, 3, '示例省')",
                 "INSERT INTO tbTaskMsgDetailInfo VALUES (1, '请尽快填报', '2026-12-01'), (2, '再次催办', '2026-12-02')",
                 "INSERT INTO tbTaskMsgInfo VALUES (1, 1, 1, 2, 1, 0, NULL), (2, 1, 2, 2, 1, NULL, NULL)");
        }

        public void Dispose() { m_Db.Dispose(); }

        private void Exec(params string[] sqls)
        {
            using (RALVAZA.Base.DataAccess.Database db = m_Db.Open())
                foreach (string sql in sqls) db.ExecuteNonQuery(sql);
        }

        private object Scalar(string sql)
        {
            using (RALVAZA.Base.DataAccess.Database db = m_Db.Open()) return db.ExecuteScalar(sql);
        }

        private static AbstractDataWindow Open(FormMain main, string navID)
        {
            DataClassTree tree = (DataClassTree)main.Controls.Find("tvNav", true)[0];
            return main.OpenDataWindow((DataClassTreeNode)tree.Nodes.Find(navID, true)[0]);
        }

        private static void Click(AbstractDataWindow win, string name)
        {
            win.OnFunControlClickEvent(win.FindButtonByName(name), EventArgs.Empty);
        }

        private static DataGridView Grid(Control win, string name)
        {
            return win.Controls.Find(name, true)[0].Controls.OfType<DataGridView>().First();
        }

        [Fact]
        public void MessageListShowsUnreadAndAllOpensDetailAndMarksSelectedAndAllRead()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                AbstractDataWindow win = Open(main, "102");
                Assert.Equal("MessageListForm", win.GetType().Name);
                DataGridView grid = Grid(win, "dataGridView1");
                Assert.Equal(2, grid.Rows.Count);
                DataRow first = ((DataRowView)grid.Rows[0].DataBoundItem).Row;
                Assert.Equal("土地调查年报", first["TaskTitle"]);

                // 详细信息：标记为已读
                using (MessageDetail detail = new MessageDetail(first))
                {
                    Assert.Equal("请尽快填报", detail.Controls.Find("txtMsg", true)[0].Text);
                    detail.Show();
                    ((Button)detail.Controls.Find("btnRead", true)[0]).PerformClick();
                    Assert.Equal(DialogResult.OK, detail.DialogResult);
                }
                Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM tbTaskMsgInfo WHERE IsLooked = 1 AND LookedUser = 100001")));
                Click(win, "ViewUnreadMsg");
                Assert.Equal(1, grid.Rows.Count);
                Click(win, "ViewAllMsg");
                Assert.Equal(2, grid.Rows.Count);

                // 右键：选中的标为已读，再全部标为已读
                Click(win, "ViewUnreadMsg");
                grid.ClearSelection();
                grid.Rows[0].Selected = true;
                ContextMenuStrip menu = win.Controls.Find("dataGridView1", true)[0].ContextMenuStrip;
                menu.Items["cmBtnMaskAsReadSelectedToolStripMenuItem"].PerformClick();
                Assert.Equal(0, grid.Rows.Count);
                Exec("UPDATE tbTaskMsgInfo SET IsLooked = 0");
                menu.Items["cmBtnMaskAsReadToolStripMenuItem"].PerformClick();
                Assert.Equal(0, grid.Rows.Count);
                Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM tbTaskMsgInfo WHERE IsLooked = 1")));

                Click(win, "Close");
                Assert.True(win.IsDisposed || !win.Visible);
            }
        }

        [Fact]
        public void TaskListWindowListsTheTasksToFillIn()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                AbstractDataWindow win = Open(main, "37");
                Assert.Equal("TaskImport", win.GetType().Name);
                DataGridView grid = Grid(win, "devgrcTaskList");
                Assert.True(grid.Visible);
                Assert.Equal(1, grid.Rows.Count);
                Assert.NotNull(win.FindButtonByName("btnUploadMsg"));
            }
        }
    }
}
