/*
 * Factory helpers for SourceGrid cells. Each view property builds a new view object on every get.
 * The edit-cell methods share one pattern: find the named property by reflection, seed the cell
 * with its current value, then attach a BindProperty controller so that edits are written back to
 * that object.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using SourceGrid.Cells;

namespace RALVAZA.Windows.SourceGridExt
{
    /// <summary>
    /// 生成 SourceGrid 单元格：标签格，以及把值写回对象属性的文本、日期、列表编辑格
    /// </summary>
    public class CellBuilder
    {
        #region 显示样式
        /// <summary>
        /// 标题(标签)格样式：右对齐
        /// </summary>
        public static SourceGrid.Cells.Views.Cell CaptionView
        {
            // A new instance is returned on each access, so changing one cell's view does not
            // affect other cells.
            get
            {
                SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
                view.TextAlignment = ContentAlignment.MiddleRight;
                return view;
            }
        }

        /// <summary>
        /// 内容(编辑)格样式：左对齐、白底
        /// </summary>
        public static SourceGrid.Cells.Views.Cell ContentView
        {
            get
            {
                SourceGrid.Cells.Views.Cell view = new SourceGrid.Cells.Views.Cell();
                view.BackColor = Color.White;
                view.TextAlignment = ContentAlignment.MiddleLeft;
                return view;
            }
        }
        #endregion

        #region 单元格
        /// <summary>
        /// 只读的标签格
        /// </summary>
        public static Cell CreateLableCell(string strText)
        {
            // No editor or controller is attached here, unlike the other factory methods.
            return new Cell(strText);
        }

        /// <summary>
        /// 文本编辑格，值写回 obj 的属性 strProperty
        /// </summary>
        public static Cell CreateTextboxCell(object obj, string strProperty)
        {
            // GetProperty matches public properties by exact, case-sensitive name. It returns null
            // for an unknown name, and the next line then throws.
            PropertyInfo pi = obj.GetType().GetProperty(strProperty);
            // Passing the property type lets SourceGrid pick an editor suited to that type.
            Cell cell = new Cell(pi.GetValue(obj, null), pi.PropertyType);
            cell.AddController(new SourceGrid.Cells.Controllers.BindProperty(pi, obj));
            return cell;
        }

        /// <summary>
        /// 日期编辑格，按 strFormat 显示，值写回 obj 的属性 strProperty
        /// </summary>
        public static Cell CreateDateTimeCell(object obj, string strProperty, string strFormat)
        {
            PropertyInfo pi = obj.GetType().GetProperty(strProperty);
            SourceGrid.Cells.Editors.DateTimePicker editor = new SourceGrid.Cells.Editors.DateTimePicker();
            // CustomFormat only takes effect when Format is Custom. For example, "yyyy-MM-dd"
            // shows the date without the time.
            editor.Control.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            editor.Control.CustomFormat = strFormat;
            Cell cell = new Cell(pi.GetValue(obj, null), editor);
            cell.AddController(new SourceGrid.Cells.Controllers.BindProperty(pi, obj));
            return cell;
        }

        /// <summary>
        /// 列表编辑格(只能从 values 中选)，值写回 obj 的属性 strProperty
        /// </summary>
        public static Cell Create(object obj, string strProperty, ICollection values)
        {
            PropertyInfo pi = obj.GetType().GetProperty(strProperty);
            // The final true restricts the combo box to entries from values.
            SourceGrid.Cells.Editors.ComboBox editor = new SourceGrid.Cells.Editors.ComboBox(pi.PropertyType, values, true);
            Cell cell = new Cell(pi.GetValue(obj, null), editor);
            cell.AddController(new SourceGrid.Cells.Controllers.BindProperty(pi, obj));
            return cell;
        }
        #endregion
    }
}
