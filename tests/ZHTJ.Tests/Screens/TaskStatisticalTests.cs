using System.Data;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Module.TaskStatistical;
using RALVAZA.Windows.DataTree;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>统计报表：管理窗体(导航 304)“新建报表”打开统计窗体；导航中报表的节点打开统计窗体，按报表行显示参数，“重新统计”运行 ReportMainForm</summary>
    public class TaskStatisticalTests : ScreenTest
    {
        [Fact]
        public void AddReportOpensANewStatisticsWindow()
        {
            TaskStatisticalManageForm manage = Open<TaskStatisticalManageForm>("304");
            Assert.Equal("统计报表", Field<TreeView>(manage, "tvClass").SelectedNode.Text);   // 报表分组与其中的报表
            Assert.Equal("组织机构名录", ((DataRowView)Field<DataGridView>(manage, "dgvFile").Rows[0].DataBoundItem)["REPORT_NAME"]);
            Click(manage, "AddReport");
            TaskStatisticalForm stat = Main.MdiChildren.OfType<TaskStatisticalForm>().Single();
            Assert.True(manage.IsDisposed);
            Assert.Equal(-1, Field<int>(stat, "_ReportID"));
            Assert.Empty(Boxes);
        }

        [Fact]
        public void ReportRowShowsItsParametersAndRunsInTheReportWindow()
        {
            // 导航“任务统计”(303)的下级是每张报表的节点，它打开统计窗体(节点行为报表行)；303 本身不打开窗体
            Assert.Null(Open<TaskStatisticalForm>("303"));
            DataClassTree tree = (DataClassTree)Main.Controls.Find("tvNav", true)[0];
            DataClassTreeNode node = (DataClassTreeNode)Assert.Single(tree.Nodes.Find("303", true)[0].Nodes);
            Assert.Equal("组织机构名录", node.Text);
            TaskStatisticalForm stat = (TaskStatisticalForm)Main.OpenDataWindow(node);
            Application.DoEvents();
            var list = Field<System.Collections.ArrayList>(stat, "list");
            Assert.Equal(new[] { "最大级次", "制表人" }, list.Cast<Report.ParamterFieldRunTime>().Select(p => p.Name).ToArray());
            Shot("TaskStatisticalForm");

            Report.ReportMainForm shown = null;
            OnDialog = f =>
            {
                if (!(f is Report.ReportMainForm)) return false;
                shown = (Report.ReportMainForm)f;
                f.DialogResult = DialogResult.Cancel;
                return true;
            };
            Click(stat, "BtnReGet");
            Assert.True(shown != null, string.Join(";", Unexpected));
            Assert.Equal(2, shown.ParamterList.Count);
            Assert.Empty(Boxes);
        }
    }
}
