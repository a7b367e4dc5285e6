/*
 * Seeds two tasks through the ScreenTest helpers, then checks that TaskListManage's counts and
 * rows change with the navigation node and the task class. It also checks that the task list
 * window opened for node 37 shows the same rows, keeps a clicked current cell out of edit mode,
 * and re-reads its rows when it is activated.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using RALVAZA.Windows.DataTree;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>任务列表(TaskListManage)按导航节点筛选：收到的(31)、需要我填报的(37，任务列表窗体)、待发布的(49)</summary>
    public class TaskListTests : ScreenTest
    {
        /// <summary>
        /// Runs before each test, so both tasks and the status change on 7022 are in place before
        /// any count is taken.
        /// </summary>
        public TaskListTests()
        {
            AddTask(701, "2026年土地调查");
            AddTask(702, "2026年矿产调查");
            Seed.Exec("update tbTaskOrganInfo set AcceptStatusNum = 7 where TaskOrganID = 7022");   // 示例省已上报
        }

        /// <summary>
        /// Returns only the out count from GetDataCount for the node, passing empty strings for the
        /// two remaining arguments.
        /// </summary>
        int Count(string navID)
        {
            int n;
            using (var db = Seed.Open()) TaskListManage.GetDataCount(db, User, navID, "", "", out n);
            return n;
        }

        /// <summary>
        /// Repeats the screen's two-step query: SetUserFilter builds the organ, class and filter
        /// strings for the node and class, and GetData then uses them. The count GetData reports
        /// must equal the first table's row count.
        /// </summary>
        DataTable Rows(string navID, string taskClassID)
        {
            string organs = "", classes = "", filter = "";
            DataSet ds; int n;
            using (var db = Seed.Open())
            {
                // This must run before GetData, which reads the strings it fills; without it
                // GetData would get the empty initial values.
                TaskListManage.SetUserFilter(db, User, navID, taskClassID, ref organs, ref classes, ref filter);
                TaskListManage.GetData(db, User, taskClassID, "", organs, classes, filter, out ds, out n);
            }
            Assert.Equal(ds.Tables[0].Rows.Count, n);
            return ds.Tables[0];
        }

        [Fact]
        public void CountsAndRowsFollowTheNavigationNode()
        {
            // With the constructor's seed, nodes 31 and 37 both give three rows and node 49 gives
            // two.
            Assert.Equal(3, Count("31"));
            Assert.Equal(3, Count("37"));
            Assert.Equal(2, Count("49"));
            // Rows are sorted before comparing, so the assertion does not depend on the query's
            // order; 7022, set to status 7 in the constructor, is not in node 37's list.
            Assert.Equal(new[] { "7012 示例省国土资源厅 已发布", "7013 示例市国土资源局 已发布", "7023 示例市国土资源局 已发布" },
                Rows("37", "1").Rows.Cast<DataRow>().Select(r => r["TaskOrganID"] + " " + r["OrganName"] + " " + r["AcceptStatusName"]).OrderBy(s => s).ToArray());
            Assert.Equal(new[] { "7011 2026年土地调查", "7021 2026年矿产调查" }, Rows("49", "1").Rows.Cast<DataRow>().Select(r => r["TaskOrganID"] + " " + r["Title"]).OrderBy(s => s).ToArray());
            Assert.Equal(0, Rows("49", "9").Rows.Count);   // 没有的任务分类

            // 任务列表窗体(导航 37)列出同样的行
            AbstractDataWindow win = Open<GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskImport>("37");
            // The grid is the DataGridView nested in the control named devgrcTaskList, found by a
            // recursive search of the window's controls.
            DataGridView grid = win.Controls.Find("devgrcTaskList", true)[0].Controls.OfType<DataGridView>().First();
            Shot("TaskList");
            Assert.Equal(3, grid.Rows.Count);
            // 双击的第一下落在当前单元格上：表格不进入单元格编辑，第二下仍到表格(双击打开该行的任务报表)
            grid.CurrentCell = grid.Rows[0].Cells[2];
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(2, 0, false);
            // The click lands at the centre of the current cell and is raised through the grid's
            // protected mouse handlers.
            MouseEventArgs click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            Call(grid, "OnMouseDown", click);
            Call(grid, "OnMouseUp", click);
            Assert.False(grid.IsCurrentCellInEditMode);
            // 再次点开(窗体激活)时重读：示例省的单位已待上报，不再列出。Xvfb 里主窗体没有输入焦点，Mono 不为程序激活发出 Activated，这里照它发出
            Seed.Exec("update tbTaskOrganInfo set AcceptStatusNum = 4 where TaskOrganID = 7012");
            // 7012 now has status 4 and drops out, so the three rows become two.
            Call(win, "OnActivated", System.EventArgs.Empty);
            Assert.Equal(2, grid.Rows.Count);
            // No message may have been raised at any point in the test.
            Assert.Empty(Messages);
        }
    }
}
