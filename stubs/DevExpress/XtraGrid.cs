// 代替第三方界面库 XtraGrid 部分中调用方用到的类型：表格控件 GridControl、视图 BaseView/GridView、列 GridColumn。
// 显示由 WinForms 的 DataGridView 完成；数据源为 DataTable/DataView/DataSet 时，筛选用 DataView.RowFilter。
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// 表格控件：按 MainView 的列与选项显示 DataSource，可带自动筛选行和记录导航条。
    /// </summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        internal readonly DataGridView Grid = new DataGridView();
        internal readonly Panel FilterRow = new Panel();
        internal readonly BindingSource Source = new BindingSource();
        private readonly ControlNavigator navigator = new ControlNavigator();
        private readonly BaseViewCollection views = new BaseViewCollection();
        private readonly RepositoryItemCollection repositoryItems = new RepositoryItemCollection();
        private BaseView mainView;
        private object dataSource;
        private bool initializing, showNavigator;

        public GridControl()
        {
            Grid.Dock = DockStyle.Fill;
            Grid.BindingContext = new BindingContext();
            Grid.AutoGenerateColumns = false;
            Grid.AllowUserToAddRows = false;
            Grid.DataSource = Source;
            Grid.DoubleClick += delegate(object s, EventArgs e) { OnDoubleClick(e); };
            FilterRow.Dock = DockStyle.Top;
            FilterRow.Height = 22;
            FilterRow.Visible = false;
            navigator.Visible = false;
            navigator.Bind(Source, Grid);
            Controls.Add(Grid);
            Controls.Add(FilterRow);
            Controls.Add(navigator);
        }

        #region 属性
        /// <summary>主视图（决定列与显示选项）；未指定时绑定数据源即生成一个表格视图。</summary>
        public BaseView MainView
        {
            get { return mainView; }
            set
            {
                mainView = value;
                if (value != null) value.GridControl = this;
                Bind();
            }
        }

        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; Bind(); }
        }

        public BaseViewCollection ViewCollection { get { return views; } }

        public RepositoryItemCollection RepositoryItems { get { return repositoryItems; } }

        /// <summary>是否在表格下方显示记录导航条。</summary>
        public bool UseEmbeddedNavigator
        {
            get { return showNavigator; }
            set { showNavigator = navigator.Visible = value; }
        }

        public ControlNavigator EmbeddedNavigator { get { return navigator; } }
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
            else if (mainView != null) mainView.Bind();
        }

        void ISupportInitialize.BeginInit() { initializing = true; }

        void ISupportInitialize.EndInit()
        {
            initializing = false;
            Bind();
        }
    }

    /// <summary>
    /// 表格控件拥有的视图集合。
    /// </summary>
    public class BaseViewCollection : Collection<BaseView>
    {
        public void AddRange(BaseView[] items)
        {
            foreach (BaseView v in items)
                Add(v);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    /// <summary>
    /// 视图基类：属于一个表格控件，把它的数据源显示出来。
    /// </summary>
    public abstract class BaseView : Component, ISupportInitialize
    {
        internal bool Initializing;

        public string Name { get; set; }

        public GridControl GridControl { get; set; }

        /// <summary>把所属表格控件的数据源按本视图的设置显示出来。</summary>
        internal abstract void Bind();

        void ISupportInitialize.BeginInit() { Initializing = true; }

        void ISupportInitialize.EndInit()
        {
            Initializing = false;
            if (GridControl != null) GridControl.Bind();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    /// <summary>
    /// 表格列：显示数据源的一个字段。
    /// </summary>
    public class GridColumn
    {
        internal GridView View;
        private string caption, fieldName;
        private bool visible;
        private int visibleIndex = -1, width = 75;

        public string Name { get; set; }

        public string Caption
        {
            get { return string.IsNullOrEmpty(caption) ? fieldName : caption; }
            set { caption = value; Changed(); }
        }

        public string FieldName
        {
            get { return fieldName; }
            set { fieldName = value; Changed(); }
        }

        /// <summary>是否显示；显示的列按 VisibleIndex 排列。</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (!value) visibleIndex = -1;
                else if (visibleIndex < 0) visibleIndex = int.MaxValue;
                Changed();
            }
        }

        public int VisibleIndex
        {
            get { return visibleIndex; }
            set { visibleIndex = value; visible = value >= 0; Changed(); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; Changed(); }
        }

        private void Changed()
        {
            if (View != null && View.GridControl != null) View.GridControl.Bind();
        }
    }

    /// <summary>
    /// 视图的列集合。
    /// </summary>
    public class GridColumnCollection : Collection<GridColumn>
    {
        internal GridView View;

        public void AddRange(GridColumn[] columns)
        {
            foreach (GridColumn c in columns)
                Add(c);
        }

        protected override void InsertItem(int index, GridColumn item)
        {
            base.InsertItem(index, item);
            item.View = View;
            if (View != null && View.GridControl != null) View.GridControl.Bind();
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    #region 选项
    /// <summary>多选时选中的是整行还是单元格。</summary>
    public enum GridMultiSelectMode { RowSelect, CellSelect }

    /// <summary>焦点框画在单元格上、整行上，或不画。</summary>
    public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

    public class GridOptionsView : BaseOptions
    {
        private bool columnAutoWidth = true, showAutoFilterRow;

        /// <summary>列宽是否自动铺满表格宽度。</summary>
        public bool ColumnAutoWidth { get { return columnAutoWidth; } set { Set(ref columnAutoWidth, value); } }

        /// <summary>是否在列标题下显示自动筛选行（输入开头文字即筛选）。</summary>
        public bool ShowAutoFilterRow { get { return showAutoFilterRow; } set { Set(ref showAutoFilterRow, value); } }
    }

    public class GridOptionsSelection : BaseOptions
    {
        private bool enableAppearanceFocusedCell = true, multiSelect;
        private GridMultiSelectMode multiSelectMode;

        /// <summary>焦点单元格是否以不同于所在行的颜色突出显示。</summary>
        public bool EnableAppearanceFocusedCell { get { return enableAppearanceFocusedCell; } set { Set(ref enableAppearanceFocusedCell, value); } }

        public bool MultiSelect { get { return multiSelect; } set { Set(ref multiSelect, value); } }

        public GridMultiSelectMode MultiSelectMode { get { return multiSelectMode; } set { Set(ref multiSelectMode, value); } }
    }

    public class GridOptionsFilter : BaseOptions
    {
        private bool allowFilterEditor = true, allowColumnMRUFilterList = true, allowMRUFilterList = true, showAllTableValuesInFilterPopup;

        /// <summary>筛选菜单中是否提供“筛选编辑器”（直接编辑整个筛选条件）。</summary>
        public bool AllowFilterEditor { get { return allowFilterEditor; } set { Set(ref allowFilterEditor, value); } }

        /// <summary>列的筛选菜单中是否列出该列最近用过的筛选值。</summary>
        public bool AllowColumnMRUFilterList { get { return allowColumnMRUFilterList; } set { Set(ref allowColumnMRUFilterList, value); } }

        /// <summary>筛选菜单中是否列出最近用过的整个筛选条件。</summary>
        public bool AllowMRUFilterList { get { return allowMRUFilterList; } set { Set(ref allowMRUFilterList, value); } }

        /// <summary>筛选菜单列出表中全部值（否则只列出按其他列筛选后余下行的值）。</summary>
        public bool ShowAllTableValuesInFilterPopup { get { return showAllTableValuesInFilterPopup; } set { Set(ref showAllTableValuesInFilterPopup, value); } }
    }

    public class GridOptionsBehavior : BaseOptions
    {
        private bool editable = true;

        public bool Editable { get { return editable; } set { Set(ref editable, value); } }
    }
    #endregion

    /// <summary>
    /// 表格视图：按列显示数据行，支持排序、列筛选菜单、自动筛选行、多选。
    /// 行句柄即行在表格中显示的序号。
    /// </summary>
    public class GridView : BaseView
    {
        #region 变量定义
        private readonly GridColumnCollection columns = new GridColumnCollection();
        private DrawFocusRectStyle focusRectStyle = DrawFocusRectStyle.CellFocus;
        private DataView view;
        private string baseFilter, editorFilter;
        private readonly Dictionary<string, string> autoFilters = new Dictionary<string, string>();
        private readonly Dictionary<string, KeyValuePair<string, string>> valueFilters = new Dictionary<string, KeyValuePair<string, string>>();
        private readonly Dictionary<string, List<KeyValuePair<string, string>>> columnMru = new Dictionary<string, List<KeyValuePair<string, string>>>();
        private readonly List<string> mru = new List<string>();
        private GridControl hooked;
        private bool binding;
        #endregion

        public GridView()
        {
            columns.View = this;
            OptionsView = new GridOptionsView();
            OptionsSelection = new GridOptionsSelection();
            OptionsFilter = new GridOptionsFilter();
            OptionsBehavior = new GridOptionsBehavior();
            OptionsView.Changed = OptionsSelection.Changed = OptionsBehavior.Changed = Apply;
        }

        #region 属性
        public GridColumnCollection Columns { get { return columns; } }
        public GridOptionsView OptionsView { get; private set; }
        public GridOptionsSelection OptionsSelection { get; private set; }
        public GridOptionsFilter OptionsFilter { get; private set; }
        public GridOptionsBehavior OptionsBehavior { get; private set; }

        public DrawFocusRectStyle FocusRectStyle
        {
            get { return focusRectStyle; }
            set { focusRectStyle = value; if (GridControl != null) GridControl.Grid.Invalidate(); }
        }
        #endregion

        #region 方法
        /// <summary>按内容调整各列宽度。</summary>
        public void BestFitColumns()
        {
            if (GridControl == null) return;
            DataGridView g = GridControl.Grid;
            foreach (DataGridViewColumn c in g.Columns)
            {
                int w = TextRenderer.MeasureText(c.HeaderText, g.ColumnHeadersDefaultCellStyle.Font ?? g.Font).Width + 24;
                foreach (DataGridViewRow r in g.Rows)
                    w = Math.Max(w, TextRenderer.MeasureText(Convert.ToString(r.Cells[c.Index].FormattedValue), g.Font).Width + 8);
                if (OptionsView.ColumnAutoWidth) c.FillWeight = w;
                else c.Width = w;
            }
        }

        /// <summary>选中行的句柄（未多选时为焦点行）。</summary>
        public int[] GetSelectedRows()
        {
            if (GridControl == null) return new int[0];
            DataGridView g = GridControl.Grid;
            if (!OptionsSelection.MultiSelect)
                return g.CurrentCellAddress.Y >= 0 ? new[] { g.CurrentCellAddress.Y } : new int[0];
            IEnumerable<int> rows = g.SelectionMode == DataGridViewSelectionMode.FullRowSelect
                ? g.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index)
                : g.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex);
            return rows.Where(i => i >= 0).Distinct().OrderBy(i => i).ToArray();
        }

        /// <summary>行句柄对应的数据行；数据源不是 DataTable/DataView 时为 null。</summary>
        public DataRow GetDataRow(int rowHandle)
        {
            if (GridControl == null || rowHandle < 0 || rowHandle >= GridControl.Grid.Rows.Count) return null;
            DataRowView rv = GridControl.Grid.Rows[rowHandle].DataBoundItem as DataRowView;
            return rv == null ? null : rv.Row;
        }
        #endregion

        #region 绑定与显示
        internal override void Bind()
        {
            GridControl gc = GridControl;
            if (gc == null || gc.MainView != this || Initializing || binding) return;
            binding = true;
            try
            {
                Hook(gc);
                object ds = gc.DataSource;
                DataView dv = ds as DataView;
                DataTable t = dv != null ? dv.Table : ds as DataTable;
                if (t == null && ds is DataSet && ((DataSet)ds).Tables.Count > 0) t = ((DataSet)ds).Tables[0];
                if (t == null) view = null;
                else if (view == null || view.Table != t)
                {
                    baseFilter = dv != null ? dv.RowFilter : "";
                    view = new DataView(t, "", dv != null ? dv.Sort : "", DataViewRowState.CurrentRows);
                }
                // 没有列时按数据源的字段生成列
                if (columns.Count == 0 && t != null)
                    foreach (DataColumn dc in t.Columns)
                        columns.Add(new GridColumn { FieldName = dc.ColumnName, Caption = dc.Caption, Name = "col" + dc.ColumnName, VisibleIndex = dc.Ordinal });
                DataGridView g = gc.Grid;
                g.Columns.Clear();
                foreach (GridColumn c in columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
                {
                    bool check = t != null && t.Columns.Contains(c.FieldName) && t.Columns[c.FieldName].DataType == typeof(bool);
                    DataGridViewColumn col = check ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
                    col.DataPropertyName = c.FieldName;
                    col.HeaderText = c.Caption;
                    col.Name = c.Name ?? c.FieldName;
                    col.Width = c.Width;
                    col.SortMode = DataGridViewColumnSortMode.Programmatic;
                    g.Columns.Add(col);
                }
                gc.Source.DataSource = view ?? ds;
                gc.FilterRow.Controls.Clear();
                foreach (DataGridViewColumn col in g.Columns)
                {
                    string text;
                    TextBox box = new TextBox { Name = col.DataPropertyName, Text = autoFilters.TryGetValue(col.DataPropertyName, out text) ? text : "" };
                    box.TextChanged += delegate { autoFilters[box.Name] = box.Text; ApplyFilter(); };
                    gc.FilterRow.Controls.Add(box);
                }
                ApplyFilter();
                Apply();
            }
            finally { binding = false; }
        }

        /// <summary>本视图是否为所属表格控件的主视图。</summary>
        private bool Active { get { return GridControl != null && GridControl.MainView == this; } }

        /// <summary>把选项应用到表格上。</summary>
        private void Apply()
        {
            if (!Active) return;
            DataGridView g = GridControl.Grid;
            g.ReadOnly = !OptionsBehavior.Editable;
            g.AllowUserToDeleteRows = OptionsBehavior.Editable;
            g.MultiSelect = OptionsSelection.MultiSelect;
            g.SelectionMode = OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect
                ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            g.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
            GridControl.FilterRow.Visible = OptionsView.ShowAutoFilterRow;
            LayoutFilterRow();
            g.Invalidate();
        }

        /// <summary>挂上表格的事件（每个表格控件一次）。</summary>
        private void Hook(GridControl gc)
        {
            if (hooked == gc) return;
            hooked = gc;
            DataGridView g = gc.Grid;
            g.ColumnWidthChanged += delegate { LayoutFilterRow(); };
            g.Scroll += delegate { LayoutFilterRow(); };
            g.SizeChanged += delegate { LayoutFilterRow(); };
            g.DataBindingComplete += delegate { LayoutFilterRow(); };
            g.ColumnHeaderMouseClick += HeaderClick;
            g.CellPainting += PaintCell;
            g.RowPostPaint += delegate(object s, DataGridViewRowPostPaintEventArgs e)
            {
                if (Active && (focusRectStyle == DrawFocusRectStyle.RowFocus || focusRectStyle == DrawFocusRectStyle.RowFullFocus)
                    && e.RowIndex == g.CurrentCellAddress.Y && g.Focused)
                {
                    Rectangle r = e.RowBounds;
                    if (focusRectStyle == DrawFocusRectStyle.RowFocus && g.RowHeadersVisible)
                        r = new Rectangle(r.X + g.RowHeadersWidth, r.Y, r.Width - g.RowHeadersWidth, r.Height);
                    ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(r.X, r.Y, r.Width - 1, r.Height - 1));
                }
            };
        }

        private void LayoutFilterRow()
        {
            if (!Active || !GridControl.FilterRow.Visible) return;
            DataGridView g = GridControl.Grid;
            for (int i = 0; i < g.Columns.Count && i < GridControl.FilterRow.Controls.Count; i++)
            {
                Rectangle r = g.GetColumnDisplayRectangle(i, false);
                Control box = GridControl.FilterRow.Controls[i];
                box.Visible = r.Width > 0;
                box.SetBounds(r.X, 1, r.Width, 20);
            }
        }

        private void PaintCell(object sender, DataGridViewCellPaintingEventArgs e)
        {
            DataGridView g = (DataGridView)sender;
            if (!Active) return;
            if (e.RowIndex == -1 && e.ColumnIndex >= 0)
            {
                // 列标题右端画出筛选按钮，该列已筛选时为蓝色
                e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
                bool filtered = valueFilters.ContainsKey(g.Columns[e.ColumnIndex].DataPropertyName);
                TextRenderer.DrawText(e.Graphics, "▼", g.Font, new Rectangle(e.CellBounds.Right - 16, e.CellBounds.Y, 16, e.CellBounds.Height),
                    filtered ? Color.Blue : Color.Gray, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                e.Handled = true;
            }
            else if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
            {
                if (OptionsSelection.EnableAppearanceFocusedCell && g.CurrentCellAddress == new Point(e.ColumnIndex, e.RowIndex))
                    e.CellStyle.SelectionBackColor = ControlPaint.Dark(SystemColors.Highlight);
                if (focusRectStyle != DrawFocusRectStyle.CellFocus)
                {
                    e.Paint(e.ClipBounds, e.PaintParts & ~DataGridViewPaintParts.Focus);
                    e.Handled = true;
                }
            }
        }
        #endregion

        #region 排序与筛选
        private void HeaderClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            DataGridView g = (DataGridView)sender;
            if (!Active || e.Button != MouseButtons.Left || e.ColumnIndex < 0) return;
            DataGridViewColumn col = g.Columns[e.ColumnIndex];
            if (e.X >= col.Width - 18)
            {
                ShowFilterMenu(col, g);
                return;
            }
            if (view == null) return;
            g.Sort(col, g.SortedColumn == col && g.SortOrder == SortOrder.Ascending
                ? ListSortDirection.Descending : ListSortDirection.Ascending);
        }

        /// <summary>列的筛选菜单：全部、该列最近用过的值、各个值、最近用过的条件、筛选编辑器。</summary>
        private void ShowFilterMenu(DataGridViewColumn col, DataGridView g)
        {
            string f = col.DataPropertyName;
            if (view == null || !view.Table.Columns.Contains(f)) return;
            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("(全部)", null, delegate { valueFilters.Remove(f); ApplyFilter(); });
            List<KeyValuePair<string, string>> recent;
            if (OptionsFilter.AllowColumnMRUFilterList && columnMru.TryGetValue(f, out recent) && recent.Count > 0)
            {
                menu.Items.Add(new ToolStripSeparator());
                foreach (KeyValuePair<string, string> p in recent)
                    AddValueItem(menu, f, p);
            }
            menu.Items.Add(new ToolStripSeparator());
            DataRow[] rows = view.Table.Select(OptionsFilter.ShowAllTableValuesInFilterPopup ? "" : Combined(f));
            foreach (object v in rows.Select(r => r[f]).Distinct().OrderBy(v => v as IComparable).Take(500))
                AddValueItem(menu, f, new KeyValuePair<string, string>(v is DBNull ? "(空白)" : Convert.ToString(v),
                    Column(f) + (v is DBNull ? " IS NULL" : " = " + Literal(v))));
            if (OptionsFilter.AllowMRUFilterList && mru.Count > 0)
            {
                menu.Items.Add(new ToolStripSeparator());
                foreach (string expr in mru)
                {
                    string x = expr;
                    menu.Items.Add(x, null, delegate { ClearFilters(); editorFilter = x; ApplyFilter(); });
                }
            }
            if (OptionsFilter.AllowFilterEditor)
            {
                menu.Items.Add(new ToolStripSeparator());
                menu.Items.Add("筛选编辑器...", null, delegate { EditFilter(g); });
            }
            menu.Show(g, g.GetColumnDisplayRectangle(col.Index, false).Left, g.ColumnHeadersHeight);
        }

        private void AddValueItem(ContextMenuStrip menu, string f, KeyValuePair<string, string> p)
        {
            menu.Items.Add(p.Key, null, delegate
            {
                valueFilters[f] = p;
                List<KeyValuePair<string, string>> recent;
                if (!columnMru.TryGetValue(f, out recent)) columnMru[f] = recent = new List<KeyValuePair<string, string>>();
                recent.Remove(p);
                recent.Insert(0, p);
                if (recent.Count > 5) recent.RemoveAt(5);
                ApplyFilter();
            });
        }

        /// <summary>筛选编辑器：直接编辑整个筛选条件（DataView 表达式）。</summary>
        private void EditFilter(DataGridView g)
        {
            using (Form dlg = new Form { Text = "筛选编辑器", Size = new Size(480, 200), StartPosition = FormStartPosition.CenterParent })
            {
                TextBox box = new TextBox { Multiline = true, Dock = DockStyle.Fill, Text = Combined(null) };
                Button ok = new Button { Text = "确定", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                dlg.Controls.Add(box);
                dlg.Controls.Add(ok);
                dlg.AcceptButton = ok;
                if (dlg.ShowDialog(g.FindForm()) != DialogResult.OK) return;
                ClearFilters();
                editorFilter = box.Text.Trim();
                ApplyFilter();
            }
        }

        private void ClearFilters()
        {
            valueFilters.Clear();
            autoFilters.Clear();
            editorFilter = "";
            if (GridControl != null)
                foreach (Control box in GridControl.FilterRow.Controls)
                    box.Text = "";
        }

        /// <summary>所有筛选条件的合取；except 为不计入其值筛选的字段。</summary>
        private string Combined(string except)
        {
            List<string> parts = new List<string> { baseFilter, editorFilter };
            foreach (KeyValuePair<string, string> p in autoFilters)
                if (p.Value != "" && view.Table.Columns.Contains(p.Key))
                    parts.Add("CONVERT(" + Column(p.Key) + ", 'System.String') LIKE '" + Regex.Replace(p.Value, @"[\*%\[\]]", "[$0]").Replace("'", "''") + "*'");
            foreach (KeyValuePair<string, KeyValuePair<string, string>> p in valueFilters)
                if (p.Key != except) parts.Add(p.Value.Value);
            return string.Join(" AND ", parts.Where(x => !string.IsNullOrEmpty(x)).Select(x => "(" + x + ")"));
        }

        private void ApplyFilter()
        {
            if (view == null) return;
            string expr = Combined(null);
            try
            {
                view.RowFilter = expr;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "筛选条件有误");
                ClearFilters();
                view.RowFilter = expr = Combined(null);
            }
            if (expr != "" && expr != "(" + baseFilter + ")")
            {
                mru.Remove(expr);
                mru.Insert(0, expr);
                if (mru.Count > 5) mru.RemoveAt(5);
            }
            if (GridControl != null) GridControl.Grid.Invalidate();
        }

        private static string Column(string name)
        {
            return "[" + name.Replace("\\", "\\\\").Replace("]", "\\]") + "]";
        }

        private static string Literal(object v)
        {
            if (v is string) return "'" + ((string)v).Replace("'", "''") + "'";
            if (v is bool) return (bool)v ? "true" : "false";
            if (v is DateTime) return "#" + ((DateTime)v).ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
            if (v is IFormattable) return ((IFormattable)v).ToString(null, CultureInfo.InvariantCulture);
            return "'" + Convert.ToString(v).Replace("'", "''") + "'";
        }
        #endregion
    }
}
