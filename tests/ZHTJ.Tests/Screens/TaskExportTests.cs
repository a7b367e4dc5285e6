/*
 * Covers two export paths. The offline test ticks a unit and a task in the export window and
 * confirms. It answers the save dialog, recognized by its title, with a path in a new subfolder,
 * and captures the suggested file name. The online test starts a local web server over its own
 * Access file and points the user at it. It confirms, closes the progress form when the work ends,
 * and checks the system message in both the local and server databases.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>
    /// 任务导出(导航 203)：选一个单位和已发布的任务，确定后写到用户在保存框里选的 .dat 文件；
    /// 任务导出(导航 202)发送到网络服务器时为每个待上报的单位写一条系统消息，随后上传
    /// </summary>
    public class TaskExportTests : ScreenTest
    {
        [Fact]
        public void ConfirmExportsTheCheckedTasksToTheChosenFile()
        {
            AddTask(501, "2026年土地调查");
            string file = Path.Combine(Seed.Folder, "导出", "任务.dat");
            // The chosen path is in a subfolder, which is created here.
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            TaskExport win = Open<TaskExport>("203");
            SaveFileDialog save = Field<SaveFileDialog>(win, "saveFileDialog1");
            string suggested = null;
            OnDialog = f =>
            {
                // The save dialog is recognized by its caption; other forms fall through to the
                // driver.
                if (f.Text != save.Title) return false;
                // While the dialog is open, FileName still holds the name the window suggested.
                suggested = save.FileName;
                return ChooseFile(f, file);
            };
            TreeView organs = Field<TreeView>(win, "treeView2"), tasks = Field<TreeView>(win, "treeView1");
            Assert.Equal("国土资源部", organs.Nodes[0].Text);
            TreeNode task = tasks.Nodes[0].Nodes.Cast<TreeNode>().Single();
            Assert.Equal("2026年土地调查", task.Text);
            organs.Nodes[0].Checked = true;
            task.Checked = true;
            Field<ToolStripButton>(win, "btnConfirm").PerformClick();
            Application.DoEvents();
            Shot("TaskExport");

            // The suggested name is the unit name, fixed text, and today's date as yyyyMMdd.
            Assert.Equal("国土资源部_任务定义_" + DateTime.Now.ToString("yyyyMMdd") + ".dat", Path.GetFileName(suggested));
            // On failure the window's log is shown.
            Assert.True(File.Exists(file) && new FileInfo(file).Length > 0, Field<RichTextBox>(win, "txtLogs").Text);
            Assert.Contains("导出完毕", Field<RichTextBox>(win, "txtLogs").Text);
            // No message box is expected during an offline export.
            Assert.Empty(Messages);
        }

        [Fact]
        public void SendingTaskDataOnlineWritesAndUploadsTheSystemMessageOfEachReportedUnit()
        {
            AddTask(502, "2026年土地调查");
            // 截止日期为今天的任务仍在有效期内，照常发送
            Seed.Exec("update tbTaskInfo set EndDate = CreatDatetime where TaskInfoID = 502");
            // 示例省的数据已填报，待上报(直报：下一接收单位为任务的管理单位)
            Seed.Exec("insert into tbLandSurvey values (5022, 5022, 20, 50, 70, '')", "update tbTaskOrganInfo set AcceptStatusNum = 4, NextAcceptOrganID = 1 where TaskOrganID = 5022");
            string serverDb = Path.Combine(Seed.Folder, "server.mdb");
            using (var server = new Web.WebServer("ServerDb=" + serverDb))
            {
                var win = Open<GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskExport>("202");
                // The user is pointed at the local server after the window opens and before
                // Confirm.
                User.ServerIP = server.ServerIP;
                User.NetConnect = true;
                // 发送的进度窗体：工作结束(关闭按钮出现)时关掉；“通过网络交互数据…是否继续？”答“是”
                OnDialog = f =>
                {
                    // Only the progress form is handled here; message boxes never reach OnDialog.
                    if (f.GetType().Name != "FormDataUpdate") return false;
                    Button close = Field<Button>(f, "btnClose");
                    if (close.Visible) close.PerformClick();
                    return true;
                };
                Field<ToolStripButton>(win, "btnConfirm").PerformClick();
                Lib.ExchangeSeed.Reset();   // 交换引擎是进程里的单例，别的测试从头建
            }
            // Unit, sender and receiver are joined with || so one string checks all three.
            Assert.Equal("5022 1 1", Seed.Scalar("select TaskOrganID || ' ' || SendManageOrganID || ' ' || ReceiveManageOrganID from tbTaskMsgInfo"));
            string text = "向您上报了示例省国土资源厅填报的任务:2026年土地调查 的任务数据";
            Assert.Contains(text, Seed.Scalar("select TaskMsgInfo from tbTaskMsgDetailInfo").ToString());
            using (var db = new RALVAZA.Base.DataAccess.Database("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + serverDb))
            {
                // The detail is joined by TaskMsgDetailNum and filtered to unit 5022 on the server
                // side.
                Assert.Contains(text, db.ExecuteScalar("select TaskMsgInfo from tbTaskMsgInfo inner join tbTaskMsgDetailInfo on tbTaskMsgInfo.TaskMsgDetailNum = tbTaskMsgDetailInfo.TaskMsgDetailNum where TaskOrganID = 5022").ToString());
                // 只在应用端发布的任务：服务端没有它的单位，交换引擎(AbstracTask.HandleTaskData)丢下单位与其数据
                Assert.Equal("0 0", db.ExecuteScalar("select (select count(*) from tbTaskOrganInfo where TaskOrganID = 5022) || ' ' || (select count(*) from tbLandSurvey)"));
            }
        }
    }
}
