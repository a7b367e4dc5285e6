// 代替 SourceGrid 库的 SourceGrid.Grid 及其 Position、Selection、Columns 等成员。
// 建在 DataGridView（虚模式）上：它负责布局、滚动、选择与焦点，单元格内容来自 Cells.Cell，
// 编辑时把单元格编辑器的控件放在单元格上，结束编辑时把值写回单元格。
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SourceGrid
{
    /// <summary>
    /// Imitates SourceGrid's Grid, Position and selection on a virtual-mode DataGridView, and does
    /// less than SourceGrid in several places: Grid.OptimizeMode is kept but never read, the
    /// FocusFirstCellOnEnter flag is never acted on, Columns[i] builds a fresh ColumnInfo on each
    /// call, and that ColumnInfo offers only Width.
    /// </summary>
    public enum CellOptimizeMode { Default, ForRows, ForColumns }

    public enum GridSelectionMode { Cell, Row, Column }

    /// <summary>
    /// Only RemoveFocusCellOnLeave and RemoveSelectionOnLeave take effect in this stub, both in
    /// OnLeave. FocusFirstCellOnEnter is never checked, whereas SourceGrid moves focus to the first
    /// cell when the grid is entered with that flag set.
    /// </summary>
    [Flags]
    public enum FocusStyle { None = 0, FocusFirstCellOnEnter = 1, RemoveFocusCellOnLeave = 2, RemoveSelectionOnLeave = 4 }

    /// <summary>
    /// 单元格位置（行、列）；Empty 为 (-1,-1)
    /// </summary>
    public struct Position
    {
        public static readonly Position Empty = new Position(-1, -1);

        private readonly int m_Row, m_Column;

        public Position(int p_Row, int p_Column)
        {
            m_Row = p_Row;
            m_Column = p_Column;
        }

        public int Row { get { return m_Row; } }
        public int Column { get { return m_Column; } }

        public bool IsEmpty()
        {
            return m_Row < 0 || m_Column < 0;
        }

        public override string ToString()
        {
            return m_Row + ";" + m_Column;
        }
    }

    /// <summary>
    /// 表格控件：Redim 设定行列数，索引器 [行, 列] 放单元格
    /// </summary>
    public class Grid : UserControl
    {
        internal readonly DataGridView m_View = new DataGridView();
        private Cells.Cell[,] m_Cells = new Cells.Cell[0, 0];
        private readonly ToolTip m_ToolTip = new ToolTip();
        private string m_ToolTipText = "";
        private GridSelectionMode m_SelectionMode = GridSelectionMode.Cell;
        private Cells.Cell m_EditCell;

        public Grid()
        {
            Selection = new SelectionBase(this);
            Columns = new ColumnInfoCollection(this);
            m_View.Dock = DockStyle.Fill;
            m_View.VirtualMode = true;
            m_View.ReadOnly = true;
            m_View.AllowUserToAddRows = false;
            m_View.AllowUserToDeleteRows = false;
            m_View.AllowUserToResizeRows = false;
            m_View.ColumnHeadersVisible = false;
            m_View.RowHeadersVisible = false;
            m_View.BorderStyle = BorderStyle.None;
            m_View.BackgroundColor = BackColor;
            m_View.RowTemplate.Height = 20;
            m_View.CellValueNeeded += (s, e) => { Cells.Cell c = GetCell(e.RowIndex, e.ColumnIndex); e.Value = c == null ? "" : c.DisplayText; };
            m_View.CellFormatting += View_CellFormatting;
            m_View.CellClick += (s, e) => BeginEdit(e.RowIndex, e.ColumnIndex, null);
            m_View.KeyDown += View_KeyDown;
            m_View.KeyPress += (s, e) => { if (!char.IsControl(e.KeyChar) && m_View.CurrentCell != null) BeginEdit(m_View.CurrentCell.RowIndex, m_View.CurrentCell.ColumnIndex, e.KeyChar.ToString()); };
            m_View.Scroll += (s, e) => EndEdit(false);
            m_View.ColumnWidthChanged += (s, e) => EndEdit(false);
            Controls.Add(m_View);
        }

        /// <summary>
        /// This property is only stored and returned, and nothing in this stub reads it. In
        /// SourceGrid the mode tunes how cells are stored and looked up for grids with many rows or
        /// many columns.
        /// </summary>
        public CellOptimizeMode OptimizeMode { get; set; }

        public GridSelectionMode SelectionMode
        {
            get { return m_SelectionMode; }
            set
            {
                m_SelectionMode = value;
                m_View.SelectionMode = value == GridSelectionMode.Row ? DataGridViewSelectionMode.FullRowSelect
                    : value == GridSelectionMode.Column ? DataGridViewSelectionMode.FullColumnSelect
                    : DataGridViewSelectionMode.CellSelect;
            }
        }

        public string ToolTipText
        {
            get { return m_ToolTipText; }
            set { m_ToolTipText = value ?? ""; m_ToolTip.SetToolTip(m_View, m_ToolTipText); }
        }

        public SelectionBase Selection { get; private set; }

        public ColumnInfoCollection Columns { get; private set; }

        /// <summary>新行的高度</summary>
        public int DefaultHeight
        {
            get { return m_View.RowTemplate.Height; }
            set { m_View.RowTemplate.Height = value; }
        }

        public int RowsCount { get { return m_Cells.GetLength(0); } }
        public int ColumnsCount { get { return m_Cells.GetLength(1); } }

        /// <summary>
        /// 改变行列数；范围内原有的单元格保留
        /// </summary>
        public void Redim(int p_Rows, int p_Cols)
        {
            EndEdit(false);
            Cells.Cell[,] cells = new Cells.Cell[p_Rows, p_Cols];
            for (int r = 0; r < Math.Min(p_Rows, RowsCount); r++)
                for (int c = 0; c < Math.Min(p_Cols, ColumnsCount); c++)
                    cells[r, c] = m_Cells[r, c];
            m_Cells = cells;
            m_View.RowCount = 0;
            m_View.ColumnCount = p_Cols;
            foreach (DataGridViewColumn col in m_View.Columns)
                col.SortMode = DataGridViewColumnSortMode.NotSortable;
            m_View.RowCount = p_Rows;
            SelectionMode = m_SelectionMode;
        }

        public Cells.Cell this[int p_Row, int p_Column]
        {
            get { return m_Cells[p_Row, p_Column]; }
            set
            {
                if (m_EditCell != null && m_EditCell == m_Cells[p_Row, p_Column])
                    EndEdit(true);
                m_Cells[p_Row, p_Column] = value;
                if (value != null)
                {
                    value.Grid = this;
                    value.Position = new Position(p_Row, p_Column);
                }
                InvalidateCell(new Position(p_Row, p_Column));
            }
        }

        internal Cells.Cell GetCell(int p_Row, int p_Column)
        {
            if (p_Row < 0 || p_Column < 0 || p_Row >= RowsCount || p_Column >= ColumnsCount)
                return null;
            return m_Cells[p_Row, p_Column];
        }

        internal void InvalidateCell(Position p_Pos)
        {
            if (p_Pos.Row < m_View.RowCount && p_Pos.Column < m_View.ColumnCount)
                m_View.InvalidateCell(p_Pos.Column, p_Pos.Row);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            m_View.BackgroundColor = BackColor;
        }

        /// <summary>焦点离开表格时结束编辑，并按 FocusStyle 去掉焦点单元格或选择</summary>
        protected override void OnLeave(EventArgs e)
        {
            EndEdit(false);
            if ((Selection.FocusStyle & FocusStyle.RemoveSelectionOnLeave) != 0)
                m_View.ClearSelection();
            if ((Selection.FocusStyle & FocusStyle.RemoveFocusCellOnLeave) != 0)
                Selection.Focus(Position.Empty, false);
            base.OnLeave(e);
        }

        private void View_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            Cells.Cell c = GetCell(e.RowIndex, e.ColumnIndex);
            Cells.Views.Cell v = c == null ? Cells.Views.Cell.Default : c.View;
            e.CellStyle.BackColor = v.BackColor;
            e.CellStyle.ForeColor = e.CellStyle.SelectionForeColor = v.ForeColor;
            // 选中的单元格像蒙上一层半透明的选择色
            Color h = SystemColors.Highlight;
            e.CellStyle.SelectionBackColor = Color.FromArgb((v.BackColor.R * 3 + h.R) / 4, (v.BackColor.G * 3 + h.G) / 4, (v.BackColor.B * 3 + h.B) / 4);
            if (v.Font != null)
                e.CellStyle.Font = v.Font;
            e.CellStyle.Alignment = ToGridAlignment(v.TextAlignment);
        }

        private static DataGridViewContentAlignment ToGridAlignment(ContentAlignment a)
        {
            // 两个枚举的取值一一对应
            return (DataGridViewContentAlignment)(int)a;
        }

        private void View_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F2 && m_View.CurrentCell != null)
            {
                BeginEdit(m_View.CurrentCell.RowIndex, m_View.CurrentCell.ColumnIndex, null);
                e.Handled = true;
            }
        }

        #region 编辑

        /// <summary>在单元格上放编辑控件；p_Text 为引起编辑的按键字符</summary>
        private void BeginEdit(int p_Row, int p_Column, string p_Text)
        {
            Cells.Cell c = GetCell(p_Row, p_Column);
            if (c == null || c.Editor == null || !c.Editor.EnableEdit || c == m_EditCell)
                return;
            EndEdit(false);
            m_EditCell = c;
            Control ctl = c.Editor.Control;
            c.Editor.SetEditValue(c.Value);
            if (p_Text != null && ctl is TextBoxBase)
            {
                ctl.Text = p_Text;
                ((TextBoxBase)ctl).SelectionStart = p_Text.Length;
            }
            ctl.Bounds = m_View.GetCellDisplayRectangle(p_Column, p_Row, false);
            ctl.KeyDown -= Editor_KeyDown;
            ctl.KeyDown += Editor_KeyDown;
            ctl.Leave -= Editor_Leave;
            ctl.Leave += Editor_Leave;
            if (ctl.Parent != m_View)
                m_View.Controls.Add(ctl);
            ctl.Visible = true;
            ctl.BringToFront();
            ctl.Focus();
        }

        /// <summary>结束编辑；不取消时把编辑控件的值写回单元格（转换失败则保留原值）</summary>
        internal void EndEdit(bool p_Cancel)
        {
            Cells.Cell c = m_EditCell;
            if (c == null)
                return;
            m_EditCell = null;
            Control ctl = c.Editor.Control;
            if (!p_Cancel)
            {
                try
                {
                    c.Value = c.Editor.GetEditedValue();
                }
                catch (Exception)
                {
                }
            }
            bool hadFocus = ctl.ContainsFocus;
            ctl.Visible = false;
            if (hadFocus)
                m_View.Focus();
            InvalidateCell(c.Position);
        }

        private void Editor_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                EndEdit(e.KeyCode == Keys.Escape);
                e.Handled = e.SuppressKeyPress = true;
            }
        }

        private void Editor_Leave(object sender, EventArgs e)
        {
            // 下拉日历或列表时焦点仍在编辑控件里，这里只处理真正离开
            if (m_EditCell != null && m_EditCell.Editor.Control == sender)
                EndEdit(false);
        }

        #endregion

        /// <summary>
        /// 焦点与选择
        /// </summary>
        public class SelectionBase
        {
            private readonly Grid m_Grid;
            private FocusStyle m_FocusStyle = FocusStyle.None;

            internal SelectionBase(Grid p_Grid)
            {
                m_Grid = p_Grid;
            }

            /// <summary>焦点单元格的位置；没有时为 Position.Empty</summary>
            public Position ActivePosition
            {
                get
                {
                    DataGridViewCell c = m_Grid.m_View.CurrentCell;
                    return c == null ? Position.Empty : new Position(c.RowIndex, c.ColumnIndex);
                }
            }

            public bool EnableMultiSelection
            {
                get { return m_Grid.m_View.MultiSelect; }
                set { m_Grid.m_View.MultiSelect = value; }
            }

            public FocusStyle FocusStyle
            {
                get { return m_FocusStyle; }
                set { m_FocusStyle = value; }
            }

            /// <summary>
            /// 把焦点移到某单元格（先结束正在进行的编辑，值写回单元格）；Position.Empty 去掉焦点
            /// </summary>
            public bool Focus(Position p_Pos, bool p_ResetSelection)
            {
                DataGridView v = m_Grid.m_View;
                m_Grid.EndEdit(false);
                if (p_ResetSelection)
                    v.ClearSelection();
                if (p_Pos.IsEmpty())
                {
                    v.CurrentCell = null;
                    return true;
                }
                if (p_Pos.Row >= v.RowCount || p_Pos.Column >= v.ColumnCount)
                    return false;
                v.CurrentCell = v[p_Pos.Column, p_Pos.Row];
                return true;
            }

            /// <summary>清除选择；p_MantainFocus 为 false 时也去掉焦点</summary>
            public void ResetSelection(bool p_MantainFocus)
            {
                m_Grid.EndEdit(false);
                m_Grid.m_View.ClearSelection();
                if (!p_MantainFocus)
                    m_Grid.m_View.CurrentCell = null;
            }
        }

        /// <summary>
        /// 列集合：Columns[i].Width
        /// </summary>
        public class ColumnInfoCollection
        {
            private readonly Grid m_Grid;

            internal ColumnInfoCollection(Grid p_Grid)
            {
                m_Grid = p_Grid;
            }

            public int Count { get { return m_Grid.ColumnsCount; } }

            public ColumnInfo this[int p_Index]
            {
                // A new ColumnInfo wrapping the DataGridView column is built on every call, so two
                // reads of the same index give two different objects. In SourceGrid the collection
                // keeps one ColumnInfo per column.
                get { return new ColumnInfo(m_Grid.m_View.Columns[p_Index]); }
            }
        }

        /// <summary>
        /// Only Width is offered here, while SourceGrid's ColumnInfo also carries other per-column
        /// settings that this stub does not have.
        /// </summary>
        public class ColumnInfo
        {
            private readonly DataGridViewColumn m_Column;

            internal ColumnInfo(DataGridViewColumn p_Column)
            {
                m_Column = p_Column;
            }

            public int Width
            {
                get { return m_Column.Width; }
                set { m_Column.Width = value; }
            }
        }
    }
}
