// 代替第三方界面库 XtraEditors 部分中调用方用到的类型：消息框、记录导航条（移动当前记录）、编辑器仓库项。
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    #region 消息框
    /// <summary>
    /// 消息框，交给 WinForms 的 MessageBox 显示。
    /// </summary>
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption)
        {
            // The stub hands the text straight to the plain WinForms MessageBox, so the dialog
            // takes no skin or look from the library, unlike the library's own skinned message
            // box.
            return MessageBox.Show(text, caption);
        }
    }
    #endregion

    #region 记录导航条
    /// <summary>
    /// 导航条上的一个按钮。
    /// </summary>
    public class NavigatorButton
    {
        internal readonly ToolStripButton Item;

        internal NavigatorButton(string text, EventHandler click) { Item = new ToolStripButton(text, null, click); }

        public bool Visible
        {
            get { return Item.Available; }
            set { Item.Available = value; }
        }
    }

    /// <summary>
    /// 导航条的按钮组：首条、上一条、下一条、末条移动当前记录；新增、删除、编辑、确认编辑、取消编辑
    /// 调用方只把它们隐藏，不在导航条上。
    /// </summary>
    public class NavigatorButtons
    {
        internal NavigatorButtons(ControlNavigator n)
        {
            First = new NavigatorButton("|<", delegate { n.Source?.MoveFirst(); });
            Prev = new NavigatorButton("<", delegate { n.Source?.MovePrevious(); });
            Next = new NavigatorButton(">", delegate { n.Source?.MoveNext(); });
            Last = new NavigatorButton(">|", delegate { n.Source?.MoveLast(); });
        }

        public NavigatorButton First { get; }
        public NavigatorButton Prev { get; }
        public NavigatorButton Next { get; }
        public NavigatorButton Last { get; }
        /// <summary>
        /// These five buttons get no click handler in this stub, so even if they were shown they
        /// would change no data, unlike the library's buttons, which add, delete and edit records.
        /// </summary>
        public NavigatorButton Append { get; } = new NavigatorButton("+", null);
        public NavigatorButton Remove { get; } = new NavigatorButton("-", null);
        public NavigatorButton Edit { get; } = new NavigatorButton("编辑", null);
        public NavigatorButton EndEdit { get; } = new NavigatorButton("确定", null);
        public NavigatorButton CancelEdit { get; } = new NavigatorButton("取消", null);
    }

    /// <summary>
    /// 记录导航条：在绑定的数据源上移动当前记录，并按 TextStringFormat 显示“第几条/共几条”。
    /// </summary>
    public class ControlNavigator : ToolStrip
    {
        private readonly ToolStripLabel label = new ToolStripLabel();
        /// <summary>
        /// The default text here is a bare "{0} / {1}", where the library's default reads "Record
        /// {0} of {1}".
        /// </summary>
        private string textStringFormat = "{0} / {1}";
        internal BindingSource Source;

        public ControlNavigator()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            Dock = DockStyle.Bottom;
            Buttons = new NavigatorButtons(this);
            Items.AddRange(new ToolStripItem[] { Buttons.First.Item, Buttons.Prev.Item, Buttons.Next.Item, Buttons.Last.Item, label });
        }

        public NavigatorButtons Buttons { get; private set; }

        /// <summary>记录文字格式：{0} 为当前记录序号，{1} 为记录总数。</summary>
        public string TextStringFormat
        {
            get { return textStringFormat; }
            set { textStringFormat = value; ShowPosition(); }
        }

        /// <summary>绑定到表格控件的数据源。</summary>
        internal void Bind(BindingSource src)
        {
            Source = src;
            src.PositionChanged += delegate { ShowPosition(); };
            src.ListChanged += delegate { ShowPosition(); };
            ShowPosition();
        }

        private void ShowPosition()
        {
            label.Text = Source == null ? "" :
                string.Format(textStringFormat, Source.Count == 0 ? 0 : Source.Position + 1, Source.Count);
        }
    }
    #endregion
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>
    /// 编辑器仓库项：表格控件的 RepositoryItems 中登记的一种单元格编辑器设置。
    /// </summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }

        // 设置项只是数值，无需延迟处理
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>
    /// 复选框编辑器；表格把布尔列显示成复选框。
    /// </summary>
    public class RepositoryItemCheckEdit : RepositoryItem
    {
        /// <summary>编辑器高度是否随字体自动计算。</summary>
        public bool AutoHeight { get; set; } = true;
    }

    /// <summary>
    /// 编辑器仓库项集合。
    /// </summary>
    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        public void AddRange(RepositoryItem[] items)
        {
            foreach (RepositoryItem item in items)
                Add(item);
        }
    }
}
