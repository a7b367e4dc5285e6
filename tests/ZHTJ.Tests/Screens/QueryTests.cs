/*
 * Takes one query from design to deletion. It seeds two land records, fills the designer with a
 * user condition picked through the grid's combo box plus a display column and a date filter, and
 * saves it. The saved query appears under navigation node 302, and opening it runs the query into
 * a pivot grid. Layout save, .xls export and deletion are then each checked against files,
 * messages and Sys_QueryDef.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Module.TaskQuery;
using RALVAZA.Lib.QueryDesigner;
using RALVAZA.Windows.DataTree;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>查询：查询目录(导航 301)“设计查询”新建并保存一个查询；查询结果窗体运行它(用户条件、透视、布局保存、导出 .xls)</summary>
    public class QueryTests : ScreenTest
    {
        [Fact]
        public void QueryIsDesignedSavedAndRun()
        {
            AddTask(951, "2026年土地调查");
            // Keys 9512 and 9513 are units 2 and 3 of task 951; their AreaA values 10 and 20
            // reappear in the pivot check.
            Seed.Exec("insert into tbLandSurvey (FieldPKID, FieldFKID, AreaA, AreaB, AreaTotal, Memo) values (1, 9512, 10, 5, 15, '省'), (2, 9513, 20, 1, 21, '市')");
            frmQueryDir dir = Open<frmQueryDir>("301");
            Assert.Equal("全部查询", Field<TreeView>(dir, "tvClass").SelectedNode.Text);   // 查询分组树
            Click(dir, "DesignQry");
            frmQueryDesigner designer = Main.MdiChildren.OfType<frmQueryDesigner>().Single();
            Field<TextBox>(designer, "txtName").Text = "土地调查汇总";
            // 用户条件的一行(先放进条件表再绑定：Mono 的表格在新行上添行会出错)，在“字段”下拉中按名称选“耕地面积”，存下的是它的字段名
            designer.queryCtrl.Info.UserConds.Add(new QryCondInfo());
            // Rebinds the grid after the condition is added, so the new row is shown.
            Call(designer, "LoadView", false);
            DataGridView grid = Field<DataGridView>(designer, "dgvUser");
            grid.CurrentCell = grid.Rows[0].Cells[0];
            grid.BeginEdit(true);
            ComboBox box = (ComboBox)grid.EditingControl;
            // The item is chosen by its display text; the next asserts check that the stored value
            // is the field name, compared ignoring case.
            box.SelectedIndex = box.Items.Cast<object>().ToList().FindIndex(i => box.GetItemText(i) == "耕地面积");
            grid.EndEdit();
            QryCondInfo cond = designer.queryCtrl.Info.UserConds.Single();
            Assert.Equal("AreaA", cond.Field, true);
            cond.OPSymbol = ">=";
            cond.Condition = "0";
            cond.IsDisplayField = true;
            QryCondInfo show = new QryCondInfo();
            show.Field = cond.Field;
            show.IsDisplayField = true;
            show.DisPlayName = "耕地面积";
            // This makes AreaA a displayed column under the caption that the pivot check looks
            // for.
            designer.queryCtrl.Info.InnerConds.Add(show);
            // 有效期晚于今天的任务(AddTask 定为今天后 30 天)留在结果中
            QryCondInfo date = new QryCondInfo();
            date.Field = "EndDate";
            date.JoinSymbol = "AND";
            date.OPSymbol = ">";
            // AddTask's EndDate of today plus 30 days satisfies EndDate > today, so the task stays
            // in the result.
            date.Condition = DateTime.Today.ToString("yyyy-MM-dd");
            date.IsDisplayField = false;
            designer.queryCtrl.Info.InnerConds.Add(date);
            Shot("frmQueryDesigner");
            Field<Button>(designer, "btnSave").PerformClick();
            Assert.Equal(new[] { "查询已保存！" }, Messages.ToArray());
            // The id is part of the layout file name built below.
            int queryID = Convert.ToInt32(Seed.Scalar("select Query_ID from Sys_QueryDef where Query_NAME = '土地调查汇总' and QueryClassID = 1"));

            // 导航“查询结果”(302)的下级是每个查询的节点(保存后随查询目录重新加载)，它打开查询结果窗体；302 本身不打开窗体
            DataClassTree tree = Tree;
            DataClassTreeNode nav = (DataClassTreeNode)tree.Nodes.Find("302", true)[0];
            // Null shows that node 302 itself opens no window.
            Assert.Null(Main.OpenDataWindow(nav));
            DataClassTreeNode node = (DataClassTreeNode)Assert.Single(nav.Nodes);
            Assert.Equal("土地调查汇总", node.Text);
            frmQueryResult result = (frmQueryResult)Main.OpenDataWindow(node);
            Application.DoEvents();
            // Clears messages raised while loading, so later checks see only those from the run,
            // layout save and export.
            Messages.Clear();
            Click(result, "ExcQuery");
            var pivot = Field<DevExpress.XtraPivotGrid.PivotGridControl>(result, "grdResult");
            var area = Enumerable.Range(0, pivot.Fields.Count).Select(i => pivot.Fields[i]).Where(f => f.Area == DevExpress.XtraPivotGrid.PivotArea.DataArea).ToArray();
            Assert.True(area.Length == 1 && area[0].Caption == "耕地面积", string.Join(";", Messages.Concat(Unexpected)));
            // Each record gives one "area-code value" pair, sorted so the order does not matter.
            Assert.Equal(new[] { "110000 10", "110100 20" }, ((System.Data.DataView)pivot.DataSource).Cast<System.Data.DataRowView>()
                .Select(r => r["县级行政"] + " " + r["耕地面积"]).OrderBy(x => x).ToArray());   // 按行政区划的耕地面积
            Shot("frmQueryResult");

            // 保存布局：程序目录 QueryLayout\编号_名称.xml
            string layout = Path.Combine(Application.StartupPath, "QueryLayout", queryID + "_土地调查汇总.xml");
            // Deleting first means Exists proves the button wrote the file.
            File.Delete(layout);
            result.FunControlsParent.Items.OfType<ToolStripButton>().Single(b => b.Text == "保存当前查询的布局").PerformClick();
            Assert.True(File.Exists(layout));
            Assert.Contains("保存成功!", Messages);

            string xls = Path.Combine(Seed.Folder, "结果.xls");
            OnDialog = f => ChooseFile(f, xls);
            Click(result, "ExportResult");
            Assert.True(File.Exists(xls), string.Join(";", Messages.Concat(Unexpected)));

            // 删除查询：删去查询与它的节点，“查询结果”留在导航中
            Click(result, "DelQuery");
            Assert.Empty(nav.Nodes);
            // Same node object, so deleting a query does not rebuild node 302.
            Assert.Same(nav, tree.Nodes.Find("302", true)[0]);
            Assert.Equal(0L, Convert.ToInt64(Seed.Scalar("select count(*) from Sys_QueryDef")));
        }
    }
}
