/*
 * Checks how PrepareReport lays out pages and how ExportExcel merges them. A design XML is built
 * from Cell strings, run against a small DataSet, and the placed cells are read back from the
 * non-public PageList. The export is parsed back into one string per table row. The last test
 * covers parameter defaults and a detail section whose data table is missing.
 */
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Xunit;

namespace ZHTJ.Tests.ReportEngine
{
    /// <summary>PrepareReport 的排版规则：竖向分页、横向分页、导出时的合并单元格</summary>
    public class ReportLayoutTests
    {
        /// <summary>
        /// Builds one cell element at the given left, top, width and height with the given text;
        /// alignment, colours, borders and font are fixed so only position and text vary.
        /// </summary>
        internal static string Cell(int l, int t, int w, int h, string text)
        {
            return string.Format("<Cell Left='{0}' Top='{1}' Width='{2}' Height='{3}' Text='{4}' CellAlign='32' ForceColor='-16777216' BackColor='-1' "
                + "LeftTextBorderStyle='1' TopTextBorderStyle='1' RightTextBorderStyle='1' BottomTextBorderStyle='1'><Font>宋体,9</Font></Cell>", l, t, w, h, text);
        }

        /// <summary>页内版心 280 x 180；明细两列共 400 宽，超出一页宽</summary>
        private static global::Report.Report Prepare(int rows, out string err)
        {
            // Page 300x200 minus margins of 10 leaves 280x180; the header and footer are each 20
            // high and one detail row is 40, so four rows fill a page exactly.
            string xml = "<Report Name='t'><Page Width='300' Height='200' Left='10' Top='10' Right='10' Bottom='10'/><ParamterFileds/><Sections>"
                + "<Section Type='Header'>" + Cell(0, 0, 400, 20, "H") + "</Section>"
                + "<Section Type='Detail' DataTable='T'>" + Cell(0, 0, 200, 40, "[A]") + Cell(200, 0, 200, 40, "[B]") + "</Section>"
                + "<Section Type='Footer'>" + Cell(0, 0, 400, 20, "S=[Sum(B)]") + "</Section></Sections></Report>";
            DataSet ds = new DataSet();
            DataTable t = ds.Tables.Add("T");
            t.Columns.Add("A");
            t.Columns.Add("B", typeof(int));
            for (int i = 1; i <= rows; i++) t.Rows.Add("a" + i, i);
            global::Report.Report r = new global::Report.Report();
            r.ReportDesignXml = xml;
            // An empty list gives every design parameter its default.
            r.InitParamterField(new ArrayList());
            r.DataSource = ds;
            // The error text is passed as the assert message so a failed layout shows why.
            Assert.True(r.PrepareReport(true, out err), err);
            return r;
        }

        /// <summary>每页排进的单元格：文字@左,上</summary>
        internal static string[] Pages(global::Report.Report r)
        {
            // PageList is not public, so it is read by reflection; each entry is one printed page.
            ArrayList list = (ArrayList)typeof(global::Report.Report).GetProperty("PageList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(r, null);
            string[] pages = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                StringBuilder sb = new StringBuilder();
                // Each placed cell is stored as an XML string; parsing it recovers the Text, Left
                // and Top attributes.
                foreach (string s in ((global::Report.PrintPageInfo)list[i]).ToatlePagesNodeList)
                {
                    XmlDocument d = new XmlDocument();
                    d.LoadXml(s);
                    sb.AppendFormat(" {0}@{1},{2}", d.DocumentElement.GetAttribute("Text"), d.DocumentElement.GetAttribute("Left"), d.DocumentElement.GetAttribute("Top"));
                }
                pages[i] = sb.ToString().Trim();
            }
            return pages;
        }

