using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ZHTJ.Tests.Client
{
    /// <summary>在模态窗体的消息循环里应答对话框：记下消息框并按 Answer 关掉，更新提示选“获取更新”，进度窗体的关闭按钮出现时按下它</summary>
    public sealed class DialogDriver : IDisposable
    {
        private readonly Timer m_Timer = new Timer { Interval = 200 };
        public readonly List<string> Messages = new List<string>();
        public readonly List<Form> ClosedProgress = new List<Form>();
        public readonly List<string> Seen = new List<string>();
        /// <summary>消息框的回答；为“是”时进度窗体的关闭按钮不按(答“是”转到待办箱时它自行关闭)</summary>
        public DialogResult Answer = DialogResult.No;
        private readonly HashSet<Form> m_Handled = new HashSet<Form>();

        public DialogDriver()
        {
            m_Timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!Seen.Contains(f.GetType().Name)) Seen.Add(f.GetType().Name);
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        string text = fi != null ? (string)fi.GetValue(f) : f.Text;
                        if (m_Handled.Add(f)) Messages.Add(text);
                        f.DialogResult = Answer;
                        f.Close();
                    }
                    else if (f.GetType().Name == "OptionForm")
                        ((Button)f.Controls.Find("button2", true)[0]).PerformClick();
                    else if (f.GetType().Name == "FormDataUpdate" && Answer == DialogResult.No)
                    {
                        Button close = (Button)f.Controls.Find("btnClose", true).FirstOrDefault();
                        if (close != null && close.Visible)
                        {
                            if (m_Handled.Add(f)) ClosedProgress.Add(f);
                            close.PerformClick();
                        }
                    }
                }
            };
            m_Timer.Start();
        }

        public void Dispose() { m_Timer.Dispose(); }
    }
}
