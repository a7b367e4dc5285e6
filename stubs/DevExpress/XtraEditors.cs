// 代替第三方界面库 XtraEditors 部分中调用方用到的类型：消息框、记录导航条、编辑器仓库项。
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
        private bool visible = true;

        internal NavigatorButton(string text, string tip, EventHandler click)
        {
            Item = new ToolStripButton(text, null, click);
            Item.ToolTipText = tip;
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Item.Available = value; }
        }
    }

    /// <summary>
    /// 导航条的按钮组：首条、上一条、下一条、末条、新增、删除、编辑、确认编辑、取消编辑。
    /// </summary>
    public class NavigatorButtons
    {
        internal readonly NavigatorButton[] All;

        internal NavigatorButtons(ControlNavigator n)
        {
            All = new[]
            {
                First = new NavigatorButton("|<", "首条", delegate { n.Act(0); }),
                Prev = new NavigatorButton("<", "上一条", delegate { n.Act(1); }),
                Next = new NavigatorButton(">", "下一条", delegate { n.Act(2); }),
                Last = new NavigatorButton(">|", "末条", delegate { n.Act(3); }),
                Append = new NavigatorButton("+", "新增", delegate { n.Act(4); }),
                Remove = new NavigatorButton("-", "删除", delegate { n.Act(5); }),
                Edit = new NavigatorButton("编辑", "编辑", delegate { n.Act(6); }),
                EndEdit = new NavigatorButton("确定", "确认编辑", delegate { n.Act(7); }),
                CancelEdit = new NavigatorButton("取消", "取消编辑", delegate { n.Act(8); }),
            };
        }

        public NavigatorButton First { get; private set; }
        public NavigatorButton Prev { get; private set; }
        public NavigatorButton Next { get; private set; }
        public NavigatorButton Last { get; private set; }
        public NavigatorButton Append { get; private set; }
        public NavigatorButton Remove { get; private set; }
        public NavigatorButton Edit { get; private set; }
        public NavigatorButton EndEdit { get; private set; }
        public NavigatorButton CancelEdit { get; private set; }
    }

    /// <summary>
    /// 记录导航条：在绑定的数据源上移动当前记录、增删改，并按 TextStringFormat 显示“第几条/共几条”。
    /// </summary>
    public class ControlNavigator : ToolStrip
    {
        private readonly ToolStripLabel label = new ToolStripLabel();
        private string textStringFormat = "{0} / {1}";
        private BindingSource source;
        private DataGridView grid;

        public ControlNavigator()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            Dock = DockStyle.Bottom;
            Buttons = new NavigatorButtons(this);
            foreach (NavigatorButton b in Buttons.All)
                Items.Add(b.Item);
            Items.Add(label);
        }

        public NavigatorButtons Buttons { get; private set; }

        /// <summary>记录文字格式：{0} 为当前记录序号，{1} 为记录总数。</summary>
        public string TextStringFormat
        {
            get { return textStringFormat; }
            set { textStringFormat = value; ShowPosition(); }
        }

        /// <summary>绑定到表格控件的数据源与显示它的表格。</summary>
        internal void Bind(BindingSource src, DataGridView g)
        {
            source = src;
            grid = g;
            src.PositionChanged += delegate { ShowPosition(); };
            src.ListChanged += delegate { ShowPosition(); };
            ShowPosition();
        }

        internal void Act(int action)
        {
            if (source == null) return;
            switch (action)
            {
                case 0: source.MoveFirst(); break;
                case 1: source.MovePrevious(); break;
                case 2: source.MoveNext(); break;
                case 3: source.MoveLast(); break;
                case 4: source.AddNew(); break;
                case 5:
                    if (source.Current != null && MessageBox.Show("删除当前记录？", "确认", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        source.RemoveCurrent();
                    break;
                case 6: if (grid != null && grid.CurrentCell != null) grid.BeginEdit(true); break;
                case 7: if (grid != null) grid.EndEdit(); source.EndEdit(); break;
                case 8: if (grid != null) grid.CancelEdit(); source.CancelEdit(); break;
            }
        }

        private void ShowPosition()
        {
            label.Text = source == null ? "" :
                string.Format(textStringFormat, source.Count == 0 ? 0 : source.Position + 1, source.Count);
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
        private bool autoHeight = true;

        /// <summary>编辑器高度是否随字体自动计算。</summary>
        public bool AutoHeight { get { return autoHeight; } set { autoHeight = value; } }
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
