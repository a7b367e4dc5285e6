using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient.Module;
using GALBERIX.ZHTJ.Lib.Constant;

namespace ZHTJ.Tests.Web
{
    /// <summary>
    /// 以模态方式运行应用端的进度窗体 FormDataUpdate：提示框一出现就关掉（不转到待办箱），
    /// 任务列表窗体里选中全部任务后确定，工作结束（关闭按钮出现）时按下关闭；返回窗体的日志与出现过的窗体标题
    /// </summary>
    public static class Dialogs
    {
        public static string Run(EDataOperaType opType, Action<FormDataUpdate> setup, List<string> seen)
        {
            FormDataUpdate form = new FormDataUpdate(opType);
            if (setup != null) setup(form);
            Timer timer = new Timer();
            timer.Interval = 200;
            DateTime end = DateTime.Now.AddMinutes(3);
            timer.Tick += delegate
            {
                bool other = false;
                foreach (Form f in new List<Form>(Application.OpenForms.Cast()))
                {
                    if (f == form || !f.Visible) continue;
                    other = true;
                    if (seen != null) seen.Add(f.Text + ":" + Describe(f));
                    if (f is CustomTaskList)
                    {
                        DataGridView grid = (DataGridView)Field(f, "dgvTaskList");
                        foreach (DataGridViewRow r in grid.Rows) r.Cells["colSelect"].Value = true;
                        ((Button)Field(f, "btnOK")).PerformClick();
                    }
                    else
                        f.Close();
                }
                if (!other && (((Button)Field(form, "btnClose")).Visible || DateTime.Now > end))
                {
                    timer.Stop();
                    ((Button)Field(form, "btnClose")).PerformClick();
                    form.Close();
                }
            };
            timer.Start();
            form.ShowDialog();
            timer.Dispose();
            string log = ((Control)Field(form, "txtLogs")).Text;
            form.Dispose();
            return log;
        }

        private static IEnumerable<Form> Cast(this FormCollection forms)
        {
            foreach (Form f in forms) yield return f;
        }

        /// <summary>提示框的文字（Mono 的提示框是一个窗体，文字在它的字段里）</summary>
        private static string Describe(Form f)
        {
            foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (fi.FieldType == typeof(string) && fi.GetValue(f) != null) return (string)fi.GetValue(f);
            return "";
        }

        public static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }
    }
}
