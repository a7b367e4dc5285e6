using System.Data;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Module.TaskStatistical;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Module.ClassTree.Functions;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>统计报表：管理窗体(导航 304)“新建报表”打开统计窗体；统计窗体按报表行显示参数，“重新统计”运行 ReportMainForm</summary>
    public class TaskStatisticalTests : ScreenTest
    {
        [Fact]
        public void AddReportOpensANewStatisticsWindow()
        {
            TaskStatisticalManageForm manage = Open<TaskStatisticalManageForm>("304");
            Click(manage, "AddReport");
            TaskStatisticalForm stat = Main.MdiChildren.OfType<TaskStatisticalForm>().Single();
            Assert.True(manage.IsDisposed);
            Assert.Equal(-1, Field<int>(stat, "_ReportID"));
            Assert.Empty(Boxes);
        }

        [Fact]
        public void ReportRowShowsItsParametersAndRunsInTheReportWindow()
        {
            // 报表树的节点：行是 Sys_ReportDef 的报表行，窗体与按钮取自导航 303
            DataClassTree tree = null;
            Open<TaskStatisticalManageForm>("304");
            tree = (DataClassTree)Main.Controls.Find("tvNav", true)[0];
            DataClassTreeNode nav = (DataClassTreeNode)tree.Nodes.Find("303", true)[0];
            DataRow report;
            using (var db = Seed.Open()) report = db.ExecuteDataset("select * from Sys_ReportDef where REPORT_ID = 1").Tables[0].Rows[0];
            TaskStatisticalForm stat = new TaskStatisticalForm();
            stat.m_TreeNode = new TreeNode("组织机构名录") { Tag = new TreeNodeInfo(report, "303") };
            stat.OwnerDataCtrl = nav.TagObj;
            stat.MdiParent = Main;
            stat.Show();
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
