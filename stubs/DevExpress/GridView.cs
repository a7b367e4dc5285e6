// 代替第三方界面库 XtraGrid 部分中的表格视图 GridView 及其选项：用 DataGridView 显示数据行，筛选用 DataView.RowFilter。
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid;

#region 选项
/// <summary>多选时选中的是整行还是单元格。</summary>
public enum GridMultiSelectMode { RowSelect, CellSelect }

/// <summary>焦点框画在单元格上、整行上，或不画。</summary>
public enum DrawFocusRectStyle { None, CellFocus, RowFocus, RowFullFocus }

public class GridOptionsView : BaseOptions
{
    private bool columnAutoWidth = true, showAutoFilterRow;
    /// <summary>列宽是否自动铺满表格宽度。</summary>
    public bool ColumnAutoWidth { get => columnAutoWidth; set => Set(ref columnAutoWidth, value); }
    /// <summary>是否在列标题下显示自动筛选行（输入开头文字即筛选）。</summary>
    public bool ShowAutoFilterRow { get => showAutoFilterRow; set => Set(ref showAutoFilterRow, value); }
}

public class GridOptionsSelection : BaseOptions
{
    private bool enableAppearanceFocusedCell = true, multiSelect;
    private GridMultiSelectMode multiSelectMode;
    /// <summary>焦点单元格是否以不同于所在行的颜色突出显示。</summary>
    public bool EnableAppearanceFocusedCell { get => enableAppearanceFocusedCell; set => Set(ref enableAppearanceFocusedCell, value); }
    public bool MultiSelect { get => multiSelect; set => Set(ref multiSelect, value); }
    public GridMultiSelectMode MultiSelectMode { get => multiSelectMode; set => Set(ref multiSelectMode, value); }
}

public class GridOptionsFilter : BaseOptions
{
    private bool allowFilterEditor = true, allowColumnMRUFilterList = true, allowMRUFilterList = true, showAllTableValues;
    /// <summary>筛选菜单中是否提供“筛选编辑器”（直接编辑整个筛选条件）。</summary>
    public bool AllowFilterEditor { get => allowFilterEditor; set => Set(ref allowFilterEditor, value); }
    /// <summary>列的筛选菜单中是否列出该列最近用过的筛选值。</summary>
    public bool AllowColumnMRUFilterList { get => allowColumnMRUFilterList; set => Set(ref allowColumnMRUFilterList, value); }
    /// <summary>筛选菜单中是否列出最近用过的整个筛选条件。</summary>
    public bool AllowMRUFilterList { get => allowMRUFilterList; set => Set(ref allowMRUFilterList, value); }
    /// <summary>筛选菜单列出表中全部值（否则只列出按其他列筛选后余下行的值）。</summary>
    public bool ShowAllTableValuesInFilterPopup { get => showAllTableValues; set => Set(ref showAllTableValues, value); }
}

public class GridOptionsBehavior : BaseOptions
{
    private bool editable = true;
    public bool Editable { get => editable; set => Set(ref editable, value); }
}
#endregion

/// <summary>
/// 表格视图：按列显示数据行，支持排序、列筛选菜单、自动筛选行、多选。行句柄即行在表格中显示的序号。
/// </summary>
public class GridView : BaseView
{
    #region 变量定义
    private DrawFocusRectStyle focusRectStyle = DrawFocusRectStyle.CellFocus;
    private DataView view;
    private string baseFilter, editorFilter;
    private readonly Dictionary<string, string> autoFilters = new Dictionary<string, string>();
    // 列的值筛选：字段 → （显示文字，条件）；columnMru 为各列最近用过的值筛选，mru 为最近用过的整个条件
    private readonly Dictionary<string, KeyValuePair<string, string>> valueFilters = new Dictionary<string, KeyValuePair<string, string>>();
    private readonly Dictionary<string, List<KeyValuePair<string, string>>> columnMru = new Dictionary<string, List<KeyValuePair<string, string>>>();
    private readonly List<string> mru = new List<string>();
    private GridControl hooked;
    private bool binding;
    #endregion

    public GridView()
    {
        Columns = new GridColumnCollection { View = this };
        OptionsView.Changed = OptionsSelection.Changed = OptionsBehavior.Changed = Apply;
    }

    #region 属性
    public GridColumnCollection Columns { get; }
    public GridOptionsView OptionsView { get; } = new GridOptionsView();
    public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
    public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
    public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();

    public DrawFocusRectStyle FocusRectStyle
    {
        get => focusRectStyle;
        set { focusRectStyle = value; GridControl?.Grid.Invalidate(); }
    }

