/*
 * A Panel whose constructor only sets a single fixed border, so each cell's edges show.
 */
using System.Windows.Forms;

namespace RALVAZA.Windows.FormDesign.Controls.NewControl
{
    /// <summary>
    /// 表格布局中的单元格容器：设计控件放在其中时位置与大小限制在单元格内
    /// </summary>
    public class TableCell : Panel
    {
        public TableCell()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }
    }
}
