/*
 * Wraps an arbitrary payload in event arguments and relays it through static events. This lets any
 * code raise a notification for the status bar, toolbar, tree view or tree selection form without
 * holding a reference to the receiver. Each Send method invokes its event only when at least one
 * handler is attached.
 */
using System;

namespace RALVAZA.Windows.Event
{
    #region 工作界面状态栏通知事件
    /// <summary>
    /// 通知状态栏事件参数类
    /// </summary>
    public class CommonEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set once in the constructor and exposed read-only. It may be null, and its type is
        /// agreed between sender and handler.
        /// </summary>
        private object m_EventParam;

        /// <summary>
        /// 事件参数
        /// </summary>
        public object EventParam
        {
            get
            {
                return m_EventParam;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="objEventParam"></param>
        public CommonEventArgs(object objEventParam)
        {
            m_EventParam = objEventParam;
        }

    }

    /// <summary>
    /// 通用事件中心
    /// </summary>
    public class CommonEventCenter
    {
        /// <summary>
        /// 引发发送状态栏信息事件
        /// </summary>
        public static event CommonEventHandler OnEventToStatusBarChanged;
        /// <summary>
        /// These events are static, so each subscribed handler's target stays referenced until the
        /// handler is removed with -=, even after the target's form closes.
        /// </summary>
        public static void SendEventToStatusBar(object sender, CommonEventArgs e)
        {
            if (OnEventToStatusBarChanged != null)
            {
                OnEventToStatusBarChanged(sender, e);
            }
        }

        /// <summary>
        /// 引发发送工具栏信息事件
        /// </summary>
        public static event CommonEventHandler OnEventToToolBarChanged;
        public static void SendEventToToolBar(object sender, CommonEventArgs e)
        {
            if (OnEventToToolBarChanged != null) OnEventToToolBarChanged(sender, e);
        }


        /// <summary>
        /// 引发发送到树事件
        /// </summary>
        public static event CommonEventHandler OnEventToTreeViewChanged;
        public static void SendEventToTreeView(object sender, CommonEventArgs e)
        {
            if (OnEventToTreeViewChanged != null) OnEventToTreeViewChanged(sender, e);
        }

        /// <summary>
        /// Same null-checked relay as the events above, aimed at the tree selection form.
        /// </summary>
        public static event CommonEventHandler OnEventToSelectTreeForm;
        public static void SendEventToSelectTreeForm(object sender, CommonEventArgs e)
        {
            if (OnEventToSelectTreeForm != null) OnEventToSelectTreeForm(sender, e);
        }
    }

    #endregion
}
