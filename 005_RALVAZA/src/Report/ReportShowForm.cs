/*
 * Shows the pages a Report has already prepared, one at a time, and lets the user print them or
 * export them to Excel. ShowPage keeps m_nPage within range and sizes the page panel, whose Paint
 * handler redraws that page through Report.DrawPage. Printing walks through all pages with its own
 * counter, m_nPrintPage, which is reset before each run. Export passes the chosen file name to
 * Report.ExportExcel.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;

namespace Report
{
    /// <summary>
    /// 报表预览：逐页显示排好的页，打印，导出 Excel
    /// </summary>
    public class ReportShowForm : Form
    {
        #region 私有变量
        private Report m_Report = null;
        private XmlDocument m_ReportDoc = null;
        private DataSet m_ds = null;
        private int m_nPage = 0;
        private int m_nPrintPage = 0;
        private ToolStrip toolStrip1;
        private ToolStripButton tsbtnPrint;
        private ToolStripButton tsbtnFirst;
        private ToolStripButton tsbtnPrev;
        private ToolStripButton tsbtnNext;
        private ToolStripButton tsbtnLast;
        private ToolStripLabel tslblPage;
        private ToolStripButton tsbtnExport;
        private ToolStripButton tsbtnClose;
        private Panel pnlBack;
        private PagePanel pnlPage;
        #endregion

        /// <summary>
        /// 双缓冲的页面
        /// </summary>
        private class PagePanel : Panel
        {
            public PagePanel()
            {
                // Double buffering composes each repaint off screen, so the redrawn page appears
                // in one step.
                DoubleBuffered = true;
                BackColor = Color.White;
            }
        }

        public ReportShowForm(Report report, XmlDocument doc, DataSet ds)
        {
            m_Report = report;
            m_ReportDoc = doc;
            m_ds = ds;
            // The controls must exist before ShowPage runs, because it sets the label, the buttons
            // and the panel size.
            InitializeComponent();
            ShowPage(0);
        }

        private void InitializeComponent()
        {
            this.toolStrip1 = new ToolStrip();
            this.tsbtnPrint = new ToolStripButton("打印");
            this.tsbtnFirst = new ToolStripButton("首页");
            this.tsbtnPrev = new ToolStripButton("上一页");
            this.tsbtnNext = new ToolStripButton("下一页");
            this.tsbtnLast = new ToolStripButton("末页");
            this.tslblPage = new ToolStripLabel();
            this.tsbtnExport = new ToolStripButton("导出Excel");
            this.tsbtnClose = new ToolStripButton("关闭");
            this.pnlBack = new Panel();
            this.pnlPage = new PagePanel();
            this.SuspendLayout();
            this.tsbtnPrint.Name = "tsbtnPrint";
            this.tsbtnExport.Name = "tsbtnExport";
            this.toolStrip1.Items.AddRange(new ToolStripItem[] { this.tsbtnPrint, new ToolStripSeparator(), this.tsbtnFirst, this.tsbtnPrev, this.tslblPage, this.tsbtnNext, this.tsbtnLast, new ToolStripSeparator(), this.tsbtnExport, this.tsbtnClose });
            this.tsbtnPrint.Click += new EventHandler(this.tsbtnPrint_Click);
            this.tsbtnFirst.Click += delegate { ShowPage(0); };
            this.tsbtnPrev.Click += delegate { ShowPage(m_nPage - 1); };
            this.tsbtnNext.Click += delegate { ShowPage(m_nPage + 1); };
            this.tsbtnLast.Click += delegate { ShowPage(m_Report.PageList.Count - 1); };
            this.tsbtnExport.Click += new EventHandler(this.tsbtnExport_Click);
            this.tsbtnClose.Click += delegate { Close(); };
            // 
            // pnlBack
            // 
            this.pnlBack.Dock = DockStyle.Fill;
            this.pnlBack.AutoScroll = true;
            this.pnlBack.BackColor = Color.Gray;
            this.pnlBack.Controls.Add(this.pnlPage);
            this.pnlPage.Location = new Point(20, 20);
            this.pnlPage.Paint += new PaintEventHandler(this.pnlPage_Paint);
            // 
            // ReportShowForm
            // 
            this.ClientSize = new Size(900, 700);
            this.Controls.Add(this.pnlBack);
            this.Controls.Add(this.toolStrip1);
            this.Name = "ReportShowForm";
            this.Text = "报表预览";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region 页面显示
        /// <summary>
        /// 显示第 nPage 页(从 0 开始)
        /// </summary>
        private void ShowPage(int nPage)
        {
            int nCount = m_Report.PageList.Count;
            if (nCount == 0)
            {
                tslblPage.Text = "没有报表页";
                pnlPage.Size = new Size(0, 0);
                return;
            }
            // Out-of-range requests are clamped, so Prev on the first page stays harmless; asking
            // for index 5 with 3 pages shows index 2.
            m_nPage = Math.Max(0, Math.Min(nPage, nCount - 1));
            PrintPageInfo pageInfo = (PrintPageInfo)m_Report.PageList[m_nPage];
            // The panel is as large as the whole paper, content plus margins, because drawing and
            // clipping are offset by the margins.
            pnlPage.Size = PageSize(pageInfo);
            tslblPage.Text = string.Format("第 {0}/{1} 页", m_nPage + 1, nCount);
            tsbtnFirst.Enabled = tsbtnPrev.Enabled = m_nPage > 0;
            tsbtnNext.Enabled = tsbtnLast.Enabled = m_nPage < nCount - 1;
            pnlPage.Invalidate();
        }

        private static Size PageSize(PrintPageInfo pageInfo)
        {
            // For example, content 727 wide with margins of 50 on each side gives a panel 827
            // wide.
            int w = pageInfo.PageWidth + pageInfo.Margin.Left + pageInfo.Margin.Right;
            int h = pageInfo.PageHeight + pageInfo.Margin.Top + pageInfo.Margin.Bottom;
            return new Size(w, h);
        }

        private void pnlPage_Paint(object sender, PaintEventArgs e)
        {
            if (m_Report.PageList.Count == 0)
                return;
            // Passing true draws in preview mode, so the IsPrint skip is not applied.
            m_Report.DrawPage((PrintPageInfo)m_Report.PageList[m_nPage], e.Graphics, true);
        }
        #endregion

        #region 打印与导出
        private void tsbtnPrint_Click(object sender, EventArgs e)
        {
            if (m_Report.PageList.Count == 0)
                return;
            using (PrintDocument pd = new PrintDocument())
            {
                PrintPageInfo first = (PrintPageInfo)m_Report.PageList[0];
                // Paper size and orientation are taken from the first page; PrepareReport gives
                // every page the same values.
                if (first.PageSize != null)
                    pd.DefaultPageSettings.PaperSize = first.PageSize;
                pd.DefaultPageSettings.Landscape = first.Landscape;
                // Printer margins are set to zero because the page drawing already includes its
                // own margin offset.
                pd.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                // The counter is reset before each print so that pd_PrintPage starts from the
                // first page.
                m_nPrintPage = 0;
                pd.PrintPage += new PrintPageEventHandler(this.pd_PrintPage);
                using (PrintDialog dlg = new PrintDialog())
                {
                    dlg.Document = pd;
                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        try
                        {
                            pd.Print();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(this, "打印失败：" + ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                    }
                }
            }
        }

        private void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Called once per sheet, drawing with the preview flag off; HasMorePages stays true
            // until every page has been drawn.
            PrintPageInfo pageInfo = (PrintPageInfo)m_Report.PageList[m_nPrintPage];
            m_Report.DrawPage(pageInfo, e.Graphics, false);
            m_nPrintPage++;
            e.HasMorePages = m_nPrintPage < m_Report.PageList.Count;
        }

        private void tsbtnExport_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "Excel 文件(*.xls)|*.xls";
                // The default name is the design's Name attribute plus .xls, or just .xls when
                // there is no design.
                dlg.FileName = (m_ReportDoc != null && m_ReportDoc.DocumentElement != null ? m_ReportDoc.DocumentElement.GetAttribute("Name") : "") + ".xls";
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;
                string strErrMsg;
                // Export works from the pages already prepared, and its errors are reported in a
                // message box instead of being thrown.
                if (m_Report.ExportExcel(dlg.FileName, out strErrMsg))
                    MessageBox.Show(this, "导出成功！", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else
                    MessageBox.Show(this, "导出失败：" + strErrMsg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion
    }
}
