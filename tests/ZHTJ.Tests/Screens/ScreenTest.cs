using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using ZHTJ.Tests.Database;

namespace ZHTJ.Tests.Screens
{
    /// <summary>
    /// 003 界面测试的底座：种子库、种子用户登录(无服务器，用本地库)、主窗体，
    /// 以及在模态消息循环里应答对话框的计时器(消息框记下内容并按 Answer 关闭，其它对话框交给 OnDialog)
    /// </summary>
    [Xunit.Collection("LoginUser")]
    public abstract class ScreenTest : IDisposable
    {
        protected readonly SeededDatabase Seed = new SeededDatabase();
        protected readonly WinUser User = LoginUser.CreateInstance();
        protected readonly List<string> Boxes = new List<string>();
        protected DialogResult Answer = DialogResult.Yes;
        protected readonly List<string> Unexpected = new List<string>();
        /// <summary>处理一个新出现的非消息框模态窗体，处理了返回 true</summary>
        protected Func<Form, bool> OnDialog = f => false;
        protected FormMain Main;
        private readonly Timer m_Timer = new Timer { Interval = 150 };

        protected ScreenTest()
        {
            User.DbConnString = Seed.ConnString;
            User.ServerIP = "127.0.0.1:1";
            User.ServerProxy = "";
            User.UserPermission = new System.Collections.Hashtable();
            string msg;
            if (!FormLogin.Login(User, "1100001", "123456", out msg)) throw new Exception(msg);
            m_Timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!f.Visible || !f.Modal) continue;
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Boxes.Add(fi != null ? (string)fi.GetValue(f) : f.Text);
                        f.DialogResult = Answer;
                    }
                    else if (!OnDialog(f))
                    {
                        Unexpected.Add(f.GetType().Name + ":" + f.Text);   // 测试没料到的对话框：记下并取消，免得卡住
                        f.DialogResult = DialogResult.Cancel;
                    }
                }
            };
            m_Timer.Start();
        }

        /// <summary>主窗体按导航编号打开窗体(由类型名创建，带节点、节点控制对象与工具栏按钮)</summary>
        protected T Open<T>(string navID) where T : AbstractDataWindow
        {
            var cache = (Dictionary<string, Type>)typeof(RALVAZA.Base.AssemblyTool)
                .GetField("typeCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // 测试宿主没有入口程序集(客户端 exe)，交给 AssemblyTool 它会找到的窗体类型
            foreach (Type t in new[] { typeof(FormMain), typeof(GALBERIX.ZHTJ.Lib.Module.Tasks.TaskExport), typeof(AbstractDataWindow) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => typeof(AbstractDataWindow).IsAssignableFrom(t)))
                cache[t.FullName] = t;
            if (Main == null) { Main = new FormMain(); Main.Show(); }
            DataClassTree tree = (DataClassTree)Main.Controls.Find("tvNav", true)[0];
            T win = (T)Main.OpenDataWindow((DataClassTreeNode)tree.Nodes.Find(navID, true)[0]);
            Application.DoEvents();
            return win;
        }

        /// <summary>按工具栏上的功能按钮</summary>
        protected static void Click(AbstractDataWindow win, string name) { win.FindButtonByName(name).PerformClick(); Application.DoEvents(); }

        protected static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (fi != null) return (T)fi.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        protected static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (mi != null) return mi.Invoke(o, args);
            }
            throw new MissingMethodException(name);
        }

        /// <summary>文件对话框(Mono 的对话框窗体)：文件名框填入 file 并按“保存/打开”；不是文件对话框时返回 false</summary>
        protected static bool ChooseFile(Form f, string file)
        {
            ComboBox name = Descendants(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (name == null || !(f.AcceptButton is Button)) return false;
            name.Text = file;
            ((Button)f.AcceptButton).PerformClick();
            return true;
        }

        static IEnumerable<Control> Descendants(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x))); }

        protected object Scalar(string sql) { using (var db = Seed.Open()) return db.ExecuteScalar(sql); }
        protected void Exec(string sql) { using (var db = Seed.Open()) db.ExecuteNonQuery(sql); }

        /// <summary>
        /// 一个已发布的任务(分类 1，报表 1，截止日期在 30 天后)，由本单位(1)接收三个单位(1、2、3)的申报，
        /// 各单位报表的数据键(TaskFormStorePKID)为 任务编号*10+单位
        /// </summary>
        protected void AddTask(int id, string title)
        {
            using (var db = Seed.Open())
            {
                db.ExecuteNonQuery("insert into tbTaskInfo (TaskInfoID, Title, TaskClassID, TaskStatusNum, SendTypeID, ManageOrganID, Creator, CreatDatetime, EndDate, IsModified, StatYear, StatMonth) values (@ID, @Title, 1, 2, 1, 1, '系统管理员', @Today, @EndDate, 0, 2026, 12)",
                    RALVAZA.SystemFrame.ReflectionHelper.GetSqlParameterArray(new object[] { id, title, DateTime.Today, DateTime.Today.AddDays(30) }, new[] { "ID", "Title", "Today", "EndDate" }, RALVAZA.Base.DataAccess.EDataBaseType.ACCESS));
                db.ExecuteNonQuery(string.Format("insert into tbTaskFormInfo (TaskFormInfoID, TaskInfoID, TaskFormID, IsMultied, IsPublic) values ({0}, {0}, 1, 0, 0)", id));
                db.ExecuteNonQuery(string.Format("insert into tbVersion (VersionNum, TableName, PKValue, VerNumber) values ({0}, 'TBTASKINFO', {0}, 1)", id));
                for (int organ = 1; organ <= 3; organ++)
                {
                    db.ExecuteNonQuery(string.Format("insert into tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, AcceptOrganID, NextAcceptOrganID, AcceptStatusNum, OrganName, AdminAreaNum, IsPublic) " +
                        "select {0}, {1}, OrganClassID, 1, OrganClassID, 2, ClassName, (select AdminAreaNum from tbAdminAreaClass where AdminAreaClassID = IntTarget), 1 from Sys_OrganClass where OrganClassID = {2}", id * 10 + organ, id, organ));
                    db.ExecuteNonQuery(string.Format("insert into tbTaskOrganFormInfo (TaskOrganFormID, TaskOrganID, TaskFormInfoID, TaskFormStorePKID) values ({0}, {0}, {1}, {0})", id * 10 + organ, id));
                }
            }
        }

        /// <summary>设了环境变量 SCREENS_SHOT_DIR 时截下整个屏幕(只供人看，不进仓库)</summary>
        protected static void Shot(string name)
        {
            string dir = Environment.GetEnvironmentVariable("SCREENS_SHOT_DIR");
            if (string.IsNullOrEmpty(dir)) return;
            for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(30); }
            Process.Start("import", "-window root " + System.IO.Path.Combine(dir, name + ".png")).WaitForExit();
        }

        public virtual void Dispose()
        {
            m_Timer.Dispose();
            if (Main != null) Main.Dispose();
            Seed.Dispose();
        }
    }
}
