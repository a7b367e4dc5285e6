// 代替第三方界面库 XtraPivotGrid 部分中调用方用到的类型：透视表控件 PivotGridControl、字段 PivotGridField、区域 PivotArea。
// 按行、列、数据、筛选区的字段真实透视数据源（数值字段求和，其余计数），按选项给出小计与总计；
// 布局存取为 XML；导出为电子表格程序可打开的 HTML 表格（.xls）；字段列表窗口把字段移入各区或隐藏。
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.Utils;
using DevExpress.Utils.Controls;

namespace DevExpress.XtraPivotGrid
{
    /// <summary>透视表的区域。</summary>
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }

    #region 选项
    public class PivotGridOptionsView : BaseOptions
    {
        private bool showRowTotals = true, showColumnTotals = true, showRowGrandTotals = true, showColumnGrandTotals = true;
        /// <summary>行区外层分组（多于一个子组时）是否显示小计行。</summary>
        public bool ShowRowTotals { get => showRowTotals; set => Set(ref showRowTotals, value); }
        /// <summary>列区外层分组（多于一个子组时）是否显示小计列。</summary>
        public bool ShowColumnTotals { get => showColumnTotals; set => Set(ref showColumnTotals, value); }
        public bool ShowRowGrandTotals { get => showRowGrandTotals; set => Set(ref showRowGrandTotals, value); }
        public bool ShowColumnGrandTotals { get => showColumnGrandTotals; set => Set(ref showColumnGrandTotals, value); }
    }

    public class PivotGridOptionsData : BaseOptions
    {
        private bool caseSensitive = true;
        /// <summary>分组与筛选时字符串是否区分大小写。</summary>
        public bool CaseSensitive { get => caseSensitive; set => Set(ref caseSensitive, value); }
    }
    #endregion

    #region 字段
    /// <summary>透视表字段：数据源的一列，放在某个区域中；不可见的字段只出现在字段列表里。</summary>
    public class PivotGridField
    {
        internal PivotGridControl Owner;
        internal string caption;
        internal PivotArea area = PivotArea.FilterArea;
        internal int areaIndex = -1;
        internal bool visible = true;

        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get => string.IsNullOrEmpty(caption) ? FieldName : caption; set { caption = value; Owner?.Changed(); } }
        public PivotArea Area { get => area; set { area = value; Owner?.Changed(); } }
        /// <summary>在所在区域中的位置。</summary>
        public int AreaIndex { get => areaIndex; set { areaIndex = value; Owner?.Changed(); } }
        public bool Visible { get => visible; set { visible = value; Owner?.Changed(); } }
    }

    /// <summary>透视表的字段集合。</summary>
    public class PivotGridFieldCollection : Collection<PivotGridField>
    {
        internal PivotGridControl Owner;

        /// <summary>某区域中可见字段的个数。</summary>
        public int GetVisibleFieldCount(PivotArea area) => this.Count(f => f.Visible && f.Area == area);

        /// <summary>
        /// Only insertion and clearing are handled in this stub. Removing or replacing a single
        /// field neither detaches its Owner nor recomputes the table, while the library refreshes
        /// the pivot after any change to its field collection.
        /// </summary>
        protected override void InsertItem(int index, PivotGridField item)
        {
            if (item.areaIndex < 0) item.areaIndex = this.Count(f => f.area == item.area);
            base.InsertItem(index, item);
            item.Owner = Owner;
            Owner.Changed();
        }

        protected override void ClearItems()
        {
            foreach (PivotGridField f in this) f.Owner = null;
            base.ClearItems();
            Owner.Changed();
        }
    }
    #endregion

    /// <summary>
    /// 透视表控件：显示透视结果；字段列表窗口（FieldsCustomization）把字段移入各区或隐藏。
    /// </summary>
    public class PivotGridControl : UserControl, ISupportInitialize
    {
        #region 变量定义
        private readonly DataGridView grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AutoGenerateColumns = false, RowHeadersVisible = false,
            AllowUserToAddRows = false, AllowUserToDeleteRows = false, BindingContext = new BindingContext()
        };
        private object dataSource;
        private bool dirty, pending, initializing;
        private Result result;
        private Form customization;
        private ListBox customList;
        private static readonly PivotArea[] Areas = { PivotArea.FilterArea, PivotArea.ColumnArea, PivotArea.DataArea, PivotArea.RowArea };
        private static readonly string[] AreaNames = { "行区", "列区", "筛选区", "数据区" };
        #endregion

        public PivotGridControl()
        {
            Fields = new PivotGridFieldCollection { Owner = this };
            OptionsView.Changed = OptionsData.Changed = Changed;
            grid.CellFormatting += (s, e) =>
            {
                if (result == null || e.RowIndex < 0 || e.RowIndex >= result.Total.Count) return;
                if (e.ColumnIndex >= result.LabelColumns) e.CellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                if (!result.Total[e.RowIndex]) return;
                e.CellStyle.BackColor = Color.FromArgb(235, 240, 250);
                e.CellStyle.Font = new Font(grid.Font, FontStyle.Bold);
            };
            Controls.Add(grid);
        }

        #region 属性
        public PivotGridFieldCollection Fields { get; }
        public PivotGridOptionsView OptionsView { get; } = new PivotGridOptionsView();
        public PivotGridOptionsData OptionsData { get; } = new PivotGridOptionsData();

        /// <summary>数据源：DataView、DataTable 或 DataSet（取第一张表）。</summary>
        public object DataSource { get => dataSource; set { dataSource = value; Build(); } }
        #endregion

        #region 方法
        /// <summary>打开字段列表窗口，用户在其中把字段移入各区域或隐藏。</summary>
        public void FieldsCustomization()
        {
            // The stub's field list is a plain list box with one button per area and a hide
            // button, instead of the library's drag-and-drop customization form.
            if (customization == null || customization.IsDisposed)
            {
                customization = new Form { Text = "字段列表", FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Size = new Size(280, 360), StartPosition = FormStartPosition.Manual };
                customization.Location = PointToScreen(new Point(Math.Max(0, Width - customization.Width), 0));
                customList = new ListBox { Dock = DockStyle.Fill };
                FlowLayoutPanel bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
                foreach (PivotArea a in Areas)
                    bar.Controls.Add(MakeButton("移到" + AreaNames[(int)a], delegate { if (customList.SelectedItem is FieldItem it) Move(it.Field, a); }));
                bar.Controls.Add(MakeButton("隐藏", delegate { if (customList.SelectedItem is FieldItem it) Move(it.Field, null); }));
                customization.Controls.Add(customList);
                customization.Controls.Add(bar);
            }
            FillCustomization();
            if (!customization.Visible)
            {
                Form owner = FindForm();
                if ((owner?.MdiParent ?? owner) is Form top) customization.Show(top);
                else customization.Show();
            }
            customization.Activate();
        }

        /// <summary>把字段的区域、顺序、可见性及选项写入 XML 文件。</summary>
        public void SaveLayoutToXml(string xmlFile, OptionsLayoutBase options)
        {
            // The options argument is ignored, so both option groups and all field settings are
            // always written. The file uses this stub's own element layout, not the library's
            // layout format, in which such options choose what is stored.
            new XElement("PivotGridLayout", Options("OptionsView", OptionsView), Options("OptionsData", OptionsData),
                Fields.Select(f => new XElement("Field",
                    new XAttribute("Name", f.Name ?? ""), new XAttribute("FieldName", f.FieldName ?? ""),
                    new XAttribute("Caption", f.Caption ?? ""), new XAttribute("Area", f.Area),
                    new XAttribute("AreaIndex", f.AreaIndex), new XAttribute("Visible", f.Visible)))).Save(xmlFile);
        }

        /// <summary>从 XML 文件还原布局；按 Name（其次 FieldName）对应字段，文件中没有的字段保持不变。</summary>
        public void RestoreLayoutFromXml(string xmlFile, OptionsLayoutBase options)
        {
            // options is ignored here too, and only files in the form SaveLayoutToXml writes can
            // be read back. Layout files saved by the library itself do not match this element
            // layout.
            XElement root = XElement.Load(xmlFile);
            Options(root.Element("OptionsView"), OptionsView);
            Options(root.Element("OptionsData"), OptionsData);
            foreach (XElement e in root.Elements("Field"))
            {
                string name = (string)e.Attribute("Name"), fieldName = (string)e.Attribute("FieldName");
                PivotGridField f = Fields.FirstOrDefault(x => !string.IsNullOrEmpty(name) && x.Name == name) ?? Fields.FirstOrDefault(x => x.FieldName == fieldName);
                if (f == null) continue;
                f.caption = (string)e.Attribute("Caption");
                f.area = (PivotArea)Enum.Parse(typeof(PivotArea), (string)e.Attribute("Area"));
                f.areaIndex = (int)e.Attribute("AreaIndex");
                f.visible = (bool)e.Attribute("Visible");
            }
            Build();
        }

        /// <summary>把透视结果导出为电子表格程序可打开的文件（UTF-8 的 HTML 表格，扩展名 .xls）。</summary>
        public void ExportToXls(string filePath)
        {
            if (dirty || result == null) Build();
            Func<string, string> enc = x => (x ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
            StringBuilder sb = new StringBuilder("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body><table border=\"1\">\r\n");
            foreach (string[] head in result.Head)
                sb.Append("<tr>").Append(string.Concat(head.Select(h => "<th>" + enc(h) + "</th>"))).Append("</tr>\r\n");
            for (int i = 0; i < result.Body.Count; i++)
                sb.Append(result.Total[i] ? "<tr style=\"font-weight:bold\">" : "<tr>")
                  .Append(string.Concat(result.Body[i].Select(c => "<td>" + enc(c) + "</td>"))).Append("</tr>\r\n");
            File.WriteAllText(filePath, sb.Append("</table></body></html>").ToString(), new UTF8Encoding(true));
        }
        #endregion

        #region 计算透视结果
        /// <summary>透视结果：表头各层、各行文字、哪些行是小计/总计、行标题列数。</summary>
        private class Result
        {
            public string[][] Head;
            public readonly List<string[]> Body = new List<string[]>();
            public readonly List<bool> Total = new List<bool>();
            public int LabelColumns;
        }

        /// <summary>行（或列）区的分组树结点。</summary>
        private class Node
        {
            public object Value;
            public string Text;
            public Node Parent;
            public int Depth;
            public Dictionary<string, Node> Kids;
        }

        private DataView SourceView()
        {
            if (dataSource is DataSet ds) return ds.Tables.Count > 0 ? ds.Tables[0].DefaultView : null;
            // Only DataSet, DataTable and DataView are read. Any other object, such as a plain
            // list of records, yields a null view and so an empty pivot here, unlike the library,
            // which also accepts general list sources.
            return (dataSource as DataTable)?.DefaultView ?? dataSource as DataView;
        }

        private List<PivotGridField> InArea(PivotArea area, DataView dv) =>
            Fields.Where(f => f.Visible && f.Area == area && (dv == null || dv.Table.Columns.Contains(f.FieldName))).OrderBy(f => f.AreaIndex).ToList();

        private static string Key(object v) => v == null || v is DBNull ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);

        private static bool IsNumber(Type t) => t.IsPrimitive && t != typeof(bool) && t != typeof(char) || t == typeof(decimal);

        private StringComparer Comparer => OptionsData.CaseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;

        private Result Compute()
        {
            Result res = new Result();
            DataView dv = SourceView();
            StringComparer cmp = Comparer;
            List<PivotGridField> rows = InArea(PivotArea.RowArea, dv), cols = InArea(PivotArea.ColumnArea, dv), data = InArea(PivotArea.DataArea, dv);
            int D = data.Count;
            bool[] numeric = data.Select(f => dv != null && IsNumber(dv.Table.Columns[f.FieldName].DataType)).ToArray();
            Node rowRoot = new Node { Kids = new Dictionary<string, Node>(cmp) }, colRoot = new Node { Kids = new Dictionary<string, Node>(cmp) };
            // 每个（行结点，列结点）对的累计：前 D 个为和，后 D 个为非空个数
            var cells = new Dictionary<(Node, Node), double[]>();
            foreach (DataRowView rv in (IEnumerable<DataRowView>)dv?.Cast<DataRowView>() ?? new DataRowView[0])
            {
                List<Node> rp = Path(rowRoot, rows, rv, cmp), cp = Path(colRoot, cols, rv, cmp);
                foreach (Node r in rp)
                    foreach (Node c in cp)
                    {
                        if (!cells.TryGetValue((r, c), out double[] a)) cells[(r, c)] = a = new double[2 * D];
                        for (int d = 0; d < D; d++)
                        {
                            object v = rv[data[d].FieldName];
                            if (v is DBNull) continue;
                            a[D + d]++;
                            if (numeric[d]) a[d] += Convert.ToDouble(v, CultureInfo.InvariantCulture);
                        }
                    }
            }
            var rowLines = Lines(rowRoot, rows.Count, OptionsView.ShowRowTotals, OptionsView.ShowRowGrandTotals);
            var colLines = Lines(colRoot, cols.Count, OptionsView.ShowColumnTotals, OptionsView.ShowColumnGrandTotals);
            int L = res.LabelColumns = Math.Max(rows.Count, 1), perCol = Math.Max(D, 1);
            bool dataLine = D > 1 || cols.Count == 0;
            int H = Math.Max(cols.Count + (dataLine ? 1 : 0), 1), n = L + colLines.Count * perCol, col = L;
            res.Head = Enumerable.Range(0, H).Select(i => Enumerable.Repeat("", n).ToArray()).ToArray();
            for (int i = 0; i < rows.Count; i++) res.Head[H - 1][i] = rows[i].Caption;
            foreach (var (node, total) in colLines)
            {
                Node[] anc = Ancestors(node, cols.Count);
                for (int d = 0; d < perCol; d++, col++)
                {
                    for (int lv = 0; lv < cols.Count; lv++) res.Head[lv][col] = Label(anc, lv, node, total);
                    if (cols.Count > 0 && node.Depth == 0) res.Head[0][col] = "总计";
                    if (dataLine && D > 0) res.Head[H - 1][col] = data[d].Caption;
                }
            }
            Node[] prev = null;
            foreach (var (node, total) in rowLines)
            {
                string[] line = new string[n];
                Node[] anc = Ancestors(node, rows.Count);
                // 外层分组名只在组的第一行写出（如同合并单元格）
                int last = total ? node.Depth - 1 : rows.Count - 1;
                for (int lv = 0; lv < rows.Count; lv++)
                    line[lv] = lv == last || prev == null || prev[lv] != anc[lv] ? Label(anc, lv, node, total) : "";
                if (node.Depth == 0) line[0] = "总计";
                prev = anc;
                col = L;
                foreach (var cl in colLines)
                {
                    cells.TryGetValue((node, cl.Item1), out double[] a);
                    for (int d = 0; d < perCol; d++, col++)
                        line[col] = a == null || D == 0 || a[D + d] == 0 ? "" : numeric[d] ? a[d].ToString("G15") : a[D + d].ToString();
                }
                res.Body.Add(line);
                res.Total.Add(total || node.Depth == 0 && rows.Count > 0);
            }
            return res;
        }

        /// <summary>沿行（列）区字段走到数据行所属的各层分组结点（含根）。</summary>
        private static List<Node> Path(Node root, List<PivotGridField> fields, DataRowView rv, StringComparer cmp)
        {
            List<Node> path = new List<Node> { root };
            Node cur = root;
            foreach (PivotGridField f in fields)
            {
                object v = rv[f.FieldName];
                if (!cur.Kids.TryGetValue(Key(v), out Node next))
                    cur.Kids[Key(v)] = next = new Node { Value = v, Text = v is DBNull ? "" : Convert.ToString(v), Parent = cur, Depth = cur.Depth + 1, Kids = new Dictionary<string, Node>(cmp) };
                path.Add(cur = next);
            }
            return path;
        }

        /// <summary>展开分组树：叶结点各一行，多于一个子组的外层组后跟小计，最后为总计；第二项为“是否合计”。</summary>
        private List<(Node, bool)> Lines(Node root, int levels, bool totals, bool grandTotals)
        {
            var list = new List<(Node, bool)>();
            bool ignoreCase = !OptionsData.CaseSensitive;
            void Walk(Node node)
            {
                if (node.Depth == levels) { list.Add((node, false)); return; }
                foreach (Node k in node.Kids.Values.OrderBy(k => k, Comparer<Node>.Create((x, y) => Compare(x, y, ignoreCase)))) Walk(k);
                if (node.Depth > 0 && totals && node.Kids.Count > 1) list.Add((node, true));
            }
            Walk(root);
            if (levels > 0 && grandTotals) list.Add((root, true));
            return list;
        }

        /// <summary>分组值的顺序：空值在前，同类可比较的值按值，其余按文字。</summary>
        private static int Compare(Node x, Node y, bool ignoreCase)
        {
            if (x.Value is DBNull || y.Value is DBNull) return (y.Value is DBNull ? 1 : 0) - (x.Value is DBNull ? 1 : 0);
            if (x.Value is string || x.Value.GetType() != y.Value.GetType() || !(x.Value is IComparable c))
                return string.Compare(x.Text, y.Text, ignoreCase, CultureInfo.CurrentCulture);
            return c.CompareTo(y.Value);
        }

        private static Node[] Ancestors(Node node, int levels)
        {
            Node[] anc = new Node[levels];
            for (Node n = node; n != null && n.Depth > 0; n = n.Parent) anc[n.Depth - 1] = n;
            return anc;
        }

        private static string Label(Node[] anc, int level, Node node, bool total) =>
            anc[level] == null ? "" : total && anc[level] == node ? node.Text + " 合计" : anc[level].Text;
        #endregion

        #region 显示
        /// <summary>字段或选项改变后，在消息循环中重算一次。</summary>
        internal void Changed()
        {
            dirty = true;
            if (!IsHandleCreated || pending) return;
            pending = true;
            BeginInvoke(new Action(() => { pending = false; if (dirty) Build(); }));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (dirty) Build();
        }

        private void Build()
        {
            dirty = initializing;
            if (initializing) return;
            result = Compute();
            int n = result.Head[0].Length;
            DataTable t = new DataTable();
            for (int i = 0; i < n; i++) t.Columns.Add("c" + i);
            foreach (string[] line in result.Body) t.Rows.Add(line);
            grid.DataSource = null;
            grid.Columns.Clear();
            // Each column header flattens the header levels into one text joined with " / ",
            // skipping empty levels, so East over Amount shows as "East / Amount". The library
            // instead draws nested header cells.
            for (int i = 0; i < n; i++)
                grid.Columns.Add(new DataGridViewTextBoxColumn
                {
                    DataPropertyName = "c" + i, HeaderText = string.Join(" / ", result.Head.Select(h => h[i]).Where(h => h != "")),
                    SortMode = DataGridViewColumnSortMode.NotSortable, Frozen = i < result.LabelColumns
                });
            grid.DataSource = t;
            if (customization != null && customization.Visible) FillCustomization();
        }

        private static Button MakeButton(string text, EventHandler click)
        {
            Button b = new Button { Text = text, AutoSize = true, FlatStyle = FlatStyle.System };
            b.Click += click;
            return b;
        }

        /// <summary>把字段放到某区域的末尾；area 为 null 时隐藏字段。</summary>
        private void Move(PivotGridField f, PivotArea? area)
        {
            if (area is PivotArea a)
            {
                f.areaIndex = InArea(a, null).Count;
                f.area = a;
            }
            f.visible = area != null;
            Build();
        }

        private class FieldItem
        {
            public PivotGridField Field;
            public override string ToString() => Field.Caption + "  [" + (Field.Visible ? AreaNames[(int)Field.Area] : "隐藏") + "]";
        }

        private void FillCustomization()
        {
            int sel = customList.SelectedIndex;
            customList.Items.Clear();
            foreach (PivotGridField f in Fields.OrderBy(f => f.Visible)) customList.Items.Add(new FieldItem { Field = f });
            if (sel < customList.Items.Count) customList.SelectedIndex = sel;
        }

        private static XElement Options(string name, object options) =>
            new XElement(name, options.GetType().GetProperties().Select(p => new XAttribute(p.Name, p.GetValue(options, null))));

        private static void Options(XElement e, object options)
        {
            foreach (var p in options.GetType().GetProperties())
                if (e?.Attribute(p.Name) is XAttribute a) p.SetValue(options, Convert.ChangeType(a.Value, p.PropertyType, CultureInfo.InvariantCulture), null);
        }
        #endregion

        void ISupportInitialize.BeginInit() => initializing = true;

        void ISupportInitialize.EndInit()
        {
            initializing = false;
            if (dirty) Build();
        }
    }
}
