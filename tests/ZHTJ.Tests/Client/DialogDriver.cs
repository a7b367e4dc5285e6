using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace ZHTJ.Tests.Client
{
    /// <summary>在模态窗体的消息循环里应答对话框：记下并关掉消息框，进度窗体的关闭按钮出现时按下它</summary>
    public sealed class DialogDriver : IDisposable
    {
        private readonly Timer m_Timer = new Timer { Interval = 200 };
        public readonly List<string> Messages = new List<string>();
        public readonly List<Form> ClosedProgress = new List<Form>();

        public DialogDriver()
        {
            m_Timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        Messages.Add(fi != null ? (string)fi.GetValue(f) : f.Text);
                        f.DialogResult = DialogResult.No;
                        f.Close();
                    }
                    else if (f.GetType().Name == "FormDataUpdate")
                    {
                        Button close = (Button)f.Controls.Find("btnClose", true).FirstOrDefault();
                        if (close != null && close.Visible)
                        {
                            ClosedProgress.Add(f);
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
