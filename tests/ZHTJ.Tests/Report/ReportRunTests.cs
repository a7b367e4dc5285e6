using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using RALVAZA.Windows.ReportDesign.Controller;
using RALVAZA.Windows.ReportDesign.Entity;
using ZHTJ.Tests.Database;
using Xunit;

namespace ZHTJ.Tests.ReportEngine
{
    /// <summary>窗体测试单独运行：不与别的测试同时开窗体、应答消息框</summary>
    [CollectionDefinition("ReportForms", DisableParallelization = true)]
    public class ReportFormsCollection { }

    /// <summary>种子报表“组织机构名录”经 ReportMainForm 运行：参数 → 数据 → 排页 → 预览 → 导出</summary>
    [Collection("ReportForms")]
    public class ReportRunTests
    {
        /// <summary>读出种子报表并像统计界面那样把连接指向本地库；参数按设计列出(同 003 的 LoadParamterFieldShow)</summary>
        private static string SeedReport(SeededDatabase db, ArrayList list)
        {
            ReportEntity entity = null;
            string err;
            using (RALVAZA.Base.DataAccess.Database d = db.Open())
                Assert.True(ReportManager.creatReportEntity(d, "1", ref entity, out err), err);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(entity.Report_XML);
            doc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("IsSQLServer", "0");
            doc.DocumentElement["DataSource"]["ConnectionString"].SetAttribute("DataBase", db.File);
            foreach (XmlElement item in doc.DocumentElement["ParamterFileds"].ChildNodes)
            {
                global::Report.ParamterFieldRunTime p = new global::Report.ParamterFieldRunTime(item.GetAttribute("Name"));
                p.DefaultValue = item.GetAttribute("Default");
                p.FieldDataType = (global::Report.DataType)int.Parse(item.GetAttribute("DataType"));
                list.Add(p);
            }
            return doc.InnerXml;
        }

        /// <summary>运行 ReportMainForm；预览窗出现时记下页、导出 Excel(print 时再按“打印”)后关掉它；消息框记下并关掉</summary>
        private static string[] Run(string xml, ArrayList list, List<string> messages, out string[] pages, bool print = false)
        {
            string file = Path.Combine(Path.GetTempPath(), "zhtj-report-" + Guid.NewGuid().ToString("N") + ".xls");
            string[] shown = null;
            global::Report.ReportMainForm form = new global::Report.ReportMainForm(xml, true);
            foreach (object p in list) form.ParamterList.Add(p);
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired).ToArray())
                    {
                        if (f.GetType().Name == "MessageBoxForm")
                        {
                            FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                            messages.Add(fi != null ? (string)fi.GetValue(f) : f.Text);
                            f.Close();
                        }
                        else if (f is global::Report.ReportShowForm && shown == null)
                        {
                            shown = ReportLayoutTests.Pages(form.CurrentReport);
                            string err;
                            Assert.True(form.CurrentReport.ExportExcel(file, out err), err);
                            MethodInvoker close = f.Close;
                            if (print) close = () => { try { f.Controls.OfType<ToolStrip>().Single().Items["tsbtnPrint"].PerformClick(); } finally { f.Close(); } };
                            f.BeginInvoke(close);
                        }
                        else if (f.Modal && !(f is global::Report.ReportMainForm || f is global::Report.ReportShowForm))
                            f.DialogResult = DialogResult.OK;   // 打印对话框：确定
                    }
                };
                timer.Start();
                form.ShowDialog();
            }
            form.Dispose();
            Assert.True(form.IsFinished);
            pages = shown;
            try { return File.Exists(file) ? ReportLayoutTests.Rows(file) : null; }
            finally { File.Delete(file); }
        }

        [Fact]
        public void SeedReportRunsWithParametersIntoPagesAndExcel()
        {
            using (SeededDatabase db = new SeededDatabase())
            {
                ArrayList list = new ArrayList();
                string xml = SeedReport(db, list);
                List<string> messages = new List<string>();
                // 参数界面：数值参数填了非数值时提示并不收下，改对后写回参数
                using (Timer timer = new Timer { Interval = 100 })
                using (global::Report.ParamterFieldSetupForm setup = new global::Report.ParamterFieldSetupForm(list, true))
                {
                    timer.Tick += delegate
                    {
                        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f.GetType().Name == "MessageBoxForm").ToArray())
                        {
                            messages.Add(f.Text);
                            f.Close();
                        }
                    };
                    timer.Start();
                    setup.Show();
                    DataGridView grid = setup.Controls.OfType<DataGridView>().Single();
                    grid.Rows[0].Cells[2].Value = "二";
                    grid.Rows[1].Cells[2].Value = "张三";
                    Assert.False(setup.SaveData());
                    Assert.Single(messages);
                    grid.Rows[0].Cells[2].Value = "2";
                    Assert.True(setup.SaveData());
                }
                messages.Clear();

                string[] pages;
                string[] rows = Run(xml, list, messages, out pages, true);
                Assert.StartsWith("打印失败：", Assert.Single(messages));   // 本机没有打印机：报出失败，预览照常导出、关闭
                Assert.Single(pages);
                Assert.Contains("国土资源部@100,110", pages[0]);
                Assert.Equal(new[] { "|组织机构名录(ColSpan=3)", "|制表人：张三(ColSpan=3)", "|编号(RowSpan=2)|单位(ColSpan=2)", "|名称|级次",
                    "|1|国土资源部|1", "|2|示例省国土资源厅|2", "|合计(ColSpan=2)|2" }, rows);
            }
        }

        [Fact]
        public void ParametersWithoutValueListEveryRowAndBadDataIsReported()
        {
            using (SeededDatabase db = new SeededDatabase())
            {
                // 调用方不给参数：报表取设计中的参数(无默认值)，数值条件放开，列出全部单位
                string xml = SeedReport(db, new ArrayList());
                List<string> messages = new List<string>();
                string[] pages;
                string[] rows = Run(xml, new ArrayList(), messages, out pages);
                Assert.Empty(messages);
                Assert.Equal(new[] { "|制表人：(ColSpan=3)", "|3|示例市国土资源局|3", "|合计(ColSpan=2)|3" }, new[] { rows[1], rows[6], rows[7] });

                // 数据取不出来(库中无此表)时报出错误信息，不出预览
                rows = Run(xml.Replace("from Sys_OrganClass", "from Sys_NoSuchTable"), new ArrayList(), messages, out pages);
                Assert.Null(pages);
                Assert.Single(messages);
                Assert.Contains("Sys_NoSuchTable", messages[0]);
            }
        }
    }
}
