using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using RALVAZA.Windows.Controller;
using ZHTJ.Tests.Database;
using Xunit;

namespace ZHTJ.Tests.Windows
{
    /// <summary>
    /// 005 界面测试的公共部分(与其他设置 LoginUser 的测试同一集合，不并行)：由 ZHTJ.sql 建库并以种子用户登录；弹出的提示框自动按 Answer 关闭并记下内容
    /// </summary>
    [Collection("LoginUser")]
    public abstract class WindowsTest : IDisposable
    {
        protected readonly SeededDatabase Db = new SeededDatabase();
        protected readonly List<string> Messages = new List<string>();
        protected DialogResult Answer = DialogResult.OK;
        private readonly Timer m_Closer = new Timer();

        protected WindowsTest()
        {
            LoginUser user = LoginUser.CreateInstance();
            user.DbConnString = Db.ConnString;
            user.UserID = 100001;
            user.OrganID = 1;
            user.Organs = "1";
            m_Closer.Interval = 50;
            m_Closer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (OnOpenForm(f)) break;
                    if (f.GetType().Name != "MessageBoxForm") continue;
                    Messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                    f.DialogResult = Answer;
                    break;
                }
            };
            m_Closer.Start();
        }

        /// <summary>每次检查打开的窗体时调用；处理了(如关闭)该窗体时返回 true</summary>
        protected virtual bool OnOpenForm(Form f) { return false; }

        protected DataTable Query(string sql)
        {
            using (RALVAZA.Base.DataAccess.Database db = Db.Open())
                return db.ExecuteDataset(sql).Tables[0];
        }

        protected static object Call(object target, string name, params object[] args)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Array.ConvertAll(args, a => a.GetType()), null);
                if (m != null) return m.Invoke(target, args);
            }
            throw new MissingMethodException(target.GetType().Name, name);
        }

        protected static T Field<T>(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>显示窗体(触发 Load)并处理消息</summary>
        protected static T Open<T>(T form) where T : Form
        {
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>截屏到 /tmp(设置 ZHTJ_SHOTS 时)，供人看一眼</summary>
        protected static void Shot(Form form, string name)
        {
            if (Environment.GetEnvironmentVariable("ZHTJ_SHOTS") == null) return;
            form.BringToFront();
            for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
            System.Diagnostics.Process.Start("import", "-window root /tmp/zhtj-" + name + ".png").WaitForExit();
        }

        public virtual void Dispose()
        {
            m_Closer.Stop();
            m_Closer.Dispose();
            Db.Dispose();
        }
    }
}