    /// <summary>本视图是否为所属表格控件的主视图。</summary>
    private bool Active => GridControl != null && GridControl.MainView == this;
    #endregion

    #region 方法
    /// <summary>按标题与各行内容调整各列宽度。</summary>
    public void BestFitColumns()
    {
        if (GridControl == null) return;
        DataGridView g = GridControl.Grid;
        foreach (DataGridViewColumn c in g.Columns)
        {
            int w = TextRenderer.MeasureText(c.HeaderText, g.Font).Width + 24;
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
        return (GridControl.Grid.Rows[rowHandle].DataBoundItem as DataRowView)?.Row;
    }
    #endregion

    #region 绑定与显示
    internal override void Bind()
    {
        GridControl gc = GridControl;
        if (!Active || Initializing || binding) return;
        binding = true;
        try
        {
            Hook(gc);
            object ds = gc.DataSource;
            DataView dv = ds as DataView;
            DataTable t = dv?.Table ?? ds as DataTable ?? (ds is DataSet set && set.Tables.Count > 0 ? set.Tables[0] : null);
            if (t == null) view = null;
            else if (view == null || view.Table != t)
            {
                baseFilter = dv?.RowFilter;
                view = new DataView(t, "", dv?.Sort ?? "", DataViewRowState.CurrentRows);
            }
            // 没有列时按数据源的字段生成列
            if (Columns.Count == 0 && t != null)
                foreach (DataColumn dc in t.Columns)
                    Columns.Add(new GridColumn { FieldName = dc.ColumnName, Caption = dc.Caption, Name = "col" + dc.ColumnName, VisibleIndex = dc.Ordinal });
            DataGridView g = gc.Grid;
            g.Columns.Clear();
            foreach (GridColumn c in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex))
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
            // 列重建后重新绑定，Mono 的 DataGridView 只在绑定时按 DataPropertyName 对应字段
            g.DataSource = null; g.DataSource = gc.Source;
            gc.FilterRow.Controls.Clear();
            foreach (DataGridViewColumn col in g.Columns)
            {
                TextBox box = new TextBox { Name = col.DataPropertyName, Text = autoFilters.TryGetValue(col.DataPropertyName, out string text) ? text : "" };
                box.TextChanged += delegate { autoFilters[box.Name] = box.Text; ApplyFilter(false); };
                gc.FilterRow.Controls.Add(box);
            }
            ApplyFilter();
            Apply();
        }
        finally { binding = false; }
    }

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
        g.ColumnWidthChanged += (s, e) => LayoutFilterRow();
        g.Scroll += (s, e) => LayoutFilterRow();
        g.SizeChanged += (s, e) => LayoutFilterRow();
        g.DataBindingComplete += (s, e) => LayoutFilterRow();
        g.ColumnHeaderMouseClick += HeaderClick;
        g.CellPainting += PaintCell;
        g.RowPostPaint += (s, e) =>
        {
            if (!Active || focusRectStyle < DrawFocusRectStyle.RowFocus || e.RowIndex != g.CurrentCellAddress.Y || !g.Focused) return;
            Rectangle r = e.RowBounds;
            int x = focusRectStyle == DrawFocusRectStyle.RowFocus && g.RowHeadersVisible ? g.RowHeadersWidth : 0;
            ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(r.X + x, r.Y, r.Width - x - 1, r.Height - 1));
        };
    }

    /// <summary>自动筛选行的输入框对齐各列。</summary>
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
        if (!Active || e.ColumnIndex < 0) return;
        if (e.RowIndex == -1)
        {
            // 列标题右端画出筛选按钮，该列已按值筛选时为蓝色
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            TextRenderer.DrawText(e.Graphics, "▼", g.Font, new Rectangle(e.CellBounds.Right - 16, e.CellBounds.Y, 16, e.CellBounds.Height),
                valueFilters.ContainsKey(g.Columns[e.ColumnIndex].DataPropertyName) ? Color.Blue : Color.Gray,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            e.Handled = true;
            return;
        }
        if (OptionsSelection.EnableAppearanceFocusedCell && g.CurrentCellAddress == new Point(e.ColumnIndex, e.RowIndex))
            e.CellStyle.SelectionBackColor = ControlPaint.Dark(SystemColors.Highlight);
        if (focusRectStyle != DrawFocusRectStyle.CellFocus)
        {
            e.Paint(e.ClipBounds, e.PaintParts & ~DataGridViewPaintParts.Focus);
            e.Handled = true;
        }
    }
    #endregion

    #region 排序与筛选
    /// <summary>点列标题排序，点右端的按钮打开筛选菜单。</summary>
    private void HeaderClick(object sender, DataGridViewCellMouseEventArgs e)
    {
        DataGridView g = (DataGridView)sender;
        if (!Active || e.Button != MouseButtons.Left || e.ColumnIndex < 0) return;
        DataGridViewColumn col = g.Columns[e.ColumnIndex];
        if (e.X >= col.Width - 18) ShowFilterMenu(col, g);
        else if (view != null)
            g.Sort(col, g.SortedColumn == col && g.SortOrder == SortOrder.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
    }

    /// <summary>列的筛选菜单：全部、该列最近用过的值、各个值、最近用过的条件、筛选编辑器。</summary>
    private void ShowFilterMenu(DataGridViewColumn col, DataGridView g)
    {
        string f = col.DataPropertyName;
        if (view == null || !view.Table.Columns.Contains(f)) return;
        ContextMenuStrip menu = new ContextMenuStrip();
        menu.Closed += (s, e) => menu.BeginInvoke(new Action(menu.Dispose));
        menu.Items.Add("(全部)", null, delegate { valueFilters.Remove(f); ApplyFilter(); });
        if (OptionsFilter.AllowColumnMRUFilterList && columnMru.TryGetValue(f, out var recent) && recent.Count > 0)
        {
            menu.Items.Add(new ToolStripSeparator());
            foreach (KeyValuePair<string, string> p in recent) AddValueItem(menu, f, p);
        }
        menu.Items.Add(new ToolStripSeparator());
        DataRow[] rows = view.Table.Select(OptionsFilter.ShowAllTableValuesInFilterPopup ? "" : Combined(f));
        foreach (object v in rows.Select(r => r[f]).Distinct().OrderBy(v => v as IComparable).Take(500))
            AddValueItem(menu, f, new KeyValuePair<string, string>(v is DBNull ? "(空白)" : Convert.ToString(v),
                Column(f) + (v is DBNull ? " IS NULL" : " = " + Literal(v))));
        if (OptionsFilter.AllowMRUFilterList && mru.Count > 0)
        {
            menu.Items.Add(new ToolStripSeparator());
            foreach (string expr in mru.ToList())
                menu.Items.Add(expr, null, delegate { ClearFilters(); editorFilter = expr; ApplyFilter(); });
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
            if (!columnMru.TryGetValue(f, out var recent)) columnMru[f] = recent = new List<KeyValuePair<string, string>>();
            Remember(recent, p);
            ApplyFilter();
        });
    }

    /// <summary>放到最近用过的列表最前，最多留 5 项。</summary>
    private static void Remember<T>(List<T> list, T item)
    {
        list.Remove(item);
        list.Insert(0, item);
        if (list.Count > 5) list.RemoveAt(5);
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
            foreach (Control box in GridControl.FilterRow.Controls) box.Text = "";
    }

    /// <summary>所有筛选条件的合取；except 为不计入其值筛选的字段。</summary>
    private string Combined(string except)
    {
        List<string> parts = new List<string> { baseFilter, editorFilter };
        foreach (var p in autoFilters)
            if (p.Value != "" && view.Table.Columns.Contains(p.Key))
                parts.Add("CONVERT(" + Column(p.Key) + ", 'System.String') LIKE '" + Regex.Replace(p.Value, @"[\*%\[\]]", "[$0]").Replace("'", "''") + "*'");
        parts.AddRange(valueFilters.Where(p => p.Key != except).Select(p => p.Value.Value));
        return string.Join(" AND ", parts.Where(x => !string.IsNullOrEmpty(x)).Select(x => "(" + x + ")"));
    }

    /// <summary>应用筛选；remember 时把条件记入最近用过的列表（自动筛选行逐字输入时不记）。</summary>
    private void ApplyFilter(bool remember = true)
    {
        if (view == null) return;
        string expr = Combined(null);
        try { view.RowFilter = expr; }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "筛选条件有误");
            ClearFilters();
            view.RowFilter = expr = Combined(null);
        }
        if (remember && expr != "" && expr != "(" + baseFilter + ")") Remember(mru, expr);
        GridControl?.Grid.Invalidate();
    }

    private static string Column(string name) => "[" + name.Replace("\\", "\\\\").Replace("]", "\\]") + "]";

    private static string Literal(object v)
    {
        if (v is bool b) return b ? "true" : "false";
        if (v is DateTime d) return "#" + d.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture) + "#";
        if (v is IFormattable n && !(v is string)) return n.ToString(null, CultureInfo.InvariantCulture);
        return "'" + Convert.ToString(v).Replace("'", "''") + "'";
    }
    #endregion
}
