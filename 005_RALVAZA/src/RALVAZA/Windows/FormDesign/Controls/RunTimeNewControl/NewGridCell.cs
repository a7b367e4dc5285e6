using System.Drawing;

namespace RALVAZA.Windows.FormDesign.Controls.RunTimeNewControl
{
    /// <summary>
    /// 分页显示控件的表格格子类
    /// </summary>
    public class NewGridCell
    {
        /// <summary>
        /// 单元格文本编号,该变量就是将Text存储到xml是的标识值
        /// </summary>
        public static string CellTitleName = "928a74f9-838f-4a77-9822-8ce3848c45c8";
        /// <summary>
        /// 格子左边
        /// </summary>
        public int nLeft = -1;
        /// <summary>
        /// 格子上边
        /// </summary>
        public int nTop = -1;
        /// <summary>
        /// 单元格宽度
        /// </summary>
        public int nWidth = -1;
        /// <summary>
        /// 单元格高度
        /// </summary>
        public int nHeight = -1;
        /// <summary>
        /// 单元格中文本排列规则
        /// </summary>
        private int nTextAlign = (int)ContentAlignment.MiddleCenter;
        /// <summary>
        /// 选择状态 true表示选中 false表示无选不
        /// </summary>
        public bool State = false;
        /// <summary>
        /// 单元格文本
        /// </summary>
        private string sText = "";
        /// <summary>
        /// 单元格文本
        /// </summary>
        public string Text { get { return sText; } set { sText=value; } }
        /// <summary>
        /// 单元格文本对齐方式
        /// </summary>
        public ContentAlignment CellAlign 
        { 
            get 
            { 
                // The alignment is kept as an int, and casting it back gives the enum value, which
                // is MiddleCenter until a value is set.
                return (ContentAlignment)nTextAlign;
            } 
            set 
            { 
                // Any value, even one not defined in ContentAlignment, is stored without a check
                // and returned unchanged by the getter.
                nTextAlign = (int)value;
            } 
        }

        /// <summary>
        /// 该单元格的背景色
        /// </summary>
        private Color m_BackColor = Color.White;
        /// <summary>
        /// 该单元格的前景色
        /// </summary>
        private Color m_Color = Color.Black;
        /// <summary>
        /// 单元格字体
        /// </summary>
        private Font cellFont = new Font("宋体", 9);
        //----------------------------------------------------------
        //属性
        //----------------------------------------------------------
        /// <summary>
        /// 字体的显示
        /// </summary>
        public Font Font
        {
            get
            {
                return cellFont;
            }

            set
            {
                // The value is stored as given, null included. Nothing here checks it, so code
                // that draws with Font must cope with null.
                cellFont = value;
            }
        }
        /// <summary>
        /// 字体的显示颜色
        /// </summary>
        public Color ForceColor
        {
            get
            {
                return m_Color;
            }

            set
            {
                // Holds the colour the cell text is drawn in. It defaults to black, while
                // BackColor defaults to white.
                m_Color = value;
            }
        }
        /// <summary>
        /// 背景显示颜色
        /// </summary>
        public Color BackColor
        {
            get
            {
                return m_BackColor;
            }

            set
            {
                m_BackColor = value;
            }
        }

    }
}
