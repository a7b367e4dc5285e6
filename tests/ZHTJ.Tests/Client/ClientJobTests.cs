/*
 * Drives the client's screens against the seeded test database the way a user would: the message
 * list with its detail form and context menu, the toolbars of four screens, and the data exchange
 * dialog exporting tasks to a .dat file and importing them back. The constructor resets the
 * exchange engine and seeds task 1 with one unit row and two reminder messages. Open, Click and
 * the other helpers used here are inherited. Exchange tests need the task tables registered in
 * Sys_TableDef and Sys_TableFieldDef, which ExportDialog does before it builds the dialog.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.AppClient.Module;
using GALBERIX.ZHTJ.AppClient.Module.Tasks;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.DataTree;
using RALVAZA.Windows.Entity;
using ZHTJ.Tests.Database;
using Xunit;

namespace ZHTJ.Tests.Client
{
    /// <summary>001 的数据交换窗体从主窗体打开后的作业</summary>
    public class ClientJobTests : ScreenTest
    {
        public ClientJobTests()
        {
            // 交换引擎是进程里的单例(连同表结构缓存)，每个测试像新启动的客户端一样从头建
            ZHTJ.Tests.Lib.ExchangeSeed.Reset();
            // 一个下级单位报上来的任务与发给本单位的两条催办消息(一条 IsLooked=0，一条为空)
            Seed.Exec("INSERT INTO tbTaskInfo (TaskInfoID, Title, TaskClassID, TaskStatusNum, SendTypeID, ManageOrganID, EndDate) VALUES (1, '土地调查年报', 1, 2, 1, 1, '2030-12-31')",
                 "INSERT INTO tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, AcceptOrganID, NextAcceptOrganID, AcceptStatusNum, OrganName) VALUES (1, 1, 2, 1, 1, 3, '示例省')",
                 "INSERT INTO tbTaskMsgDetailInfo VALUES (1, '请尽快填报', '2026-12-01'), (2, '再次催办', '2026-12-02')",
                 "INSERT INTO tbTaskMsgInfo VALUES (1, 1, 1, 2, 1, 0, NULL), (2, 1, 2, 2, 1, NULL, NULL)");
        }

        /// <summary>
        /// Finds the named control at any depth and returns the first DataGridView directly inside
        /// it. A missing name throws from the [0] index, and a container without a grid throws from
        /// First().
        /// </summary>
        private static DataGridView Grid(Control win, string name)
        {
            return win.Controls.Find(name, true)[0].Controls.OfType<DataGridView>().First();
        }

        [Fact]
        public void MessageListShowsUnreadAndAllOpensDetailAndMarksSelectedAndAllRead()
        {
            AbstractDataWindow win = Open<AbstractDataWindow>("102");
            Assert.Equal("MessageListForm", win.GetType().Name);
            DataGridView grid = Grid(win, "dataGridView1");
            // Both seeded messages count as unread, one with IsLooked 0 and one with IsLooked
            // null, so the first view lists 2 rows. After the detail form marks message 1 read,
            // the unread view drops to 1.
            Assert.Equal(2, grid.Rows.Count);
            DataRow first = ((DataRowView)grid.Rows[0].DataBoundItem).Row;
            Assert.Equal("土地调查年报", first["TaskTitle"]);

            // 详细信息：标记为已读
            using (MessageDetail detail = new MessageDetail(first))
            {
                Assert.Equal("请尽快填报", detail.Controls.Find("txtMsg", true)[0].Text);
                detail.Show();
                ((Button)detail.Controls.Find("btnRead", true)[0]).PerformClick();
                Assert.Equal(DialogResult.OK, detail.DialogResult);
            }
            // The read button also stores the reader: exactly one row must carry IsLooked 1 with
            // LookedUser 100001.
            Assert.Equal(1L, Convert.ToInt64(Seed.Scalar("SELECT COUNT(*) FROM tbTaskMsgInfo WHERE IsLooked = 1 AND LookedUser = 100001")));
            Click(win, "ViewUnreadMsg");
            Assert.Equal(1, grid.Rows.Count);
            Click(win, "ViewAllMsg");
            Assert.Equal(2, grid.Rows.Count);

            // 右键：选中的标为已读，再全部标为已读
            Click(win, "ViewUnreadMsg");
            grid.ClearSelection();
            // Only the one remaining unread row is selected, so marking the selection read leaves
            // the unread view empty.
            grid.Rows[0].Selected = true;
            ContextMenuStrip menu = win.Controls.Find("dataGridView1", true)[0].ContextMenuStrip;
            menu.Items["cmBtnMaskAsReadSelectedToolStripMenuItem"].PerformClick();
            Assert.Equal(0, grid.Rows.Count);
            // 全部标为已读只标本单位收到的消息：发给单位 3 的一条仍未读
            Seed.Exec("UPDATE tbTaskMsgInfo SET IsLooked = 0", "INSERT INTO tbTaskMsgInfo VALUES (3, 1, 2, 2, 3, 0, NULL)");
            menu.Items["cmBtnMaskAsReadToolStripMenuItem"].PerformClick();
            Assert.Equal(0, grid.Rows.Count);
            // Of the three rows now present, two become read; the third is the one for unit 3.
            Assert.Equal(2L, Convert.ToInt64(Seed.Scalar("SELECT COUNT(*) FROM tbTaskMsgInfo WHERE IsLooked = 1")));

            win.FindButtonByName("btnClose").PerformClick();
            Assert.True(win.IsDisposed || !win.Visible);
        }

        [Fact]
        public void ScreensOpenFromTheirEntriesWithEachToolbarButtonOnce()
        {
            Assert.NotNull(Open<AbstractDataWindow>("201").FindButtonByName("btnImport"));  // TaskImOnLine
            Assert.NotNull(Open<AbstractDataWindow>("202").FindButtonByName("btnConfirm")); // TaskExport
            foreach (string nav in new[] { "102", "201", "202", "402" })
            {
                // Spaces are removed before comparing, so texts that differ only by spacing count
                // as duplicates. The assert message lists the screen code and all its texts.
                string[] texts = Open<AbstractDataWindow>(nav).FunControlsParent.Items.OfType<ToolStripButton>().Select(b => b.Text.Replace(" ", "")).ToArray();
                Assert.True(texts.Distinct().Count() == texts.Length, nav + ": " + string.Join(",", texts));
            }
        }

        /// <summary>交换引擎按 Sys_TableDef/Sys_TableFieldDef 读写表；种子库里还没有任务表的这些行，按表结构补上</summary>
        private void RegisterExchangeTables(params string[] tables)
        {
            using (RALVAZA.Base.DataAccess.Database db = Seed.Open())
            {
                // Both counters are pre-incremented, so the first new table gets TABLE_ID 9001 and
                // its first column FIELD_ID 90001. Field IDs keep counting across tables.
                int tableID = 9000, fieldID = 90000;
                foreach (string t in tables)
                {
                    // A table that already has a Sys_TableDef row is left as it is and uses up no
                    // ID.
                    if (Convert.ToInt64(db.ExecuteScalar("SELECT COUNT(*) FROM Sys_TableDef WHERE TABLE_NAME = '" + t + "'")) > 0) continue;
                    tableID++;
                    db.ExecuteNonQuery(string.Format("INSERT INTO Sys_TableDef (TABLE_ID, TABLE_NAME, TABLE_DESC, TableClassID) VALUES ({0}, '{1}', '{1}', 1)", tableID, t));
                    foreach (DataRow c in db.ExecuteDataset("PRAGMA table_info(" + t + ")").Tables[0].Rows)
                    {
                        string type = c["type"].ToString().ToUpper();
                        // Declared types map to field codes by prefix: INTEGER gives I, DATE or
                        // DATETIME gives D, exactly REAL gives F, and anything else, such as TEXT,
                        // gives A.
                        string code = type.StartsWith("INT") ? "I" : type.StartsWith("DATE") ? "D" : type == "REAL" ? "F" : "A";
                        // Every field is registered with length 50 and precision 0. A key column
                        // gets FIELD_PK 1 and FIELD_ISNULL 0, and every other column gets the
                        // reverse.
                        db.ExecuteNonQuery(string.Format("INSERT INTO Sys_TableFieldDef (FIELD_ID, TABLE_ID, FIELD_NAME, FIELD_TYPE, FIELD_LEN, FIELD_PRE, FIELD_PK, FIELD_ISNULL, FIELD_DESC) VALUES ({0}, {1}, '{2}', '{3}', 50, 0, {4}, {5}, '{2}')",
                            ++fieldID, tableID, c["name"], code, Convert.ToInt32(c["pk"]) > 0 ? 1 : 0, Convert.ToInt32(c["pk"]) > 0 ? 0 : 1));
                    }
                }
            }
        }

        [Fact]
        public void TasksExportToADatFileAndImportOfflineNormalAndForced()
        {
            Answer = DialogResult.No;   // 导入完成后不转到待办箱：进度窗体由关闭按钮关掉
            string file = System.IO.Path.Combine(Seed.Folder, "1_任务定义.dat");
            FormDataUpdate export = ExportDialog(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.SelectTask_Class_TaskInfo_Data_ToFile, file);
            export._ExportData.Add(new GALBERIX.ZHTJ.Lib.Module.Tasks.TaskPack { TaskOrgID = "1", TaskInfoID = "1" });
            // The log that Run returns serves as the assert message, so a failed export shows the
            // exchange log.
            string log = Run(export);
            Assert.True(System.IO.File.Exists(file), log);

            // 删掉本地的任务，再从文件导入(非强制、强制)
            Seed.Exec("DELETE FROM tbTaskOrganInfo", "DELETE FROM tbTaskInfo", "DELETE FROM tbVersion WHERE TableName = 'TBTASKINFO'");
            FormDataUpdate import = new FormDataUpdate(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.LOCAL_Task_ImportUnForce);
            import._LocalFileName = file;
            log = Run(import);
            Assert.True("土地调查年报" == Convert.ToString(Seed.Scalar("SELECT Title FROM tbTaskInfo WHERE TaskInfoID = 1")), log);
            Assert.Contains("操作完成!转到待办箱查看您的最新待办信息吗?", Messages);
            Assert.Equal(2, Closed.Count);
            // The title is changed so that the forced import below must overwrite the existing row
            // with the file's title.
            Seed.Exec("UPDATE tbTaskInfo SET Title = '改过的标题'");
            // 强制导入，完成后答“是”：进度窗体关闭，待办箱打开，主窗体可用(未被模态窗体禁用)
            Answer = DialogResult.Yes;
            // A shown main form owns the modal dialog. This lets the test see the to-do screen
            // open as its active MDI child and check that the main window is enabled again.
            Main = new FormMain();
            Main.Show();
            using (FormDataUpdate force = new FormDataUpdate(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.LOCAL_Task_ImportForce))
            {
                force._LocalFileName = file;
                force.ShowDialog(Main);
                Assert.True("土地调查年报" == Convert.ToString(Seed.Scalar("SELECT Title FROM tbTaskInfo WHERE TaskInfoID = 1")), force.txtLogs.Text);
            }
            Assert.Equal("TaskImport", Main.ActiveMdiChild.GetType().Name);
            // Reads the enabled state of the main window's handle through the internal XplatUI
            // class of the Windows Forms assembly, found by reflection.
            Assert.True((bool)typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("IsEnabled", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(null, new object[] { Main.Handle }));
        }

        private FormDataUpdate ExportDialog(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType type, string file)
        {
            // Both export tests need these eight task tables in the table definitions, and a
            // TBTASKINFO version row for task 1, before the dialog is built.
            RegisterExchangeTables("tbTaskClass", "tbTaskInfo", "tbTaskOrganInfo", "tbTaskOrganFormInfo", "tbTaskFormInfo", "tbRecordFieldRelation", "tbTableFieldRelation", "tbVersion");
            Seed.Exec("INSERT INTO tbVersion VALUES (2, 'TBTASKINFO', 1, 1, NULL)");
            FormDataUpdate dlg = new FormDataUpdate(type);
            dlg._LocalFileName = file;
            return dlg;
        }

        [Fact]
        public void ExportByClientConfigFileWritesTheTasksTheConfigAsksFor()
        {
            // 客户端配置文件：下级要的任务(任务 1)，与交换包同一格式
            GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage config = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage(new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo { OrgID = "1", UserID = "100001" });
            config.DataType = GALBERIX.ZHTJ.Lib.Controller.DataUpdate.UpdateHandle.Data.CommonEnumer.DataType.GetTaskData;
            config.Tasks.Add("1", 1);
            string cfg = System.IO.Path.Combine(Seed.Folder, "client.dat"), file = System.IO.Path.Combine(Seed.Folder, "out.dat");
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, config);
            // The config is binary-serialized and then compressed with ZipTool. The exported file
            // is read below by reversing the same two steps.
            System.IO.File.WriteAllBytes(cfg, RALVAZA.Tools.ZipLib.ZipTool.CompressBytes(ms.ToArray()));
            FormDataUpdate export = ExportDialog(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.UserConf_Class_TaskInfo_Data_ToFile, file);
            export._ConfigFileName = cfg;
            string log = Run(export);
            Assert.True(System.IO.File.Exists(file), log);
            var package = (GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter()
                .Deserialize(new System.IO.MemoryStream(RALVAZA.Tools.ZipLib.ZipTool.DecompressBytes(System.IO.File.ReadAllBytes(file))));
            // The lookup uses the upper-case names TBTASKINFO and TITLE and takes the first data
            // row of the table.
            Assert.Equal("土地调查年报", package.Tables["TBTASKINFO"].DataRows.Values.First().ValueLst["TITLE"]);
        }
    }
}
