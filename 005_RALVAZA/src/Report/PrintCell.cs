/*
 * Holds plain rectangles used when a report is laid out as one grid: PrintCell is a fixed position
 * and size, and PageMinRowColInfo gathers the sorted grid lines and the per-slot cell markup that
 * the Excel export fills in and then writes out row by row.
 */
namespace Report
{
    /// <summary>
    /// 报表单元格在整张报表(所有页拼在一起)上的位置，用于导出 Excel 时求行列
    /// </summary>
    public class PrintCell
    {
        /// <summary>
        /// These are set only by the constructor and exposed read-only, so a cell's rectangle never
        /// changes once created.
        /// </summary>
        private int m_nLeft;
        private int m_nTop;
        private int m_nWidth;
        private int m_nHeight;

        public PrintCell(int nLeft, int nTop, int nWidth, int nHeight)
        {
            m_nLeft = nLeft;
            m_nTop = nTop;
            m_nWidth = nWidth;
            m_nHeight = nHeight;
        }

        public int Left { get { return m_nLeft; } }
        public int Top { get { return m_nTop; } }
        public int Width { get { return m_nWidth; } }
        public int Height { get { return m_nHeight; } }
    }

    /// <summary>
    /// 导出 Excel 时整张报表的网格：行线(MinRowList，按 Top 排序)、列线(MinColList，按 Left 排序)
    /// 与每个网格位置的 &lt;td&gt; 文本(CellList；null 为空格子，"" 为被合并的格子)
    /// </summary>
    internal class PageMinRowColInfo
    {
        public System.Collections.ArrayList MinRowList = new System.Collections.ArrayList();
        public System.Collections.ArrayList MinColList = new System.Collections.ArrayList();
        public string[,] CellList = null;
    }
}
