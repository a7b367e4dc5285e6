// 代替第三方界面库 XtraGrid 部分中调用方用到的类型：表格控件 GridControl、视图 BaseView/GridView、列 GridColumn。
// 显示由 WinForms 的 DataGridView 完成（见 GridView.cs）。
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>表格控件：按 MainView 的列与选项显示 DataSource，可带自动筛选行和记录导航条。</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        internal readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false };
        internal readonly Panel FilterRow = new Panel { Dock = DockStyle.Top, Height = 22, Visible = false };
        internal readonly BindingSource Source = new BindingSource();
        private readonly ControlNavigator navigator = new ControlNavigator { Visible = false };
        private BaseView mainView;
        private object dataSource;
        private bool initializing, showNavigator;

        public GridControl()
        {
            Grid.BindingContext = new BindingContext();
            Grid.DataSource = Source;
            Grid.DoubleClick += (s, e) => OnDoubleClick(e);
            navigator.Bind(Source);
            Controls.Add(Grid);
            Controls.Add(FilterRow);
            Controls.Add(navigator);
        }

        #region 属性
        /// <summary>主视图（决定列与显示选项）；未指定时绑定数据源即生成一个表格视图。</summary>
        public BaseView MainView
        {
            get => mainView;
            set { mainView = value; if (value != null) value.GridControl = this; Bind(); }
        }

        public object DataSource { get => dataSource; set { dataSource = value; Bind(); } }

        public BaseViewCollection ViewCollection { get; } = new BaseViewCollection();

        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();

        /// <summary>是否在表格下方显示记录导航条。</summary>
        public bool UseEmbeddedNavigator { get => showNavigator; set => showNavigator = navigator.Visible = value; }

        public ControlNavigator EmbeddedNavigator => navigator;
        #endregion

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            Grid.ContextMenuStrip = ContextMenuStrip;
        }

        internal void Bind()
        {
            if (initializing) return;
            if (mainView == null && dataSource != null) MainView = new GridView();
            else mainView?.Bind();
        }

        void ISupportInitialize.BeginInit() => initializing = true;

        void ISupportInitialize.EndInit() { initializing = false; Bind(); }
    }

    /// <summary>表格控件拥有的视图集合。</summary>
    public class BaseViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] items) { foreach (BaseView v in items) Add(v); }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>视图基类：属于一个表格控件，把它的数据源显示出来。</summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        internal bool Initializing;

        public string Name { get; set; }

        public GridControl GridControl { get; set; }

        /// <summary>把所属表格控件的数据源按本视图的设置显示出来。</summary>
        internal abstract void Bind();

        void ISupportInitialize.BeginInit() => Initializing = true;

        void ISupportInitialize.EndInit() { Initializing = false; GridControl?.Bind(); }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>表格列：显示数据源的一个字段；显示的列按 VisibleIndex 排列。</summary>
    public class GridColumn
    {
        internal GridView View;
        private string caption, fieldName;
        private bool visible;
        private int visibleIndex = -1, width = 75;

        public string Name { get; set; }
        public string Caption { get => string.IsNullOrEmpty(caption) ? fieldName : caption; set { caption = value; Changed(); } }
        public string FieldName { get => fieldName; set { fieldName = value; Changed(); } }
        public int Width { get => width; set { width = value; Changed(); } }
        public int VisibleIndex { get => visibleIndex; set { visibleIndex = value; visible = value >= 0; Changed(); } }

        public bool Visible
        {
            get => visible;
            set
            {
                visible = value;
                visibleIndex = !value ? -1 : visibleIndex < 0 ? int.MaxValue : visibleIndex;
                Changed();
            }
        }

        private void Changed() => View?.GridControl?.Bind();
    }

    /// <summary>视图的列集合。</summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        internal GridView View;

        public void AddRange(GridColumn[] columns) { foreach (GridColumn c in columns) Add(c); }

        /// <summary>
        /// Only insertion rebinds the grid here. Removing, replacing or clearing a column keeps the
        /// grid showing the old columns until something else calls Bind, and the removed column
        /// keeps its View. The library's grid refreshes after any change to its column collection.
        /// </summary>
        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = View;
            View?.GridControl?.Bind();
        }
    }
}