        /// <summary>导出的表：每行各格的文字(以 | 分隔)</summary>
        internal static string[] Rows(string file)
        {
            // The export is read as gb2312.
            string html = File.ReadAllText(file, Encoding.GetEncoding("gb2312"));
            // Without Singleline the dot stops at line ends, so a row whose markup spans lines
            // would not match.
            MatchCollection trs = Regex.Matches(html, "<tr[^>]*>(.*?)</tr>");
            string[] rows = new string[trs.Count];
            for (int i = 0; i < trs.Count; i++)
            {
                StringBuilder sb = new StringBuilder();
                foreach (Match td in Regex.Matches(trs[i].Groups[1].Value, "<td([^>]*)>(.*?)</td>"))
                {
                    // Only a single-digit span is captured, which covers the two-column merges
                    // tested here.
                    Match span = Regex.Match(td.Groups[1].Value, "(RowSpan|ColSpan)=\\d");
                    sb.Append("|" + td.Groups[2].Value + (span.Success ? "(" + span.Value + ")" : ""));
                }
                rows[i] = sb.ToString();
            }
            return rows;
        }

        [Fact]
        public void RowsFillPagesDownWithHeaderEachPageFooterLastAndWideCellsGoOnAcross()
        {
            string err;
            // Worked layout: the second horizontal page is shifted by -280, so the B cell at 200
            // lands at -80 and the header at -280. Column A ends at 200, inside the first 280, so
            // it never appears there. The footer sums 1..5 to 15 and sits at 60, after the
            // header's 20 and one 40-high row.
            global::Report.Report r = Prepare(5, out err);
            // 页首 20 + 4 行 x 40 = 180 正好满页；第 5 行与页尾到下一页。横向 2 页，跨页的格在两页各一段
            Assert.Equal(new[] {
                "H@0,0 a1@0,20 1@200,20 a2@0,60 2@200,60 a3@0,100 3@200,100 a4@0,140 4@200,140",
                "H@-280,0 1@-80,20 2@-80,60 3@-80,100 4@-80,140",
                "H@0,0 a5@0,20 5@200,20 S=15@0,60",
                "H@-280,0 5@-80,20 S=15@-280,60" }, Pages(r));
            r.Close();
        }

        [Fact]
        public void ExportJoinsHorizontalPagesIntoOneRowPerBand()
        {
            string err;
            // Two rows need 20 + 80 + 20 = 120 of height, so there is one vertical page; the
            // export joins its two horizontal pages, giving header and footer ColSpan=2 and the
            // footer sum 1 + 2 = 3.
            global::Report.Report r = Prepare(2, out err);
            string file = Path.Combine(Path.GetTempPath(), "zhtj-report-" + System.Guid.NewGuid().ToString("N") + ".xls");
            try
            {
                Assert.True(r.ExportExcel(file, out err), err);
                Assert.Equal(new[] { "|H(ColSpan=2)", "|a1|1", "|a2|2", "|S=3(ColSpan=2)" }, Rows(file));
            }
            finally
            {
                r.Close();
                File.Delete(file);
            }
        }

        [Fact]
        public void MissingDataTableAndDesignParametersAreHandled()
        {
            global::Report.Report r = new global::Report.Report();
            // The design declares two parameters; DataType 3 is expected to map to Numerical, and
            // the caller supplies only 乙.
            r.ReportDesignXml = "<Report><ParamterFileds><Item Name='甲' Default='7' DataType='3'/><Item Name='乙' Default='' DataType='1'/></ParamterFileds>"
                + "<Sections><Section Type='Detail' DataTable='无此表'>" + Cell(0, 0, 10, 10, "{?甲}") + "</Section></Sections></Report>";
            ArrayList list = new ArrayList();
            global::Report.ParamterFieldRunTime given = new global::Report.ParamterFieldRunTime("乙");
            given.Value = "2020-1-1";
            list.Add(given);
            Assert.True(r.InitParamterField(list));
            // 调用方给的参数保留，设计中另有的参数取默认值
            Assert.Same(list, r.ParamterFieldList);
            Assert.Equal(2, list.Count);
            global::Report.ParamterFieldRunTime added = (global::Report.ParamterFieldRunTime)list[1];
            Assert.Equal("甲", added.Name);
            Assert.Equal("7", added.Value);
            Assert.Equal(global::Report.DataType.Numerical, added.FieldDataType);
            string err;
            // No DataSource is set, so the detail section's table cannot be found and
            // PrepareReport returns false with a message naming it.
            Assert.False(r.PrepareReport(true, out err));
            Assert.Equal("报表数据表“无此表”不存在！", err);
        }
    }
}
