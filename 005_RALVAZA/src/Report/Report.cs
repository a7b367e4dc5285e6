/*
 * Lays out one cross-table report cell described by an XmlElement, either drawing it on the page
 * Graphics for printing or preview, or, in export mode, writing an HTML td tag into a shared grid
 * of strings. Every cell is first registered in PrintCellList with page-global coordinates,
 * whether or not it is later drawn. The cell then takes one of three paths: an empty row
 * (IsKongHang), a horizontal-rule cell (IsHengXian), or an ordinary text cell with borders,
 * alignment, colour, font and an optional diagonal. In export mode each path finds the cell's row
 * and column index in pageminrowcolinfo by exact coordinate match, gets spans from
 * CalculateColspan and CalculateRowspan, blanks the covered grid slots and writes its tag in the
 * top-left slot. Every return gives the cell's bottom edge, nTop + nHeight, so the caller can
 * track how far down the page the layout has reached.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Xml;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Report
{
    public partial class Report
    {
        /// <summary>
        /// Returns the cell's bottom y in page coordinates. pageInfo supplies the margin, page
        /// width and height, page index, SuitPrint mode and the target Graphics. IsPreView turns
        /// off both the SuitPrint skip of non-printing cells and the removal of borders that are
        /// marked not to print.
        /// </summary>
        private int PrintReportCrossTableCell(PrintPageInfo pageInfo, XmlElement cell, int nPageTop, bool IsPreView)
        {
            // GetAttribute returns an empty string for a missing attribute, so int.Parse throws
            // FormatException if Left, Top, Width or Height is absent or not numeric. Only the
            // horizontal position is shifted by the page margin. The vertical position is relative
            // to nPageTop, which the caller passes in.
            int nLeft = int.Parse(cell.GetAttribute("Left")) + pageInfo.Margin.Left;     //计算每个Cell的实际打印位置
            int nTop = nPageTop + int.Parse(cell.GetAttribute("Top"));
            int nWidth = int.Parse(cell.GetAttribute("Width"));
            int nHeight = int.Parse(cell.GetAttribute("Height"));

            // Only the exact string "1" counts as true here and in every attribute flag below.
            bool IsPrint = (cell.GetAttribute("IsPrint") == "1");
            int nLimitTop = nTop + nHeight;
            // The registered position is global across pages. Left is moved by
            // PageWidth*CurrentPage, and top by Height*(PageIndex/DetailCount) using integer
            // division. With DetailCount 3 and Height 1000, PageIndex 0 to 2 add 0, and PageIndex
            // 4 adds 1000. A DetailCount of zero throws DivideByZeroException. The export branches
            // below recompute the same global coordinates to find this cell in the row and column
            // lists.
            PrintCellList.Add(new PrintCell(nLeft + pageInfo.PageWidth * CurrentPage, nTop+pageInfo.Height*(pageInfo.PageIndex/DetailCount), nWidth, nHeight));
            // In a real print run with SuitPrint on, a cell whose IsPrint is not "1" is neither
            // drawn nor exported, but it still takes up its height in the returned value.
            if (!IsPreView && pageInfo.SuitPrint == true && IsPrint == false)
                return nTop + nHeight;
            else
            {
                // All four borders start as None and become Solid only when the matching attribute
                // is "1".
                ButtonBorderStyle LeftTextBorderStyle = ButtonBorderStyle.None;  //定义四条边的线
                ButtonBorderStyle TopTextBorderStyle = ButtonBorderStyle.None;
                ButtonBorderStyle RightTextBorderStyle = ButtonBorderStyle.None;
                ButtonBorderStyle BottomTextBorderStyle = ButtonBorderStyle.None;

                // These flags start true and are overwritten from XML in the empty-row and text
                // branches. The horizontal-rule branch never reads them, so they stay true there.
                bool PrintLeftTextBorder = true, PrintTopTextBorder = true; //标识是否打印四条边的线
                bool PrintRightTextBorder = true, PrintBottomTextBorder = true;

                // This rectangle gives the end points of the border lines and of the diagonal.
                Rectangle cRectangle = new Rectangle(nLeft, nTop, nWidth, nHeight);
                // j and k are the row and column indexes of this cell in the export grid. They
                // stay 0 when no row or column matches.
                int j = 0;
                int k = 0;
                int colspan = 0;
                int rowspan = 0;
                int m = 0;
                System.Collections.ArrayList rowlist = null;
                System.Collections.ArrayList collist = null;
                string[,] Cells = null;
                PrintCell currcell = null;
                string _rowspan = "";
                string _colspan = "";
                string _width = "";
                string left = "";
                string top = "";
                string right = "";
                string bottom = "";

                // Empty-row cell: draws only borders, and exports centred white &nbsp; text.
                if (cell.GetAttribute("IsKongHang") == "1")
                {
                    // A kept empty row only reserves its height. Nothing is drawn or exported for
                    // it.
                    if (cell.GetAttribute("IskeepKongHang") == "1")
                        return nTop + nHeight;

                    // Each border is set from its style attribute. Outside preview it is then
                    // cleared if its Print flag is not "1", so a preview can show borders that the
                    // printout omits.
                    if (cell.GetAttribute("LeftTextBorderStyle") == "1")
                        LeftTextBorderStyle = ButtonBorderStyle.Solid;
                    PrintLeftTextBorder = (cell.GetAttribute("PrintLeftTextBorder") == "1");
                    if (!IsPreView && PrintLeftTextBorder == false)
                        LeftTextBorderStyle = ButtonBorderStyle.None;

                    if (cell.GetAttribute("TopTextBorderStyle") == "1")
                        TopTextBorderStyle = ButtonBorderStyle.Solid;
                    PrintTopTextBorder = (cell.GetAttribute("PrintTopTextBorder") == "1");
                    if (!IsPreView && PrintTopTextBorder == false)
                        TopTextBorderStyle = ButtonBorderStyle.None;

                    if (cell.GetAttribute("RightTextBorderStyle") == "1")
                        RightTextBorderStyle = ButtonBorderStyle.Solid;
                    PrintRightTextBorder = (cell.GetAttribute("PrintRightTextBorder") == "1");
                    if (!IsPreView && PrintRightTextBorder == false)
                        RightTextBorderStyle = ButtonBorderStyle.None;

                    if (cell.GetAttribute("BottomTextBorderStyle") == "1")
                        BottomTextBorderStyle = ButtonBorderStyle.Solid;
                    PrintBottomTextBorder = (cell.GetAttribute("PrintBottomTextBorder") == "1");
                    if (!IsPreView && PrintBottomTextBorder == false)
                        BottomTextBorderStyle = ButtonBorderStyle.None;

                    //-------------------导出excel时使用 begin-------------------
                    if (m_IsExportExecl)
                    {
                        // j and k are reset before the search so that a failed match falls back to
                        // row 0 and column 0.
                        j = 0;
                        k = 0;

                        // MinRowList and MinColList hold PrintCell entries for the distinct row
                        // tops and column lefts, and CellList is the grid of td strings that the
                        // lists index. This method writes into that shared grid.
                        rowlist = pageminrowcolinfo.MinRowList;
                        collist = pageminrowcolinfo.MinColList;
                        Cells = pageminrowcolinfo.CellList;

                        // Finds the first row whose Top equals this cell's global top exactly.
                        // There is no tolerance, so the list must have been built from the same
                        // coordinates registered in PrintCellList.
                        for (int i = 0; i < rowlist.Count; i++)
                        {
                            if ((rowlist[i] as PrintCell).Top == nTop + pageInfo.Height * (pageInfo.PageIndex / DetailCount))
                            {
                                j = i;
                                break;
                            }
                        }
                        // Same exact match on the global left edge, to find the column index k.
                        for (int i = 0; i < collist.Count; i++)
                        {
                            if ((collist[i] as PrintCell).Left == nLeft + pageInfo.PageWidth * CurrentPage)
                            {
                                k = i;
                                break;
                            }
                        }

                        currcell = new PrintCell(nLeft + pageInfo.PageWidth * CurrentPage, nTop + pageInfo.Height * (pageInfo.PageIndex / DetailCount), nWidth, nHeight);
                        // A span of 0 means the cell covers a single grid slot in that direction.
                        colspan = CalculateColspan(collist, currcell);
                        rowspan = CalculateRowspan(rowlist, currcell);

                        _rowspan = "";
                        _colspan = "";
                        _width = "";

                        m = k;
                        // A spanned cell gets a ColSpan attribute. A cell without a column span
                        // instead gets an explicit width in page units. RowSpan is added only when
                        // positive.
                        if (colspan > 0) _colspan = "ColSpan=" + colspan;
                        else _width = string.Format("width='{0}'", nWidth);
                        if (rowspan > 0) _rowspan = "RowSpan=" + rowspan;

                        // Blanks every grid slot the cell covers so that no extra td tags are
                        // emitted under the merged area. With rowspan 2 and colspan 3 at j=4, k=1,
                        // rows 4 to 5 and columns 1 to 3 are cleared, which is six slots. The
                        // top-left slot is overwritten afterwards. Spans that reach past the grid
                        // throw IndexOutOfRangeException.
                        if (colspan > 0 && rowspan > 0)
                        {
                            for (int lop1 = 0; lop1 < rowspan; lop1++)
                            {
                                for (int lop2 = 0; lop2 < colspan; lop2++)
                                {
                                    Cells[j + lop1, k + lop2] = "";
                                }
                            }
                        }
                        else
                        {
                            // With only one kind of span, a single column strip or row strip is
                            // blanked starting at the cell.
                            if (rowspan > 0)
                            {
                                for (int lop = 0; lop < rowspan; lop++)
                                {
                                    Cells[j + lop, k] = "";
                                }
                            }
                            if (colspan > 0)
                            {
                                for (int lop = 0; lop < colspan; lop++)
                                {
                                    Cells[j, k + lop] = "";
                                }
                            }
                        }
                        // Left and top borders use outset and right and bottom use inset. Any
                        // border left at None is written as none.
                        left               = LeftTextBorderStyle != ButtonBorderStyle.None ? "black 1px outset" : "none";
                        top                = TopTextBorderStyle != ButtonBorderStyle.None ? "black 1px outset" : "none";
                        right              = RightTextBorderStyle != ButtonBorderStyle.None ? "black 1px inset" : "none";
                        bottom             = BottomTextBorderStyle != ButtonBorderStyle.None ? "black 1px inset" : "none";

                        // An empty row is written with centred &nbsp; in white text, so the cell
                        // keeps its size and borders but shows no visible content.
                        Cells[j, k] = string.Format("<td align={0} valign={1} {2} {3} {10} style='color:{4};BORDER-LEFT: {5}; BORDER-TOP: {6}; BORDER-RIGHT: {7};BORDER-BOTTOM: {8}'>{9}</td>", "center", "middle", _rowspan, _colspan, "#ffffff", left, top, right, bottom, "&nbsp;", _width);
                        // The export path returns here and draws nothing on the Graphics.
                        return nTop + nHeight;
                    }
                    //----------------------------end--------------------------                  
                    else
                    {
                        // The pen is disposed by the using block after the four borders are drawn.
                        using (Pen PrintPen = new Pen(Color.Black, 1))
                        {
                            if (LeftTextBorderStyle != ButtonBorderStyle.None)
                            {
                                // A border is drawn when its style is not None and the run is a
                                // preview, not in SuitPrint mode, or the border's Print flag is
                                // set.
                                if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintLeftTextBorder))
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Left, cRectangle.Top, cRectangle.Left, cRectangle.Bottom);
                            }
                            if (TopTextBorderStyle != ButtonBorderStyle.None)
                            {
                                if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintTopTextBorder))
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Left, cRectangle.Top, cRectangle.Right, cRectangle.Top);
                            }
                            if (RightTextBorderStyle != ButtonBorderStyle.None)
                            {
                                if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintRightTextBorder))
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Right, cRectangle.Top, cRectangle.Right, cRectangle.Bottom);
                            }
                            if (BottomTextBorderStyle != ButtonBorderStyle.None)
                            {
                                if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintBottomTextBorder))
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Left, cRectangle.Bottom, cRectangle.Right, cRectangle.Bottom);
                            }
                        }
                        return nTop + nHeight;
                    }
                }
                else if (cell.GetAttribute("IsHengXian") == "1")
                {
                    // Horizontal-rule cell. No border attributes are read in this branch, so all
                    // four styles stay None and the exported td has every border set to none.
                    if (m_IsExportExecl)
                    {

                        // Uses the same grid lookup as the empty-row path. j and k are still at
                        // their initial 0 here.
                        rowlist = pageminrowcolinfo.MinRowList;
                        collist = pageminrowcolinfo.MinColList;
                        Cells = pageminrowcolinfo.CellList;

                        for (int i = 0; i < rowlist.Count; i++)
                        {
                            if ((rowlist[i] as PrintCell).Top == nTop + pageInfo.Height * (pageInfo.PageIndex / DetailCount))
                            {
                                j = i;
                                break;
                            }
                        }
                        for (int i = 0; i < collist.Count; i++)
                        {
                            if ((collist[i] as PrintCell).Left == nLeft + pageInfo.PageWidth * CurrentPage)
                            {
                                k = i;
                                break;
                            }
                        }

                        currcell = new PrintCell(nLeft + pageInfo.PageWidth * CurrentPage, nTop + pageInfo.Height * (pageInfo.PageIndex / DetailCount), nWidth, nHeight);
                        colspan = CalculateColspan(collist, currcell);
                        rowspan = CalculateRowspan(rowlist, currcell);

                        _rowspan = "";
                        _colspan = "";
                        _width = "";

                        m = k;
                        if (colspan > 0) _colspan = "ColSpan=" + colspan;
                        else _width = string.Format("width='{0}'", nWidth);
                        if (rowspan > 0) _rowspan = "RowSpan=" + rowspan;

                        if (colspan > 0 && rowspan > 0)
                        {
                            for (int lop1 = 0; lop1 < rowspan; lop1++)
                            {
                                for (int lop2 = 0; lop2 < colspan; lop2++)
                                {
                                    Cells[j + lop1, k + lop2] = "";
                                }
                            }
                        }
                        else
                        {
                            if (rowspan > 0)
                            {
                                for (int lop = 0; lop < rowspan; lop++)
                                {
                                    Cells[j + lop, k] = "";
                                }
                            }
                            if (colspan > 0)
                            {
                                for (int lop = 0; lop < colspan; lop++)
                                {
                                    Cells[j, k + lop] = "";
                                }
                            }
                        }
                        left               = LeftTextBorderStyle != ButtonBorderStyle.None ? "black 1px outset" : "none";
                        top                = TopTextBorderStyle != ButtonBorderStyle.None ? "black 1px outset" : "none";
                        right              = RightTextBorderStyle != ButtonBorderStyle.None ? "black 1px inset" : "none";
                        bottom             = BottomTextBorderStyle != ButtonBorderStyle.None ? "black 1px inset" : "none";

                        // The rule is exported as a full-width hr inside the td, which carries the
                        // span or width attributes.
                        Cells[j, k] = string.Format("<td {0} {1} {6} style='BORDER-LEFT: {2}; BORDER-TOP: {3}; BORDER-RIGHT: {4};BORDER-BOTTOM: {5};'><hr width=100%></td>", _rowspan, _colspan, left, top, right, bottom, _width);


                        return nTop + nHeight;
                    }
                    else
                    {
                        // Draws a single line across the vertical middle of the cell. Height/2 is
                        // integer division, so a cell at top 100 with height 25 gets its line at y
                        // 112.
                        using (Pen PrintPen = new Pen(Color.Black, 1))
                        {
                            // PrintLeftTextBorder is never read from XML in this branch, so it is
                            // still true and this condition always holds.
                            if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintLeftTextBorder))
                                pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Left, cRectangle.Top + cRectangle.Height / 2, cRectangle.Right, cRectangle.Top + cRectangle.Height / 2);
                        }
                        return nTop + nHeight;
                    }
                }

                else
                {
                    // Ordinary text cell. Its borders follow the same rules as the empty-row path.
                    if (cell.GetAttribute("LeftTextBorderStyle") == "1")
                        LeftTextBorderStyle = ButtonBorderStyle.Solid;
                    PrintLeftTextBorder = (cell.GetAttribute("PrintLeftTextBorder") == "1");
                    if (!IsPreView && PrintLeftTextBorder == false)
                        LeftTextBorderStyle = ButtonBorderStyle.None;

                    if (cell.GetAttribute("TopTextBorderStyle") == "1")
                        TopTextBorderStyle = ButtonBorderStyle.Solid;
                    PrintTopTextBorder = (cell.GetAttribute("PrintTopTextBorder") == "1");
                    if (!IsPreView && PrintTopTextBorder == false)
                        TopTextBorderStyle = ButtonBorderStyle.None;

                    if (cell.GetAttribute("RightTextBorderStyle") == "1")
                        RightTextBorderStyle = ButtonBorderStyle.Solid;
                    PrintRightTextBorder = (cell.GetAttribute("PrintRightTextBorder") == "1");
                    if (!IsPreView && PrintRightTextBorder == false)
                        RightTextBorderStyle = ButtonBorderStyle.None;

                    if (cell.GetAttribute("BottomTextBorderStyle") == "1")
                        BottomTextBorderStyle = ButtonBorderStyle.Solid;
                    PrintBottomTextBorder = (cell.GetAttribute("PrintBottomTextBorder") == "1");
                    if (!IsPreView && PrintBottomTextBorder == false)
                        BottomTextBorderStyle = ButtonBorderStyle.None;

                    Rectangle cellRect = new Rectangle(nLeft + 1, nTop + 1, nWidth - 1, nHeight - 1);
                    RectangleF cRect = new RectangleF(nLeft, nTop, nWidth, nHeight);
                    // Text is the main content. TopText and BottomText are drawn only for diagonal
                    // cells.
                    string cellText = cell.GetAttribute("Text");
                    string celltopText = cell.GetAttribute("TopText");
                    string cellbottomtext = cell.GetAttribute("BottomText");
                    // CellAlign holds the integer value of a ContentAlignment. A value matching no
                    // case below leaves TextFormat at its default Near/Near and leaves align and
                    // valign empty in the export.
                    ContentAlignment Align = (ContentAlignment)int.Parse(cell.GetAttribute("CellAlign"));
                    // Both colours are integer ARGB values. The foreground colour is read from the
                    // attribute spelled ForceColor.
                    Color cForeColor = Color.FromArgb(int.Parse(cell.GetAttribute("ForceColor")));
                    Color cBackColor = Color.FromArgb(int.Parse(cell.GetAttribute("BackColor")));
                    // The font comes from the inner text of a child element named Font. If that
                    // element is missing, the indexer returns null and this line throws.
                    Font textfont = GetFont(cell["Font"].InnerText);
                    StringFormat TextFormat = new StringFormat();
                    string align = "";
                    string valign = "";

                    // Each alignment is set twice: once as GDI+ StringFormat alignments for
                    // drawing, and once as HTML align and valign values for export. Near, Center
                    // and Far map to left, center and right horizontally and to top, middle and
                    // bottom vertically.
                    switch (Align)
                    {
                        case ContentAlignment.TopLeft:
                            TextFormat.Alignment = StringAlignment.Near;
                            TextFormat.LineAlignment = StringAlignment.Near;
                            align = "left";
                            valign = "top";
                            break;
                        case ContentAlignment.TopCenter:
                            TextFormat.Alignment = StringAlignment.Center;
                            TextFormat.LineAlignment = StringAlignment.Near;
                            align = "center";
                            valign = "top";
                            break;
                        case ContentAlignment.TopRight:
                            TextFormat.Alignment = StringAlignment.Far;
                            TextFormat.LineAlignment = StringAlignment.Near;
                            align = "right";
                            valign = "top";
                            break;
                        case ContentAlignment.MiddleLeft:
                            TextFormat.Alignment = StringAlignment.Near;
                            TextFormat.LineAlignment = StringAlignment.Center;
                            align = "left";
                            valign = "middle";
                            break;
                        case ContentAlignment.MiddleCenter:
                            TextFormat.Alignment = StringAlignment.Center;
                            TextFormat.LineAlignment = StringAlignment.Center;
                            align = "center";
                            valign = "middle";
                            break;
                        case ContentAlignment.MiddleRight:
                            TextFormat.Alignment = StringAlignment.Far;
                            TextFormat.LineAlignment = StringAlignment.Center;
                            align = "right";
                            valign = "middle";
                            break;
                        case ContentAlignment.BottomLeft:
                            TextFormat.Alignment = StringAlignment.Near;
                            TextFormat.LineAlignment = StringAlignment.Far;
                            align = "left";
                            valign = "bottom";
                            break;
                        case ContentAlignment.BottomCenter:
                            TextFormat.Alignment = StringAlignment.Center;
                            TextFormat.LineAlignment = StringAlignment.Far;
                            align = "center";
                            valign = "bottom";
                            break;
                        case ContentAlignment.BottomRight:
                            TextFormat.Alignment = StringAlignment.Far;
                            TextFormat.LineAlignment = StringAlignment.Far;
                            align = "right";
                            valign = "bottom";
                            break;

                    }
                    //-------------------导出excel时使用 begin-------------------
                    if (m_IsExportExecl)
                    {
                        // Same row and column lookup and span handling as the empty-row export
                        // path.
                        j = 0;
                        k = 0;

                        rowlist = pageminrowcolinfo.MinRowList;
                        collist = pageminrowcolinfo.MinColList;
                        Cells = pageminrowcolinfo.CellList;

                        for (int i = 0; i < rowlist.Count; i++)
                        {
                            if ((rowlist[i] as PrintCell).Top == nTop + pageInfo.Height * (pageInfo.PageIndex / DetailCount))
                            {
                                j = i;
                                break;
                            }
                        }
                        for (int i = 0; i < collist.Count; i++)
                        {
                            if ((collist[i] as PrintCell).Left == nLeft + pageInfo.PageWidth * CurrentPage)
                            {
                                k = i;
                                break;
                            }
                        }

                        currcell = new PrintCell(nLeft + pageInfo.PageWidth * CurrentPage, nTop + pageInfo.Height * (pageInfo.PageIndex / DetailCount), nWidth, nHeight);
                        colspan = CalculateColspan(collist, currcell);
                        rowspan = CalculateRowspan(rowlist, currcell);

                        _rowspan = "";
                        _colspan = "";
                        _width = "";

                        m = k;
                        if (colspan > 0) _colspan = "ColSpan=" + colspan;
                        else _width = string.Format("width='{0}'", nWidth);
                        if (rowspan > 0) _rowspan = "RowSpan=" + rowspan;

                        if (colspan > 0 && rowspan > 0)
                        {
                            for (int lop1 = 0; lop1 < rowspan; lop1++)
                            {
                                for (int lop2 = 0; lop2 < colspan; lop2++)
                                {
                                    Cells[j + lop1, k + lop2] = "";
                                }
                            }
                        }
                        else
                        {
                            if (rowspan > 0)
                            {
                                for (int lop = 0; lop < rowspan; lop++)
                                {
                                    Cells[j + lop, k] = "";
                                }
                            }
                            if (colspan > 0)
                            {
                                for (int lop = 0; lop < colspan; lop++)
                                {
                                    Cells[j, k + lop] = "";
                                }
                            }
                        }
                        left               = LeftTextBorderStyle != ButtonBorderStyle.None ? "black 1px outset" : "none";
                        top                = TopTextBorderStyle != ButtonBorderStyle.None ? "black 1px outset" : "none";
                        right              = RightTextBorderStyle != ButtonBorderStyle.None ? "black 1px inset" : "none";
                        bottom             = BottomTextBorderStyle != ButtonBorderStyle.None ? "black 1px inset" : "none";

                        // Writes the text cell with its alignment, foreground colour from
                        // ColorToString and font CSS from GetFontHtml, appended after the border
                        // styles. The background colour and the diagonal are not carried into the
                        // export.
                        Cells[j, k] = string.Format("<td align={0} valign={1} {2} {3} {10} style='color:{4};BORDER-LEFT: {5}; BORDER-TOP: {6}; BORDER-RIGHT: {7};BORDER-BOTTOM: {8};{11}'>{9}</td>", align, valign, _rowspan, _colspan, ColorToString(cForeColor), left, top, right, bottom, cellText == null ? "" : cellText, _width, GetFontHtml(textfont));
                        return nTop + nHeight;
                    }
                    //----------------------------end--------------------------                  
                    else
                    {
                        // Borders are drawn as in the empty-row path, with the same 1-pixel black
                        // pen.
                        using (Pen PrintPen = new Pen(Color.Black, 1))
                        {
                            if (LeftTextBorderStyle != ButtonBorderStyle.None)
                            {
                                if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintLeftTextBorder))
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Left, cRectangle.Top, cRectangle.Left, cRectangle.Bottom);
                            }
                            if (TopTextBorderStyle != ButtonBorderStyle.None)
                            {
                                if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintTopTextBorder))
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Left, cRectangle.Top, cRectangle.Right, cRectangle.Top);
                            }
                            if (RightTextBorderStyle != ButtonBorderStyle.None)
                            {
                                if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintRightTextBorder))
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Right, cRectangle.Top, cRectangle.Right, cRectangle.Bottom);
                            }
                            if (BottomTextBorderStyle != ButtonBorderStyle.None)
                            {
                                if (IsPreView || !pageInfo.SuitPrint || (pageInfo.SuitPrint && PrintBottomTextBorder))
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Left, cRectangle.Bottom, cRectangle.Right, cRectangle.Bottom);
                            }
                            // A diagonal is drawn only for TableCellType "0" cells with IsDiagonal
                            // "1".
                            if (cell.GetAttribute("TableCellType") == "0")
                            {
                                if (cell.GetAttribute("IsDiagonal") == "1")
                                {
                                    //画斜线
                                    pageInfo.PageGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                                    // The line runs from the top-left to the bottom-right corner,
                                    // drawn with anti-aliasing on. Afterwards SmoothingMode is set
                                    // to None, not back to whatever the Graphics had before.
                                    pageInfo.PageGraphics.DrawLine(PrintPen, cRectangle.Left, cRectangle.Top, cRectangle.Right, cRectangle.Bottom);
                                    pageInfo.PageGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                                }
                            }
                        }

                        // A diagonal cell splits its text. BottomText is centred in the lower-left
                        // quarter and TopText in the upper-right quarter, the two halves the
                        // diagonal creates. For a cell at (10,20) sized 100x40, the rectangles are
                        // (10,40,50,20) and (60,20,50,20). Text is always centred here, whatever
                        // CellAlign says.
                        if (cell.GetAttribute("TableCellType") == "0" && cell.GetAttribute("IsDiagonal") == "1")
                        {
                            RectangleF cRect1 = new RectangleF(nLeft, nTop + nHeight / 2f, nWidth / 2f, nHeight / 2f);
                            RectangleF cRect2 = new RectangleF(nLeft + nWidth / 2f, nTop, nWidth / 2f, nHeight / 2f);
                            TextFormat.Alignment = StringAlignment.Center;
                            TextFormat.LineAlignment = StringAlignment.Center;
                            using (SolidBrush TextBrush = new SolidBrush(cForeColor))
                            {
                                pageInfo.PageGraphics.DrawString(cellbottomtext, textfont, TextBrush, cRect1, TextFormat);
                                pageInfo.PageGraphics.DrawString(celltopText, textfont, TextBrush, cRect2, TextFormat);
                            }
                        }
                        else
                        {
                            // Text is drawn in the full unshrunk cell rectangle.
                            using (Brush TextBrush = new SolidBrush(cForeColor))
                            {
                                // For an indented cell with a parent label, ParentShowText is
                                // prefixed to the text and the horizontal alignment is forced to
                                // left. The vertical alignment from CellAlign is kept.
                                if (cell.GetAttribute("IsIndent") == "1" && cell.GetAttribute("ParentShowText") != "")
                                {
                                    TextFormat.Alignment = StringAlignment.Near;
                                    pageInfo.PageGraphics.DrawString(cell.GetAttribute("ParentShowText") + cellText, textfont, TextBrush, cRect, TextFormat);
                                }
                                else
                                {
                                    pageInfo.PageGraphics.DrawString(cellText, textfont, TextBrush, cRect, TextFormat);
                                }
                            }
                        }

                        // The font and StringFormat are disposed only on this drawing path, after
                        // all text has been drawn.
                        textfont.Dispose();
                        TextFormat.Dispose();
                        return nTop + nHeight;
                    }
                }
            }
        }
    }
}
