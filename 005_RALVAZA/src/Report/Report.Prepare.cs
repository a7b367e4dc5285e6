/*
 * Turns a report design document, its parameters and a DataSet into fixed pages, then replays
 * those pages for preview, printing, Excel export and a saved copy. PrepareReport first splits the
 * bands into vertical pages, then cuts each one into DetailCount horizontal slices. Each cell that
 * overlaps a slice is cloned with page-relative Left/Top and filled-in text, stored as XML in the
 * page's ToatlePagesNodeList, and drawn through PrintReportCrossTableCell. DrawPage and
 * ExportExcel later reload those stored cell strings instead of the design, and both set
 * CurrentPage to the slice first. PrintCellList holds each cell's position on the whole report;
 * ExportExcel turns it into grid lines, and RestoreForFile rebuilds it from the file that
 * SaveToFile writes after every successful layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

namespace Report
{
    /// <summary>
    /// 报表运行部分：读报表设计、参数与数据，把设计中的单元格排进 PrintPageInfo 页，导出 Excel(HTML)。
    /// 报表设计 XML(单位为 1/100 英寸)：
    /// &lt;Report Name=""&gt;
    ///   &lt;Page PaperName="A4" Width="827" Height="1169" Landscape="0" Left="50" Top="50" Right="50" Bottom="50" SuitPrint="0"/&gt;
    ///   &lt;DataSource&gt;…(见 ReportMainForm)&lt;/DataSource&gt;
    ///   &lt;ParamterFileds&gt;&lt;Item Name="" Default="" DataType="1 时间|2 字符串|3 数值"/&gt;&lt;/ParamterFileds&gt;
    ///   &lt;Sections&gt;
    ///     &lt;Section Type="Header"&gt;  每页页首
    ///     &lt;Section Type="Detail" DataTable="表名"&gt;  每行数据一带
    ///     &lt;Section Type="Footer"&gt;  最后一页末尾
    ///   每个 Section 下是 &lt;Cell Left Top Width Height Text CellAlign ForceColor BackColor ...&gt;&lt;Font&gt;宋体,9[,Bold]&lt;/Font&gt;&lt;/Cell&gt;
    ///   (Top 相对于所在带)。Text 中 [字段] 取本行数据，[Sum(字段)] 等取整表统计，{?参数} 取参数值。
    /// 单元格宽出一页时按页宽横向分页(DetailCount 为横向页数)，PageIndex = 竖向页号 * DetailCount + 横向页号；
    /// 横跨两页的单元格在两页上各画一段(画在页的版心内)。
    /// </summary>
    public partial class Report
    {
        #region 私有变量
        private XmlDocument m_ReportDesignDoc = null;
        /// <summary>
        /// Holds ParamterFieldRunTime items; after InitParamterField this is the caller's own list
        /// object, so defaults added there also appear in the caller's list.
        /// </summary>
        private ArrayList m_ParamterFieldList = new ArrayList();
        private DataSet m_DataSource = null;
        /// <summary>
        /// 排好的页(PrintPageInfo)
        /// </summary>
        private ArrayList m_PageList = new ArrayList();
        /// <summary>
        /// 排版时每个单元格在整张报表上的位置
        /// </summary>
        private ArrayList PrintCellList = new ArrayList();
        /// <summary>
        /// 当前页的横向页号
        /// </summary>
        private int CurrentPage = 0;
        /// <summary>
        /// 横向页数
        /// </summary>
        private int DetailCount = 1;
        /// <summary>
        /// True only while ExportExcel replays the cells; the finally block there resets it even
        /// when the export fails.
        /// </summary>
        private bool m_IsExportExecl = false;
        /// <summary>
        /// Replaced on each ExportExcel call with the grid built from PrintCellList.
        /// </summary>
        private PageMinRowColInfo pageminrowcolinfo = null;
        /// <summary>
        /// 预览、打印时重画一页所用的页面(画在调用方的 Graphics 上)
        /// </summary>
        private PrintPageInfo m_DrawPageInfo = null;
        /// <summary>
        /// Matches a bracketed name that has no brackets inside it; group 1 is the inner text, so
        /// "[Sum(Qty)]" yields "Sum(Qty)".
        /// </summary>
        private static Regex m_FieldRegex = new Regex(@"\[([^\[\]]+)\]");
        #endregion

        #region 构造函数
        public Report()
        {
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// 上次生成的报表保存的文件(离线时由 RestoreForFile 读回)
        /// </summary>
        public static string LastReportFile
        {
            // A fixed file beside the executable, overwritten by each successful PrepareReport.
            get { return Path.Combine(Application.StartupPath, "ReportLast.dat"); }
        }

        /// <summary>
        /// 报表设计 XML
        /// </summary>
        public string ReportDesignXml
        {
            set
            {
                // The new document is assigned before parsing, so if LoadXml throws on bad XML the
                // field is left holding an empty document whose DocumentElement is null.
                m_ReportDesignDoc = new XmlDocument();
                m_ReportDesignDoc.LoadXml(value);
            }
            // Returns an empty string until a design has been set.
            get { return m_ReportDesignDoc == null ? "" : m_ReportDesignDoc.InnerXml; }
        }

        /// <summary>
        /// 报表设计文档
        /// </summary>
        public XmlDocument ReportDesignDoc
        {
            get { return m_ReportDesignDoc; }
        }

        /// <summary>
        /// 参数(ParamterFieldRunTime)集合
        /// </summary>
        public ArrayList ParamterFieldList
        {
            get { return m_ParamterFieldList; }
        }

        /// <summary>
        /// 报表数据
        /// </summary>
        public DataSet DataSource
        {
            set { m_DataSource = value; }
            get { return m_DataSource; }
        }

        /// <summary>
        /// 排好的页
        /// </summary>
        internal ArrayList PageList
        {
            get { return m_PageList; }
        }
        #endregion

        #region 参数
        /// <summary>
        /// 用调用方的参数集合作为报表参数，并补上设计中有而集合中没有的参数(取默认值)
        /// </summary>
        /// <returns>没有报表设计时为 false</returns>
        public bool InitParamterField(ArrayList list)
        {
            if (m_ReportDesignDoc == null || m_ReportDesignDoc.DocumentElement == null)
                return false;
            // The caller's list is kept by reference, not copied, and a null argument starts a
            // fresh list.
            m_ParamterFieldList = list ?? new ArrayList();
            XmlElement fields = m_ReportDesignDoc.DocumentElement["ParamterFileds"];
            if (fields == null)
                return true;
            // Only parameters whose Name is not already in the list are added, matched by exact
            // string comparison, so values supplied by the caller take precedence over design
            // defaults.
            foreach (XmlNode node in fields.ChildNodes)
            {
                XmlElement item = node as XmlElement;
                if (item == null)
                    continue;
                string strName = item.GetAttribute("Name");
                bool blnHave = false;
                foreach (ParamterFieldRunTime p in m_ParamterFieldList)
                {
                    if (p.Name == strName)
                    {
                        blnHave = true;
                        break;
                    }
                }
                if (blnHave)
                    continue;
                ParamterFieldRunTime runtime = new ParamterFieldRunTime(strName);
                runtime.DefaultValue = item.GetAttribute("Default");
                // DataType "1" maps to DateTime and "3" to Numerical; anything else, including a
                // missing attribute, maps to CharacterString.
                if (item.GetAttribute("DataType") == "1") runtime.FieldDataType = DataType.DateTime;
                else if (item.GetAttribute("DataType") == "3") runtime.FieldDataType = DataType.Numerical;
                else runtime.FieldDataType = DataType.CharacterString;
                m_ParamterFieldList.Add(runtime);
            }
            return true;
        }
        #endregion

        #region 排版
        /// <summary>
        /// 按设计与数据排出全部页
        /// </summary>
        /// <param name="IsPreView">true 为预览(不按 IsPrint 跳过单元格)</param>
        public bool PrepareReport(bool IsPreView, out string strErrMsg)
        {
            strErrMsg = "";
            try
            {
                // Earlier pages and cell positions are released first, so a second call replaces
                // the layout instead of appending to it.
                ClosePages();
                PrintCellList.Clear();
                // With no design loaded this line throws; the catch below turns the exception into
                // the returned message.
                XmlElement root = m_ReportDesignDoc.DocumentElement;
                XmlElement page = root["Page"];
                // Sizes come from the Page element and fall back to A4 portrait with margins of
                // 50, which gives a content area of 827 - 50 - 50 = 727 wide and 1169 - 50 - 50 =
                // 1069 high.
                int nPaperWidth = GetInt(page, "Width", 827);
                int nPaperHeight = GetInt(page, "Height", 1169);
                // Landscape swaps width and height for layout, while the PaperSize built below
                // keeps the unswapped values.
                bool blnLandscape = page != null && page.GetAttribute("Landscape") == "1";
                int nWidth = blnLandscape ? nPaperHeight : nPaperWidth;
                int nHeight = blnLandscape ? nPaperWidth : nPaperHeight;
                int nLeft = GetInt(page, "Left", 50), nTop = GetInt(page, "Top", 50);
                int nRight = GetInt(page, "Right", 50), nBottom = GetInt(page, "Bottom", 50);
                int nContentWidth = nWidth - nLeft - nRight;
                int nContentHeight = nHeight - nTop - nBottom;

                XmlElement header = root.SelectSingleNode("Sections/Section[@Type='Header']") as XmlElement;
                XmlElement detail = root.SelectSingleNode("Sections/Section[@Type='Detail']") as XmlElement;
                XmlElement footer = root.SelectSingleNode("Sections/Section[@Type='Footer']") as XmlElement;
                DataTable dt = null;
                // A Detail section without a DataTable attribute leaves dt null, so no detail
                // bands are placed; a table name that is missing from the DataSet fails the whole
                // preparation.
                if (detail != null && detail.GetAttribute("DataTable") != "")
                {
                    if (m_DataSource == null || !m_DataSource.Tables.Contains(detail.GetAttribute("DataTable")))
                    {
                        strErrMsg = "报表数据表“" + detail.GetAttribute("DataTable") + "”不存在！";
                        return false;
                    }
                    dt = m_DataSource.Tables[detail.GetAttribute("DataTable")];
                }

                // 竖向分页：每页先放页首，再放明细带，最后一页放页尾
                int nHeaderHeight = SectionHeight(header);
                int nDetailHeight = SectionHeight(detail);
                // Each vertical page is a list of bands, and each band is an array of section
                // element, data row (null for header and footer) and Top offset within the content
                // area.
                List<List<object[]>> vPages = new List<List<object[]>>();
                // Layout starts with one page already open, so a report with no rows still
                // produces at least one page.
                List<object[]> current = NewPage(vPages, header);
                int y = nHeaderHeight;
                // Detail rows are placed only when there is a table and the band has a nonzero
                // height, because a zero height would never advance y.
                if (dt != null && nDetailHeight > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A new page starts only when the row would overflow and the page already
                        // holds a band other than the header, so a band taller than the page is
                        // still placed on a page of its own. With header 100, detail 50 and
                        // content height 1069, rows start at y = 100, 150, ..., 1000, giving 19
                        // rows per page.
                        if (y + nDetailHeight > nContentHeight && current.Count > (header == null ? 0 : 1))
                        {
                            current = NewPage(vPages, header);
                            y = nHeaderHeight;
                        }
                        current.Add(new object[] { detail, dt.Rows[i], y });
                        y += nDetailHeight;
                    }
                }
                if (footer != null)
                {
                    // The footer is placed once, after the last row, using the same overflow rule.
                    if (y + SectionHeight(footer) > nContentHeight && current.Count > (header == null ? 0 : 1))
                    {
                        current = NewPage(vPages, header);
                        y = nHeaderHeight;
                    }
                    current.Add(new object[] { footer, null, y });
                }

                // 横向分页
                int nMaxRight = 0;
                // The widest right edge over every cell in every section decides how many
                // horizontal slices each vertical page gets.
                foreach (XmlElement cell in root.SelectNodes("Sections/Section/Cell"))
                    nMaxRight = Math.Max(nMaxRight, GetInt(cell, "Left", 0) + GetInt(cell, "Width", 0));
                // This is ceiling division: a maximum right edge of 1000 with content width 727
                // gives (1000 + 726) / 727 = 2 slices, and a design with no cells still gets 1.
                DetailCount = Math.Max(1, (nMaxRight + nContentWidth - 1) / nContentWidth);

                for (int v = 0; v < vPages.Count; v++)
                {
                    for (int c = 0; c < DetailCount; c++)
                    {
                        PrintPageInfo pageInfo = new PrintPageInfo();
                        // Slices of one vertical page are numbered consecutively; with DetailCount
                        // 2, vertical page 1, slice 1 gets index 3.
                        pageInfo.PageIndex = v * DetailCount + c;
                        pageInfo.Height = nContentHeight;
                        pageInfo.PageWidth = nContentWidth;
                        pageInfo.PageHeight = nContentHeight;
                        pageInfo.Margin.Left = nLeft;
                        pageInfo.Margin.Top = nTop;
                        pageInfo.Margin.Right = nRight;
                        pageInfo.Margin.Bottom = nBottom;
                        // PaperName defaults to A4 when the attribute is absent or empty.
                        pageInfo.PageSize = new PaperSize(page == null || page.GetAttribute("PaperName") == "" ? "A4" : page.GetAttribute("PaperName"), nPaperWidth, nPaperHeight);
                        pageInfo.Landscape = blnLandscape;
                        pageInfo.SuitPrint = page != null && page.GetAttribute("SuitPrint") == "1";
                        // The metafile covers the full paper in its layout orientation, so the
                        // clip rectangle below, which starts at the margins, lies inside it.
                        pageInfo.Metafile = new Metafile(pageInfo.PageIntPtr, new Rectangle(0, 0, nWidth, nHeight), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                        // The slice is set before any cell of this page is drawn, as DrawPage and
                        // ExportExcel also do before they replay cells.
                        CurrentPage = c;
                        // Clipping to the content area cuts off any part of a cell that spills
                        // past this slice's edges, so a cell spanning two slices shows only its
                        // own piece on each.
                        pageInfo.PageGraphics.SetClip(ContentRectangle(pageInfo));
                        foreach (object[] band in vPages[v])
                        {
                            XmlElement section = (XmlElement)band[0];
                            DataRow row = (DataRow)band[1];
                            foreach (XmlElement cell in section.SelectNodes("Cell"))
                            {
                                // Shifts the cell into this slice, skipping it only if it ends at
                                // or before the left edge or starts at or past the right edge.
                                // With width 727, a cell at Left 700 and Width 100 lands at 700 on
                                // slice 0 and at -27 on slice 1, so both slices draw it.
                                int nCellLeft = GetInt(cell, "Left", 0) - c * nContentWidth;
                                if (nCellLeft + GetInt(cell, "Width", 0) <= 0 || nCellLeft >= nContentWidth)
                                    continue;
                                // Works on a deep clone so the design keeps its original
                                // coordinates and placeholder text for the next row and the next
                                // slice.
                                XmlElement pageCell = (XmlElement)cell.CloneNode(true);
                                pageCell.SetAttribute("Left", nCellLeft.ToString());
                                // Top becomes relative to the content area: the band's offset plus
                                // the cell's Top within its section.
                                pageCell.SetAttribute("Top", ((int)band[2] + GetInt(cell, "Top", 0)).ToString());
                                pageCell.SetAttribute("Text", FillText(cell.GetAttribute("Text"), row, dt));
                                pageCell.SetAttribute("TopText", FillText(cell.GetAttribute("TopText"), row, dt));
                                pageCell.SetAttribute("BottomText", FillText(cell.GetAttribute("BottomText"), row, dt));
                                // The filled cell XML is kept on the page; DrawPage, ExportExcel
                                // and SaveToFile all work from these strings rather than from the
                                // design.
                                pageInfo.ToatlePagesNodeList.Add(pageCell.OuterXml);
                                PrintReportCrossTableCell(pageInfo, pageCell, nTop, IsPreView);
                            }
                        }
                        pageInfo.ClearGraphics();
                        m_PageList.Add(pageInfo);
                    }
                }
                // Saving happens only after every page has been built, and any failure while
                // saving is swallowed.
                SaveToFile();
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Opens a vertical page and, when there is a header, puts it first at offset 0; callers
        /// compare Count against 1 to tell whether anything besides the header has been added.
        /// </summary>
        private static List<object[]> NewPage(List<List<object[]>> vPages, XmlElement header)
        {
            List<object[]> page = new List<object[]>();
            if (header != null)
                page.Add(new object[] { header, null, 0 });
            vPages.Add(page);
            return page;
        }

        /// <summary>
        /// 带高：Height 属性，没有时为单元格的最低下边
        /// </summary>
        private static int SectionHeight(XmlElement section)
        {
            if (section == null)
                return 0;
            // An explicit Height wins even if cells extend lower, and a non-numeric value throws.
            // Without it, cells at Top 0 Height 20 and Top 10 Height 30 give a band height of 40.
            if (section.GetAttribute("Height") != "")
                return int.Parse(section.GetAttribute("Height"));
            int nHeight = 0;
            foreach (XmlElement cell in section.SelectNodes("Cell"))
                nHeight = Math.Max(nHeight, GetInt(cell, "Top", 0) + GetInt(cell, "Height", 0));
            return nHeight;
        }

        private static int GetInt(XmlElement e, string name, int nDefault)
        {
            // A missing element or empty attribute gives the default; any other non-integer text
            // makes int.Parse throw FormatException.
            if (e == null || e.GetAttribute(name) == "")
                return nDefault;
            return int.Parse(e.GetAttribute(name));
        }

        /// <summary>
        /// 填单元格文字：[字段] 取本行的值，[Sum(字段)] 等整表统计，{?参数} 取参数值
        /// </summary>
        private string FillText(string strText, DataRow row, DataTable dt)
        {
            // Null or empty text is returned unchanged.
            if (string.IsNullOrEmpty(strText))
                return strText;
            // Parameters are substituted first, with null values written as empty text; field
            // references are then resolved on the result.
            foreach (ParamterFieldRunTime p in m_ParamterFieldList)
                strText = strText.Replace("{?" + p.Name + "}", p.Value == null ? "" : p.Value.ToString());
            return m_FieldRegex.Replace(strText, delegate(Match m)
            {
                string strField = m.Groups[1].Value;
                // A bracket that names a column of the row's table takes that row's value, with
                // DBNull giving empty text; the header and footer have no row, so only the
                // aggregate branch applies to them.
                if (row != null && row.Table.Columns.Contains(strField))
                    return row[strField] == DBNull.Value ? "" : row[strField].ToString();
                // Anything with "(" after its first character is passed to DataTable.Compute as an
                // aggregate over all rows, such as "Sum(Qty)". A DBNull result, as Sum gives on an
                // empty table, becomes "0", and an invalid expression throws and fails the
                // preparation.
                if (dt != null && strField.IndexOf('(') > 0)
                {
                    object value = dt.Compute(strField, "");
                    return value == DBNull.Value ? "0" : value.ToString();
                }
                // Brackets that match neither case stay in the text as written.
                return m.Value;
            });
        }
        #endregion

        #region 预览与打印
        /// <summary>
        /// 把排好的一页画到 g 上(预览、打印)：页中各单元格经 PrintReportCrossTableCell 重画一遍，
        /// 坐标与页的 Metafile 相同。不直接画 Metafile：Mono 的 libgdiplus 不往 Metafile 里记录图形，
        /// 在那里 Metafile 是空白的。
        /// </summary>
        internal void DrawPage(PrintPageInfo pageInfo, Graphics g, bool IsPreView)
        {
            // One scratch page object is reused for every redraw and kept until Close.
            if (m_DrawPageInfo == null)
                m_DrawPageInfo = new PrintPageInfo();
            // The scratch page's private m_Graphics field is set by reflection to the caller's
            // Graphics for the length of the call, so cell drawing lands on the preview panel or
            // the printer page.
            System.Reflection.FieldInfo graphics = typeof(PrintPageInfo).GetField("m_Graphics", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            // Remembering the count lets the finally block drop whatever positions these redraws
            // append.
            int nCount = PrintCellList.Count;
            try
            {
                graphics.SetValue(m_DrawPageInfo, g);
                // The clip uses the same margin-offset content rectangle as layout, so pieces of
                // cells shared with a neighbouring slice are cut in the same way.
                g.SetClip(ContentRectangle(pageInfo));
                m_DrawPageInfo.PageIndex = pageInfo.PageIndex;
                m_DrawPageInfo.Height = pageInfo.Height;
                m_DrawPageInfo.PageWidth = pageInfo.PageWidth;
                m_DrawPageInfo.Margin.Left = pageInfo.Margin.Left;
                m_DrawPageInfo.SuitPrint = pageInfo.SuitPrint;
                // The horizontal slice comes from the page index: with DetailCount 2, page 3 is
                // slice 1.
                CurrentPage = pageInfo.PageIndex % DetailCount;
                XmlDocument doc = new XmlDocument();
                foreach (string strCell in pageInfo.ToatlePagesNodeList)
                {
                    // A single XmlDocument is reloaded for each stored cell string.
                    doc.LoadXml(strCell);
                    PrintReportCrossTableCell(m_DrawPageInfo, doc.DocumentElement, pageInfo.Margin.Top, IsPreView);
                }
            }
            finally
            {
                // 重画不改变排版记下的单元格位置
                PrintCellList.RemoveRange(nCount, PrintCellList.Count - nCount);
                // Clearing the field afterwards stops the scratch page from holding the caller's
                // Graphics after the paint or print event has ended.
                graphics.SetValue(m_DrawPageInfo, null);
                g.ResetClip();
            }
        }

        /// <summary>
        /// 页的版心(多出一点，让正好在版心边上的边线也画得出来)
        /// </summary>
        private static Rectangle ContentRectangle(PrintPageInfo pageInfo)
        {
            // For example, a left margin of 50 and width 727 give a clip from 50 through 777, so a
            // border drawn at x = 777 is still inside.
            return new Rectangle(pageInfo.Margin.Left, pageInfo.Margin.Top, pageInfo.PageWidth + 1, pageInfo.PageHeight + 1);
        }
        #endregion

        #region 导出 Excel
        /// <summary>
        /// 把排好的全部页拼成一张表，写成 Excel 可打开的 HTML 文件
        /// </summary>
        public bool ExportExcel(string strFileName, out string strErrMsg)
        {
            strErrMsg = "";
            // Without pages there is nothing to export, and PrintCellList is cleared together with
            // the pages.
            if (m_PageList.Count == 0)
            {
                strErrMsg = "没有可导出的报表页！";
                return false;
            }
            PrintPageInfo htmlInfo = null;
            try
            {
                // 网格线：所有单元格的上下边与左右边
                List<int> rows = new List<int>();
                List<int> cols = new List<int>();
                // Every distinct top, bottom, left and right edge of any cell becomes a grid line.
                foreach (PrintCell cell in PrintCellList)
                {
                    AddLine(rows, cell.Top); AddLine(rows, cell.Top + cell.Height);
                    AddLine(cols, cell.Left); AddLine(cols, cell.Left + cell.Width);
                }
                rows.Sort();
                cols.Sort();
                pageminrowcolinfo = new PageMinRowColInfo();
                // Consecutive lines bound one grid row: edges 0, 20 and 50 give rows of height 20
                // and 30, and columns are built the same way along x.
                for (int i = 0; i < rows.Count - 1; i++)
                    pageminrowcolinfo.MinRowList.Add(new PrintCell(0, rows[i], 0, rows[i + 1] - rows[i]));
                for (int i = 0; i < cols.Count - 1; i++)
                    pageminrowcolinfo.MinColList.Add(new PrintCell(cols[i], 0, cols[i + 1] - cols[i], 0));
                // The array is at least 1 by 1 even when there are no cells.
                pageminrowcolinfo.CellList = new string[Math.Max(1, rows.Count - 1), Math.Max(1, cols.Count - 1)];

                // From here the cells are replayed in export mode, and PrintCellList is emptied
                // first.
                m_IsExportExecl = true;
                PrintCellList.Clear();
                XmlDocument doc = new XmlDocument();
                foreach (PrintPageInfo pageInfo in m_PageList)
                {
                    CurrentPage = pageInfo.PageIndex % DetailCount;
                    foreach (string strCell in pageInfo.ToatlePagesNodeList)
                    {
                        doc.LoadXml(strCell);
                        // Cells are replayed with the preview flag set, so the IsPrint skip does
                        // not apply to the export.
                        PrintReportCrossTableCell(pageInfo, doc.DocumentElement, pageInfo.Margin.Top, true);
                    }
                }

                htmlInfo = new PrintPageInfo();
                // Rows are appended to whatever ExeclSb already holds, and the document is then
                // closed with the table, body and html end tags.
                StringBuilder sb = htmlInfo.ExeclSb;
                for (int j = 0; j < pageminrowcolinfo.MinRowList.Count; j++)
                {
                    StringBuilder line = htmlInfo.ExeclLineSb;
                    line.Length = 0;
                    line.AppendFormat("<tr height={0}>", (pageminrowcolinfo.MinRowList[j] as PrintCell).Height);
                    for (int k = 0; k < pageminrowcolinfo.MinColList.Count; k++)
                    {
                        // A null slot gets an empty cell of the column's width; a stored string is
                        // copied as it is, and the empty string of a merged slot adds no markup.
                        string strTd = pageminrowcolinfo.CellList[j, k];
                        if (strTd == null)
                            line.AppendFormat("<td width='{0}'></td>", (pageminrowcolinfo.MinColList[k] as PrintCell).Width);
                        else
                            line.Append(strTd);
                    }
                    line.Append("</tr>");
                    sb.Append(line.ToString());
                }
                sb.Append("</table></body></html>");
                // The text is encoded as GB2312, and File.WriteAllText overwrites any existing
                // file of that name.
                File.WriteAllText(strFileName, sb.ToString(), Encoding.GetEncoding("gb2312"));
                return true;
            }
            catch (Exception ex)
            {
                strErrMsg = ex.Message;
                return false;
            }
            finally
            {
                // Export mode ends even on failure, and the temporary HTML page object is
                // released.
                m_IsExportExecl = false;
                if (htmlInfo != null) htmlInfo.Close();
            }
        }

        private static void AddLine(List<int> lines, int value)
        {
            // Keeps each value once; sorting is left to the caller.
            if (!lines.Contains(value))
                lines.Add(value);
        }

        /// <summary>
        /// 单元格横跨的列数，只占一列时为 0
        /// </summary>
        private int CalculateColspan(ArrayList collist, PrintCell cell)
        {
            int n = 0;
            foreach (PrintCell col in collist)
            {
                // Counts grid columns whose left edge falls inside [Left, Left + Width): with
                // columns at 0, 100 and 200, a cell at 0 of width 200 gives 2. A count of 0 also
                // comes back as 0.
                if (col.Left >= cell.Left && col.Left < cell.Left + cell.Width)
                    n++;
            }
            return n > 1 ? n : 0;
        }

        /// <summary>
        /// 单元格竖跨的行数，只占一行时为 0
        /// </summary>
        private int CalculateRowspan(ArrayList rowlist, PrintCell cell)
        {
            int n = 0;
            foreach (PrintCell row in rowlist)
            {
                // The same rule applied vertically, to row tops inside [Top, Top + Height).
                if (row.Top >= cell.Top && row.Top < cell.Top + cell.Height)
                    n++;
            }
            return n > 1 ? n : 0;
        }
        #endregion

        #region 字体与颜色
        /// <summary>
        /// 由“字体名,字号[,Bold][,Italic][,Underline]”得到字体，不能识别时为宋体 9 号
        /// </summary>
        private Font GetFont(string strFont)
        {
            try
            {
                // Every part after the second is a style name, parsed case-insensitively and ORed
                // together, so "宋体,9,Bold" gives a 9 pt bold font. A "pt" suffix on the size is
                // removed, and a null string, a missing size or an unknown style all fall back to
                // the default.
                string[] parts = strFont.Split(',');
                FontStyle style = FontStyle.Regular;
                for (int i = 2; i < parts.Length; i++)
                    style |= (FontStyle)Enum.Parse(typeof(FontStyle), parts[i].Trim(), true);
                return new Font(parts[0].Trim(), float.Parse(parts[1].Trim().Replace("pt", "")), style);
            }
            catch (Exception)
            {
                return new Font("宋体", 9f);
            }
        }

        private string ColorToString(Color color)
        {
            // Alpha is dropped: Color.Red becomes #FF0000.
            return string.Format("#{0:X2}{1:X2}{2:X2}", color.R, color.G, color.B);
        }

        private string GetFontHtml(Font font)
        {
            StringBuilder sb = new StringBuilder();
            // 设计中的字体名(本机没有该字体时 Font.Name 是替代字体的名称)
            sb.AppendFormat("font-family:{0};font-size:{1}pt", font.OriginalFontName ?? font.Name, font.SizeInPoints);
            // Style flags are appended in a fixed order, so a 9 pt bold 宋体 font gives
            // font-family:宋体;font-size:9pt;font-weight:bold.
            if (font.Bold) sb.Append(";font-weight:bold");
            if (font.Italic) sb.Append(";font-style:italic");
            if (font.Underline) sb.Append(";text-decoration:underline");
            return sb.ToString();
        }
        #endregion

        #region 保存与读回
        /// <summary>
        /// 把排好的页存入 LastReportFile(存不了时不影响本次报表)
        /// </summary>
        private void SaveToFile()
        {
            try
            {
                ArrayList list = new ArrayList();
                // The file holds DetailCount first, then one SerializablePrintPageInfo per page in
                // page order, which is the order RestoreForFile reads back.
                list.Add(DetailCount);
                foreach (PrintPageInfo pageInfo in m_PageList)
                    list.Add(new SerializablePrintPageInfo(pageInfo));
                // FileMode.Create replaces any earlier file.
                using (FileStream fs = new FileStream(LastReportFile, FileMode.Create))
                {
                    new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, list);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 读回上次生成的报表页(没有或读不了时没有页)
        /// </summary>
        public void RestoreForFile()
        {
            // Pages are cleared before reading, so a missing or unreadable file leaves the report
            // with no pages.
            ClosePages();
            try
            {
                if (!File.Exists(LastReportFile))
                    return;
                ArrayList list;
                using (FileStream fs = new FileStream(LastReportFile, FileMode.Open, FileAccess.Read))
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    list = (ArrayList)bf.Deserialize(fs);
                }
                // DetailCount has to be restored before the index arithmetic below uses it.
                DetailCount = (int)list[0];
                for (int i = 1; i < list.Count; i++)
                {
                    PrintPageInfo pageInfo = new PrintPageInfo();
                    pageInfo.Restore((SerializablePrintPageInfo)list[i]);
                    // Indices are reassigned by position, which matches the order in which
                    // PrepareReport added the pages.
                    pageInfo.PageIndex = i - 1;
                    // Height is taken from PageHeight, the content height that PrepareReport also
                    // stored in Height.
                    pageInfo.Height = pageInfo.PageHeight;
                    m_PageList.Add(pageInfo);
                    foreach (string strCell in pageInfo.ToatlePagesNodeList)
                    {
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(strCell);
                        XmlElement cell = doc.DocumentElement;
                        // Rebuilds whole-report positions from page-relative ones. With margins of
                        // 50, content 727 by 1069 and DetailCount 2, page 3 is slice 1 of vertical
                        // page 1, so a cell at Left 10, Top 20 goes to (10 + 50 + 727, 50 + 20 +
                        // 1069) = (787, 1139).
                        PrintCellList.Add(new PrintCell(int.Parse(cell.GetAttribute("Left")) + pageInfo.Margin.Left + pageInfo.PageWidth * (pageInfo.PageIndex % DetailCount),
                            pageInfo.Margin.Top + int.Parse(cell.GetAttribute("Top")) + pageInfo.Height * (pageInfo.PageIndex / DetailCount),
                            int.Parse(cell.GetAttribute("Width")), int.Parse(cell.GetAttribute("Height"))));
                    }
                }
            }
            catch (Exception)
            {
                // Any failure discards the partly restored pages and positions.
                ClosePages();
            }
        }
        #endregion

        #region 关闭
        private void ClosePages()
        {
            // Each page is closed before the list is emptied, and PrintCellList is cleared with it
            // so positions never outlive their pages.
            foreach (PrintPageInfo pageInfo in m_PageList)
                pageInfo.Close();
            m_PageList.Clear();
            PrintCellList.Clear();
        }

        /// <summary>
        /// 释放全部页
        /// </summary>
        public void Close()
        {
            ClosePages();
            // Also releases the scratch redraw page and drops the data set; the design and
            // parameters are kept.
            if (m_DrawPageInfo != null) m_DrawPageInfo.Close();
            m_DrawPageInfo = null;
            m_DataSource = null;
        }
        #endregion
    }
}
