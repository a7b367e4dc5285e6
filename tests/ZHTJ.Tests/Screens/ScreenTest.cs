/*
 * Two shared bases for the screen tests. DialogDriver runs a 100 ms timer that finds the topmost
 * visible modal form on each tick and answers it. Message boxes go into Messages and are closed
 * with Answer. Other forms go to OnDialog first, then to built-in handlers for known forms, and
 * anything left is logged into Unexpected and cancelled. The driver also offers reflection,
 * screenshot and repository-root helpers. ScreenTest adds a seeded database, a logged-in user, the
 * main form, and helpers to seed tasks and open windows; it disposes the timer, main form and
 * database in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using ZHTJ.Tests.Database;

namespace ZHTJ.Tests
{
    /// <summary>
    /// 各测试共用的助手。实例：在模态消息循环里应答最上层的模态窗体的计时器——消息框记下内容并按 Answer 关闭，
    /// 其它先交给 OnDialog，再照用户所为：更新提示选“获取更新”，任务列表全选后确定，进度窗体的工作结束(关闭按钮出现)时按关闭；
    /// 没料到的对话框记下并取消，免得卡住。静态：反射取字段与调方法、截屏、仓库根目录、交给 AssemblyTool 的窗体类型
    /// </summary>
    public class DialogDriver : IDisposable
    {
        /// <summary>
        /// Text of each message box, in the order the boxes were answered.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        /// <summary>
        /// "type:caption" of each dialog nobody handled.
        /// </summary>
        public readonly List<string> Unexpected = new List<string>();
        /// <summary>按下了关闭按钮的进度窗体</summary>
        public readonly List<Form> Closed = new List<Form>();
        /// <summary>
        /// ScreenTest changes this default to Yes; a test may set it again.
        /// </summary>
        public DialogResult Answer = DialogResult.No;
        /// <summary>处理一个非消息框的模态窗体，处理了返回 true(计时器不可重入：会弹出对话框的操作用 BeginInvoke 做)</summary>
        public Func<Form, bool> OnDialog = f => false;
        /// <summary>
        /// A box answered through BeginInvoke can still be open on the next tick; this set keeps it
        /// from being logged twice.
        /// </summary>
        private readonly HashSet<Form> m_Handled = new HashSet<Form>();
        /// <summary>
        /// A WinForms timer ticks from the message loop, so it also fires inside the modal loops of
        /// ShowDialog and message boxes.
        /// </summary>
        private readonly Timer m_Timer = new Timer { Interval = 100 };

        /// <summary>
        /// 窗体事件中未处理的异常如程序的 Main 那样处理后继续(写到错误输出)：Mono 没有处理时调用 Application.Exit，
        /// 以后的窗体都被关掉
        /// </summary>
        static DialogDriver()
        {
            Application.ThreadException += (s, e) => Console.Error.WriteLine(e.Exception);
        }

        public DialogDriver()
        {
            m_Timer.Tick += delegate
            {
                Form f;
                // The last visible modal form in OpenForms is taken as the one on top.
                try { f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && x.Modal); }
                catch (InvalidOperationException) { return; }   // 别的线程正在开关窗体
                if (f == null) return;
                string type = f.GetType().Name;
                if (type == "MessageBoxForm")
                {
                    // Add returns false for a box already answered.
                    if (!m_Handled.Add(f)) return;
                    Messages.Add(Field<string>(f, "msgbox_text"));
                    // 工作线程弹出的消息框在它自己的线程上回答：跨线程关窗体时 Mono 的 X11 计时器表会被两个线程同时改
                    MethodInvoker answer = delegate { f.DialogResult = Answer; f.Close(); };
                    // InvokeRequired is true when the box belongs to a worker thread.
                    if (f.InvokeRequired) f.BeginInvoke(answer); else answer();
                }
                else if (OnDialog(f)) { }
                else if (type == "OptionForm") Field<Button>(f, "button2").PerformClick();
                else if (type == "CustomTaskList")
                {
                    // Ticks every task row, then confirms.
                    foreach (DataGridViewRow r in Field<DataGridView>(f, "dgvTaskList").Rows) r.Cells["colSelect"].Value = true;
                    Field<Button>(f, "btnOK").PerformClick();
                }
                else if (type == "FormDataUpdate")
                {
                    Button close = Field<Button>(f, "btnClose");
                    // While the close button is hidden the work is still running, so the form is
                    // left alone and retried on the next tick.
                    if (close.Visible) { Closed.Add(f); close.PerformClick(); }
                }
                else
                {
                    Unexpected.Add(type + ":" + f.Text);
                    // Cancel closes an unknown modal dialog so the test does not hang.
                    f.DialogResult = DialogResult.Cancel;
                }
            };
            m_Timer.Start();
        }

        /// <summary>模态运行进度窗体(001 或 003 的 FormDataUpdate)，工作结束时由本助手关掉；返回其日志</summary>
        public string Run(Form progress)
        {
            using (progress)
            {
                // ShowDialog blocks in its modal loop until the timer presses close; the log is
                // read before using disposes the form.
                progress.ShowDialog();
                return Field<Control>(progress, "txtLogs").Text;
            }
        }

        public virtual void Dispose() { m_Timer.Dispose(); }

        /// <summary>
        /// Walks up the base types because GetField on a derived type does not return a base
        /// class's private fields. It throws MissingFieldException if none is found, and the cast
        /// throws if T does not match.
        /// </summary>
        public static T Field<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (fi != null) return (T)fi.GetValue(o);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// The parameter types come from the arguments' runtime types, so a null argument throws.
        /// The search looks at one class at a time, most derived first.
        /// </summary>
        public static object Call(object o, string name, params object[] args)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo mi = t.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Array.ConvertAll(args, a => a.GetType()), null);
                if (mi != null) return mi.Invoke(o, args);
            }
            throw new MissingMethodException(name);
        }

        /// <summary>处理消息，直到 done 成立(至多一分钟)</summary>
        public static void Wait(Func<bool> done)
        {
            // 1200 rounds of 50 ms is one minute; on timeout it returns without error, so the
            // caller's assert must catch it.
            for (int i = 0; i < 1200 && !done(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
        }

        /// <summary>设了环境变量 SCREENS_SHOT_DIR 时截下整个屏幕(只供人看，不进仓库)</summary>
        public static void Shot(string name)
        {
            string dir = Environment.GetEnvironmentVariable("SCREENS_SHOT_DIR");
            if (string.IsNullOrEmpty(dir)) return;
            // About 300 ms of message pumping lets pending repaints finish before the capture.
            for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(30); }
            // Runs the external import command on the root window and waits for it to exit.
            Process.Start("import", "-window root " + Path.Combine(dir, name + ".png")).WaitForExit();
        }

        /// <summary>仓库根目录(含 ZHTJ.sln)</summary>
        public static string Root
        {
            get
            {
                string d = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(d, "ZHTJ.sln"))) d = Path.GetDirectoryName(d.TrimEnd('/', '\\'));
                return d;
            }
        }

        /// <summary>AssemblyTool 按入口程序集(客户端 exe)的引用找窗体类型；测试宿主没有入口程序集，把 001、003、005 的窗体类型交给它</summary>
        public static void RegisterWindows()
        {
            // typeCache is a private static dictionary, reached by reflection.
            var cache = (Dictionary<string, Type>)typeof(RALVAZA.Base.AssemblyTool).GetField("typeCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Registers every AbstractDataWindow type from the assemblies of these three types,
            // keyed by full name. Repeated calls just overwrite the same keys.
            foreach (Type t in new[] { typeof(FormMain), typeof(GALBERIX.ZHTJ.Lib.Module.Tasks.TaskExport), typeof(AbstractDataWindow) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => typeof(AbstractDataWindow).IsAssignableFrom(t)))
                cache[t.FullName] = t;
            cache["No.Such.Window"] = null;   // 导航里写错的窗体名：exe 的 AssemblyTool 找不到它
        }
    }

    /// <summary>
    /// 界面测试的底座(与其他用到 LoginUser 的测试同一集合，逐个运行)：种子库，种子用户登录(无服务器，用本地库；
    /// 如 Program.Main，无参数的 Database() 用登录后的连接)，主窗体；消息框默认答“是”
    /// </summary>
    [Xunit.Collection("LoginUser")]
    public abstract class ScreenTest : DialogDriver
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own database.
        /// </summary>
        protected readonly SeededDatabase Seed = new SeededDatabase();
        protected readonly WinUser User = LoginUser.CreateInstance();
        protected FormMain Main;

        protected ScreenTest()
        {
            // Message boxes are answered Yes unless a test changes Answer.
            Answer = DialogResult.Yes;
            User.DbConnString = Seed.ConnString;
            User.ServerIP = "127.0.0.1:1";   // 没有服务器在听
            User.ServerProxy = "";
            User.UserPermission = new System.Collections.Hashtable();   // 同一进程里的单例用户再次登录
            string msg;
            // A failed login throws with its message, so the test fails in the constructor.
            if (!FormLogin.Login(User, "1100001", "123456", out msg)) throw new Exception(msg);
            RALVAZA.Base.DataAccess.Database.DefaultConnString = User.DbConnString;
            RegisterWindows();
        }

        /// <summary>主窗体按导航编号打开窗体(由类型名创建，带节点、节点控制对象与工具栏按钮)</summary>
        protected T Open<T>(string navID) where T : AbstractDataWindow
        {
            // The main form is built lazily, only for tests that open a navigation window.
            if (Main == null) { Main = new FormMain(); Main.Show(); }
            // Find searches the whole tree; [0] throws if the id is absent, and the cast throws if
            // the window is of another type.
            T win = (T)Main.OpenDataWindow((DataClassTreeNode)Tree.Nodes.Find(navID, true)[0]);
            Application.DoEvents();
            return win;
        }

        /// <summary>主窗体的导航树</summary>
        protected DataClassTree Tree { get { return (DataClassTree)Main.Controls.Find("tvNav", true)[0]; } }

        /// <summary>显示窗体(触发 Load)并处理消息</summary>
        protected static T Open<T>(T form) where T : Form { form.Show(); Application.DoEvents(); return form; }

        /// <summary>按工具栏上的功能按钮</summary>
        protected static void Click(AbstractDataWindow win, string name) { win.FindButtonByName(name).PerformClick(); Application.DoEvents(); }

        /// <summary>文件对话框(Mono 的对话框窗体)：文件名框填入 file 并按“保存/打开”；不是文件对话框时返回 false</summary>
        protected static bool ChooseFile(Form f, string file)
        {
            // The first DropDown-style combo box, depth-first, is taken as the file-name box.
            ComboBox name = Descendants(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            // Returning false lets the driver try its other handlers.
            if (name == null || !(f.AcceptButton is Button)) return false;
            name.Text = file;
            ((Button)f.AcceptButton).PerformClick();
            return true;
        }

        /// <summary>
        /// Depth-first, with each parent before its children.
        /// </summary>
        static IEnumerable<Control> Descendants(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Descendants(x))); }

        /// <summary>
        /// 一个已发布的任务(分类 1，报表 1，截止日期在 30 天后)，由本单位(1)接收三个单位(1、2、3)的申报，
        /// 各单位报表的数据键(TaskFormStorePKID)为 任务编号*10+单位
        /// </summary>
        protected void AddTask(int id, string title)
        {
            using (var db = Seed.Open())
            {
                // Title and dates are passed as parameters; the other columns are fixed.
                db.ExecuteNonQuery("insert into tbTaskInfo (TaskInfoID, Title, TaskClassID, TaskStatusNum, SendTypeID, ManageOrganID, Creator, CreatDatetime, EndDate, IsModified, StatYear, StatMonth) values (@ID, @Title, 1, 2, 1, 1, '系统管理员', @Today, @EndDate, 0, 2026, 12)",
                    RALVAZA.SystemFrame.ReflectionHelper.GetSqlParameterArray(new object[] { id, title, DateTime.Today, DateTime.Today.AddDays(30) }, new[] { "ID", "Title", "Today", "EndDate" }, RALVAZA.Base.DataAccess.EDataBaseType.ACCESS));
                db.ExecuteNonQuery(string.Format("insert into tbTaskFormInfo (TaskFormInfoID, TaskInfoID, TaskFormID, IsMultied, IsPublic) values ({0}, {0}, 1, 0, 0)", id));
                db.ExecuteNonQuery(string.Format("insert into tbVersion (VersionNum, TableName, PKValue, VerNumber) values ({0}, 'TBTASKINFO', {0}, 1)", id));
                for (int organ = 1; organ <= 3; organ++)
                {
                    // Unit rows take their name and area number from Sys_OrganClass; keys are
                    // id*10+organ, so AddTask(901) makes 9011, 9012 and 9013.
                    db.ExecuteNonQuery(string.Format("insert into tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, AcceptOrganID, NextAcceptOrganID, AcceptStatusNum, OrganName, AdminAreaNum, IsPublic) " +
                        "select {0}, {1}, OrganClassID, 1, OrganClassID, 2, ClassName, (select AdminAreaNum from tbAdminAreaClass where AdminAreaClassID = IntTarget), 1 from Sys_OrganClass where OrganClassID = {2}", id * 10 + organ, id, organ));
                    // The same key is used for the row id and for TaskFormStorePKID, which
                    // tbLandSurvey.FieldFKID refers to.
                    db.ExecuteNonQuery(string.Format("insert into tbTaskOrganFormInfo (TaskOrganFormID, TaskOrganID, TaskFormInfoID, TaskFormStorePKID) values ({0}, {0}, {1}, {0})", id * 10 + organ, id));
                }
            }
        }

        public override void Dispose()
        {
            // The timer is disposed first so it does not tick against a disposed main form.
            base.Dispose();
            if (Main != null) Main.Dispose();
            Seed.Dispose();
        }
    }
}
