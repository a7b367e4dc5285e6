/*
 * Tests the statistics report screens. The manage window for node 304 opens a blank statistics
 * window, and the report node under 303 opens one bound to the seeded report. Run presses the
 * rerun button and relies on the OnDialog hook to capture the preview's pages, export to an .xls
 * file, print, and close the preview; every other dialog gets a file choice or OK. The two report
 * tests compare the exported rows and the messages, including a rejected parameter value and a
 * report whose query names a missing table.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Module.TaskStatistical;
using RALVAZA.Windows.DataTree;
using ZHTJ.Tests.ReportEngine;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>
    /// 统计报表：管理窗体(导航 304)“新建报表”打开统计窗体；导航中报表的节点打开统计窗体，按报表行显示参数，
    /// “重新统计”运行 ReportMainForm：数据 → 排页 → 预览(导出 Excel、打印)
    /// </summary>
    public class TaskStatisticalTests : ScreenTest
    {
        /// <summary>
        /// Pages captured from the first preview during Run; it stays null when no preview appears.
        /// </summary>
        string[] m_Pages;

        [Fact]
        public void AddReportOpensANewStatisticsWindow()
        {
            TaskStatisticalManageForm manage = Open<TaskStatisticalManageForm>("304");
            Assert.Equal("统计报表", Field<TreeView>(manage, "tvClass").SelectedNode.Text);   // 报表分组与其中的报表
            Assert.Equal("组织机构名录", ((DataRowView)Field<DataGridView>(manage, "dgvFile").Rows[0].DataBoundItem)["REPORT_NAME"]);
            Click(manage, "AddReport");
            TaskStatisticalForm stat = Main.MdiChildren.OfType<TaskStatisticalForm>().Single();
            Assert.True(manage.IsDisposed);
            // A report created this way has _ReportID -1.
            Assert.Equal(-1, Field<int>(stat, "_ReportID"));
            Assert.Empty(Messages);
        }

        /// <summary>导航“任务统计”(303)的下级是每张报表的节点，它打开统计窗体(节点行为报表行)；303 本身不打开窗体</summary>
        TaskStatisticalForm OpenReport()
        {
            // Opening node 303 itself gives no window; the report is its single child node.
            Assert.Null(Open<TaskStatisticalForm>("303"));
            DataClassTreeNode node = (DataClassTreeNode)Assert.Single(Tree.Nodes.Find("303", true)[0].Nodes);
            Assert.Equal("组织机构名录", node.Text);
            TaskStatisticalForm stat = (TaskStatisticalForm)Main.OpenDataWindow(node);
            // DoEvents lets the newly opened window finish loading before its fields are read.
            Application.DoEvents();
            return stat;
        }

        /// <summary>按“重新统计”：预览窗出现时记下各页，按“导出Excel”(存到 .xls)与“打印”(打印对话框确定)后关掉它；返回导出的表的各行</summary>
        string[] Run(TaskStatisticalForm stat)
        {
            // Deleting the file and resetting m_Pages ensures that any result comes from this run;
            // Run returns null when no export file is written.
            string xls = Path.Combine(Seed.Folder, "报表.xls");
            File.Delete(xls);
            m_Pages = null;
            OnDialog = f =>
            {
                // The m_Pages check makes sure only the first preview is handled.
                if (f is Report.ReportShowForm && m_Pages == null)
                {
                    m_Pages = ReportLayoutTests.Pages(Field<Report.Report>(f, "m_Report"));
                    // BeginInvoke queues the clicks and the close to run on the preview's thread
                    // after the hook has returned.
                    f.BeginInvoke((MethodInvoker)delegate
                    {
                        Field<ToolStripButton>(f, "tsbtnExport").PerformClick();
                        Field<ToolStripButton>(f, "tsbtnPrint").PerformClick();
                        f.Close();
                    });
                }
                else if (!(f is Report.ReportMainForm || f is Report.ReportShowForm || ChooseFile(f, xls)))
                    f.DialogResult = DialogResult.OK;   // 打印对话框：确定
                return true;
            };
            Click(stat, "BtnReGet");
            return File.Exists(xls) ? ReportLayoutTests.Rows(xls) : null;
        }

        [Fact]
        public void ReportRowShowsItsParametersAndRunsIntoPagesExcelAndPrint()
        {
            TaskStatisticalForm stat = OpenReport();
            var list = Field<System.Collections.ArrayList>(stat, "list");
            Assert.Equal(new[] { "最大级次", "制表人" }, list.Cast<Report.ParamterFieldRunTime>().Select(p => p.Name).ToArray());
            Shot("TaskStatisticalForm");
            // 参数面板：数值参数填了非数值时提示并不收下
            Report.ParamterFieldSetupForm setup = Field<Report.ParamterFieldSetupForm>(stat, "paramterfieldsetupform");
            DataGridView grid = Field<DataGridView>(setup, "dgvParamter");
            grid.Rows[0].Cells["colValue"].Value = "二";
            // The rejected value produces the first message, which is checked after the run.
            Assert.False(setup.SaveData());
            grid.Rows[0].Cells["colValue"].Value = "2";
            grid.Rows[1].Cells["colValue"].Value = "张三";

            string[] rows = Run(stat);
            // All the data fits on one page.
            Assert.Contains("国土资源部@100,110", Assert.Single(m_Pages));
            // With 2 as the first parameter, the level-3 unit is left out, so two units are listed
            // and the total row shows 2.
            Assert.Equal(new[] { "|组织机构名录(ColSpan=3)", "|制表人：张三(ColSpan=3)", "|编号(RowSpan=2)|单位(ColSpan=2)", "|名称|级次",
                "|1|国土资源部|1", "|2|示例省国土资源厅|2", "|合计(ColSpan=2)|2" }, rows);
            // The messages come in order: the rejected parameter, the export success, and the
            // print failure.
            Assert.Equal(3, Messages.Count);
            Assert.Contains("“二”", Messages[0]);
            Assert.Equal("导出成功！", Messages[1]);
            Assert.StartsWith("打印失败：", Messages[2]);   // 本机没有打印机：报出失败，预览照常关闭
            Assert.Empty(Unexpected);
        }

        [Fact]
        public void WithoutValuesEveryUnitIsListedAndDataThatCannotBeReadIsReported()
        {
            TaskStatisticalForm stat = OpenReport();
            // 不填参数：数值条件放开，列出全部单位
            string[] rows = Run(stat);
            // Rows 1, 6 and 7 are the 制表人 line with an empty value, the third unit, and a total of
            // 3.
            Assert.Equal(new[] { "|制表人：(ColSpan=3)", "|3|示例市国土资源局|3", "|合计(ColSpan=2)|3" }, new[] { rows[1], rows[6], rows[7] });

            // 数据取不出来(库中无此表)时报出错误信息，不出预览
            stat.Close();
            // Editing the stored report XML points its query at a table that does not exist.
            Seed.Exec("update Sys_ReportDef set Report_XML = replace(Report_XML, 'from Sys_OrganClass', 'from Sys_NoSuchTable')");
            Messages.Clear();
            // No export file is written, so Run returns null; the preview never appears, and the
            // single message names the missing table.
            Assert.Null(Run(OpenReport()));
            Assert.Null(m_Pages);
            Assert.Contains("Sys_NoSuchTable", Assert.Single(Messages));
        }
    }
}
