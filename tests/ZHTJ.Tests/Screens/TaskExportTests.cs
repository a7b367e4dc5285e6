using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Screens
{
    /// <summary>任务导出(导航 203)：选一个单位和已发布的任务，确定后写到用户在保存框里选的 .dat 文件</summary>
    public class TaskExportTests : ScreenTest
    {
        [Fact]
        public void ConfirmExportsTheCheckedTasksToTheChosenFile()
        {
            AddTask(501, "2026年土地调查");
            string file = Path.Combine(Seed.Folder, "导出", "任务.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            TaskExport win = Open<TaskExport>("203");
            SaveFileDialog save = Field<SaveFileDialog>(win, "saveFileDialog1");
            string suggested = null;
            OnDialog = f =>
            {
                if (f.Text != save.Title) return false;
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

            Assert.Equal("国土资源部_任务定义_" + DateTime.Now.ToString("yyyyMMdd") + ".dat", Path.GetFileName(suggested));
            Assert.True(File.Exists(file) && new FileInfo(file).Length > 0, Field<RichTextBox>(win, "txtLogs").Text);
            Assert.Contains("导出完毕", Field<RichTextBox>(win, "txtLogs").Text);
            Assert.Empty(Boxes);
        }
    }
}
