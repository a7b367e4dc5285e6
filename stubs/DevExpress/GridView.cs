// 代替第三方界面库 XtraGrid 部分中的表格视图 GridView 及其选项：用 DataGridView 显示数据行，自动筛选行用 DataView.RowFilter。
// 筛选菜单、筛选编辑器与焦点框样式只有调用方设置的选项，不在替身中实现。
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils.Controls;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraGrid.Views.Grid
{
    #region 选项
    /// <summary>多选时选中的是整行还是单元格。</summary>
    public enum GridMultiSelectMode { RowSelect, CellSelect }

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
        private bool multiSelect;
        private GridMultiSelectMode multiSelectMode;
        /// <summary>
        /// EnableAppearanceFocusedCell is stored but never read, so the focused cell looks the same
        /// either way, unlike XtraGrid, where false stops the focused cell from being highlighted.
        /// </summary>
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool MultiSelect { get => multiSelect; set => Set(ref multiSelect, value); }
        /// <summary>
        /// Only RowSelect and CellSelect exist here; XtraGrid also offers CheckBoxRowSelect, which
        /// selects rows through a check-box column.
        /// </summary>
        public GridMultiSelectMode MultiSelectMode { get => multiSelectMode; set => Set(ref multiSelectMode, value); }
    }

    public class GridOptionsFilter
    {
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
        public bool ShowAllTableValuesInFilterPopup { get; set; }
    }

    public class GridOptionsBehavior : BaseOptions
    {
        private bool editable = true;
        public bool Editable { get => editable; set => Set(ref editable, value); }
    }
    #endregion

    /// <summary>
    /// 表格视图：按列显示数据行，支持点列标题排序、自动筛选行、多选。行句柄即行在表格中显示的序号。
    /// </summary>
    public class GridView : BaseView
    {
        #region 变量定义
        private DataView view;
        private string baseFilter;
        private readonly Dictionary<string, string> autoFilters = new Dictionary<string, string>();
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
        public DrawFocusRectStyle FocusRectStyle { get; set; } = DrawFocusRectStyle.CellFocus;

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
                    g.Columns.Add(col);
                }
                gc.Source.DataSource = view ?? ds;
                // 列重建后重新绑定，Mono 的 DataGridView 只在绑定时按 DataPropertyName 对应字段
                g.DataSource = null; g.DataSource = gc.Source;
                gc.FilterRow.Controls.Clear();
                foreach (DataGridViewColumn col in g.Columns)
                {
                    TextBox box = new TextBox { Name = col.DataPropertyName, Text = autoFilters.TryGetValue(col.DataPropertyName, out string text) ? text : "" };
                    box.TextChanged += delegate { autoFilters[box.Name] = box.Text; ApplyFilter(); };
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

        /// <summary>数据源原有的筛选与自动筛选行各列（以输入的文字开头）的合取。</summary>
        private void ApplyFilter()
        {
            if (view == null) return;
            List<string> parts = new List<string> { baseFilter };
            foreach (var p in autoFilters)
                if (p.Value != "" && view.Table.Columns.Contains(p.Key))
                    parts.Add("CONVERT([" + p.Key.Replace("\\", "\\\\").Replace("]", "\\]") + "], 'System.String') LIKE '" + Regex.Replace(p.Value, @"[\*%\[\]]", "[$0]").Replace("'", "''") + "*'");
            view.RowFilter = string.Join(" AND ", parts.Where(x => !string.IsNullOrEmpty(x)).Select(x => "(" + x + ")"));
        }
        #endregion
    }
}
