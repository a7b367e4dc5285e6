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
    [Collection("LoginUser")]
    public class ClientJobTests : IDisposable
    {
        private readonly SeededDatabase m_Db = new SeededDatabase();
        private readonly WinUser m_User = LoginUser.CreateInstance();

        public ClientJobTests()
        {
            m_User.DbConnString = m_Db.ConnString;
            m_User.ServerIP = "127.0.0.1:1";
            m_User.ServerProxy = "";
            m_User.UserPermission = new System.Collections.Hashtable();
            string msg;
            Assert.True(FormLogin.Login(m_User, "1100001", "123456", out msg), msg);
            var cache = (System.Collections.Generic.Dictionary<string, Type>)typeof(RALVAZA.Base.AssemblyTool)
                .GetField("typeCache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            foreach (Type t in new[] { typeof(FormMain), typeof(GALBERIX.ZHTJ.Lib.Module.TaskQuery.frmQueryResult), typeof(AbstractDataWindow) }.SelectMany(t => t.Assembly.GetTypes()).Where(t => typeof(AbstractDataWindow).IsAssignableFrom(t)))
                cache[t.FullName] = t;
            // 交换引擎是进程里的单例(连同表结构缓存)，每个测试像新启动的客户端一样从头建
            typeof(GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DataUpdateModule).GetField("singleMoudle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            GALBERIX.ZHTJ.Lib.Controller.DataUpdate.DataUpdateModule.RemoteClearSysTablesCache();
            // 一个下级单位报上来的任务与发给本单位的两条催办消息(一条 IsLooked=0，一条为空)
            Exec("INSERT INTO tbTaskInfo (TaskInfoID, Title, TaskClassID, TaskStatusNum, SendTypeID, ManageOrganID, EndDate) VALUES (1, '土地调查年报', 1, 2, 1, 1, '2030-12-31')",
                 "INSERT INTO tbTaskOrganInfo (TaskOrganID, TaskInfoID, DeclareOrganID, AcceptOrganID, NextAcceptOrganID, AcceptStatusNum, OrganName) VALUES (1, 1, 2, 1, 1, 3, '示例省')",
                 "INSERT INTO tbTaskMsgDetailInfo VALUES (1, '请尽快填报', '2026-12-01'), (2, '再次催办', '2026-12-02')",
                 "INSERT INTO tbTaskMsgInfo VALUES (1, 1, 1, 2, 1, 0, NULL), (2, 1, 2, 2, 1, NULL, NULL)");
        }

        public void Dispose() { m_Db.Dispose(); }

        private void Exec(params string[] sqls)
        {
            using (RALVAZA.Base.DataAccess.Database db = m_Db.Open())
                foreach (string sql in sqls) db.ExecuteNonQuery(sql);
        }

        private object Scalar(string sql)
        {
            using (RALVAZA.Base.DataAccess.Database db = m_Db.Open()) return db.ExecuteScalar(sql);
        }

        private static AbstractDataWindow Open(FormMain main, string navID)
        {
            DataClassTree tree = (DataClassTree)main.Controls.Find("tvNav", true)[0];
            return main.OpenDataWindow((DataClassTreeNode)tree.Nodes.Find(navID, true)[0]);
        }

        private static void Click(AbstractDataWindow win, string name)
        {
            win.OnFunControlClickEvent(win.FindButtonByName(name), EventArgs.Empty);
        }

        private static DataGridView Grid(Control win, string name)
        {
            return win.Controls.Find(name, true)[0].Controls.OfType<DataGridView>().First();
        }

        [Fact]
        public void MessageListShowsUnreadAndAllOpensDetailAndMarksSelectedAndAllRead()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                AbstractDataWindow win = Open(main, "102");
                Assert.Equal("MessageListForm", win.GetType().Name);
                DataGridView grid = Grid(win, "dataGridView1");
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
                Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM tbTaskMsgInfo WHERE IsLooked = 1 AND LookedUser = 100001")));
                Click(win, "ViewUnreadMsg");
                Assert.Equal(1, grid.Rows.Count);
                Click(win, "ViewAllMsg");
                Assert.Equal(2, grid.Rows.Count);

                // 右键：选中的标为已读，再全部标为已读
                Click(win, "ViewUnreadMsg");
                grid.ClearSelection();
                grid.Rows[0].Selected = true;
                ContextMenuStrip menu = win.Controls.Find("dataGridView1", true)[0].ContextMenuStrip;
                menu.Items["cmBtnMaskAsReadSelectedToolStripMenuItem"].PerformClick();
                Assert.Equal(0, grid.Rows.Count);
                Exec("UPDATE tbTaskMsgInfo SET IsLooked = 0");
                menu.Items["cmBtnMaskAsReadToolStripMenuItem"].PerformClick();
                Assert.Equal(0, grid.Rows.Count);
                Assert.Equal(2L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM tbTaskMsgInfo WHERE IsLooked = 1")));

                win.FindButtonByName("btnClose").PerformClick();
                Assert.True(win.IsDisposed || !win.Visible);
            }
        }

        [Fact]
        public void ScreensOpenFromTheirEntriesWithEachToolbarButtonOnce()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                Assert.NotNull(Open(main, "201").FindButtonByName("btnImport"));  // TaskImOnLine
                Assert.NotNull(Open(main, "202").FindButtonByName("btnConfirm")); // TaskExport
                foreach (string nav in new[] { "102", "201", "202", "402" })
                {
                    string[] texts = Open(main, nav).FunControlsParent.Items.OfType<ToolStripButton>().Select(b => b.Text.Replace(" ", "")).ToArray();
                    Assert.True(texts.Distinct().Count() == texts.Length, nav + ": " + string.Join(",", texts));
                }
            }
        }

        [Fact]
        public void WithTheServerUpTheUpdatePromptFollowsAndTheToolbarEventOpensTheToDoBox()
        {
            m_User.NetConnect = true;   // 登录时 CheckNetConnect 得到服务器应答；这里服务器随即不可用
            using (DialogDriver driver = new DialogDriver())
            using (FormMain main = new FormMain())
            {
                main.Show();
                for (int i = 0; i < 100 && driver.ClosedProgress.Count == 0; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
                Assert.Contains("OptionForm", driver.Seen);
                Assert.Single(driver.ClosedProgress);
                Assert.Contains("服务器正忙，请稍后重试", driver.Messages);

                RALVAZA.Windows.Event.CommonEventCenter.SendEventToToolBar(this, new RALVAZA.Windows.Event.CommonEventArgs(null));
                Assert.Equal("TaskImport", main.ActiveMdiChild.GetType().Name);
            }
        }

        [Fact]
        public void TaskListWindowListsTheTasksToFillIn()
        {
            using (FormMain main = new FormMain())
            {
                main.Show();
                AbstractDataWindow win = Open(main, "37");
                Assert.Equal("TaskImport", win.GetType().Name);
                DataGridView grid = Grid(win, "devgrcTaskList");
                Assert.True(grid.Visible);
                Assert.Equal(1, grid.Rows.Count);
                Assert.NotNull(win.FindButtonByName("btnUploadMsg"));
            }
        }

        /// <summary>交换引擎按 Sys_TableDef/Sys_TableFieldDef 读写表；种子库里还没有任务表的这些行，按表结构补上</summary>
        private void RegisterExchangeTables(params string[] tables)
        {
            using (RALVAZA.Base.DataAccess.Database db = m_Db.Open())
            {
                int tableID = 9000, fieldID = 90000;
                foreach (string t in tables)
                {
                    if (Convert.ToInt64(db.ExecuteScalar("SELECT COUNT(*) FROM Sys_TableDef WHERE TABLE_NAME = '" + t + "'")) > 0) continue;
                    tableID++;
                    db.ExecuteNonQuery(string.Format("INSERT INTO Sys_TableDef (TABLE_ID, TABLE_NAME, TABLE_DESC, TableClassID) VALUES ({0}, '{1}', '{1}', 1)", tableID, t));
                    foreach (DataRow c in db.ExecuteDataset("PRAGMA table_info(" + t + ")").Tables[0].Rows)
                    {
                        string type = c["type"].ToString().ToUpper();
                        string code = type.StartsWith("INT") ? "I" : type.StartsWith("DATE") ? "D" : type == "REAL" ? "F" : "A";
                        db.ExecuteNonQuery(string.Format("INSERT INTO Sys_TableFieldDef (FIELD_ID, TABLE_ID, FIELD_NAME, FIELD_TYPE, FIELD_LEN, FIELD_PRE, FIELD_PK, FIELD_ISNULL, FIELD_DESC) VALUES ({0}, {1}, '{2}', '{3}', 50, 0, {4}, {5}, '{2}')",
                            ++fieldID, tableID, c["name"], code, Convert.ToInt32(c["pk"]) > 0 ? 1 : 0, Convert.ToInt32(c["pk"]) > 0 ? 0 : 1));
                    }
                }
            }
        }

        private static string RunProgress(FormDataUpdate dlg, DialogDriver driver)
        {
            using (dlg)
            {
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                Assert.Contains(dlg, driver.ClosedProgress);
                return dlg.txtLogs.Text;
            }
        }

        [Fact]
        public void TasksExportToADatFileAndImportOfflineNormalAndForced()
        {
            string file = System.IO.Path.Combine(m_Db.Folder, "1_任务定义.dat");
            using (DialogDriver driver = new DialogDriver())
            {
                FormDataUpdate export = ExportDialog(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.SelectTask_Class_TaskInfo_Data_ToFile, file);
                export._ExportData.Add(new GALBERIX.ZHTJ.Lib.Module.Tasks.TaskPack { TaskOrgID = "1", TaskInfoID = "1" });
                string log = RunProgress(export, driver);
                Assert.True(System.IO.File.Exists(file), log);

                // 删掉本地的任务，再从文件导入(非强制、强制)
                Exec("DELETE FROM tbTaskOrganInfo", "DELETE FROM tbTaskInfo", "DELETE FROM tbVersion WHERE TableName = 'TBTASKINFO'");
                FormDataUpdate import = new FormDataUpdate(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.LOCAL_Task_ImportUnForce);
                import._LocalFileName = file;
                log = RunProgress(import, driver);
                Assert.True("土地调查年报" == Convert.ToString(Scalar("SELECT Title FROM tbTaskInfo WHERE TaskInfoID = 1")), log);
                Assert.Contains("操作完成!转到待办箱查看您的最新待办信息吗?", driver.Messages);
                Exec("UPDATE tbTaskInfo SET Title = '改过的标题'");
                // 强制导入，完成后答“是”：进度窗体关闭，待办箱打开，主窗体可用(未被模态窗体禁用)
                driver.Answer = DialogResult.Yes;
                using (FormMain main = new FormMain())
                using (FormDataUpdate force = new FormDataUpdate(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.LOCAL_Task_ImportForce))
                {
                    main.Show();
                    force._LocalFileName = file;
                    force.ShowDialog(main);
                    Assert.True("土地调查年报" == Convert.ToString(Scalar("SELECT Title FROM tbTaskInfo WHERE TaskInfoID = 1")), force.txtLogs.Text);
                    Assert.Equal("TaskImport", main.ActiveMdiChild.GetType().Name);
                    Assert.True((bool)typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("IsEnabled", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(null, new object[] { main.Handle }));
                }
            }
        }

        private static GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage ReadPackage(string file)
        {
            return (GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter()
                .Deserialize(new System.IO.MemoryStream(RALVAZA.Tools.ZipLib.ZipTool.DecompressBytes(System.IO.File.ReadAllBytes(file))));
        }

        private FormDataUpdate ExportDialog(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType type, string file)
        {
            RegisterExchangeTables("tbTaskClass", "tbTaskInfo", "tbTaskOrganInfo", "tbTaskOrganFormInfo", "tbTaskFormInfo", "tbRecordFieldRelation", "tbTableFieldRelation", "tbVersion");
            Exec("INSERT INTO tbVersion VALUES (2, 'TBTASKINFO', 1, 1, NULL)");
            FormDataUpdate dlg = new FormDataUpdate(type);
            dlg._LocalFileName = file;
            return dlg;
        }

        [Fact]
        public void TaskDataExportsToADatFile()
        {
            string file = System.IO.Path.Combine(m_Db.Folder, "1_任务数据.dat");
            using (DialogDriver driver = new DialogDriver())
            {
                FormDataUpdate export = ExportDialog(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.SelectTask_Class_TaskData_ToFile, file);
                export._ExportData.Add(new GALBERIX.ZHTJ.Lib.Module.Tasks.TaskPack { TaskOrgID = "1", TaskInfoID = "1" });
                string log = RunProgress(export, driver);
                Assert.True(System.IO.File.Exists(file), log);
                Assert.Equal(1, ReadPackage(file).Tables["TBTASKINFO"].DataRows.Count);
            }
        }

        [Fact]
        public void ExportByClientConfigFileWritesTheTasksTheConfigAsksFor()
        {
            // 客户端配置文件：下级要的任务(任务 1)，与交换包同一格式
            GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage config = new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.DataPackage(new GALBERIX.ZHTJ.Lib.Entity.DataUpdate.ClientInfo { OrgID = "1", UserID = "100001" });
            config.DataType = GALBERIX.ZHTJ.Lib.Controller.DataUpdate.UpdateHandle.Data.CommonEnumer.DataType.GetTaskData;
            config.Tasks.Add("1", 1);
            string cfg = System.IO.Path.Combine(m_Db.Folder, "client.dat"), file = System.IO.Path.Combine(m_Db.Folder, "out.dat");
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(ms, config);
            System.IO.File.WriteAllBytes(cfg, RALVAZA.Tools.ZipLib.ZipTool.CompressBytes(ms.ToArray()));
            using (DialogDriver driver = new DialogDriver())
            {
                FormDataUpdate export = ExportDialog(GALBERIX.ZHTJ.Lib.Constant.EDataOperaType.UserConf_Class_TaskInfo_Data_ToFile, file);
                export._ConfigFileName = cfg;
                string log = RunProgress(export, driver);
                Assert.True(System.IO.File.Exists(file), log);
                Assert.Equal("土地调查年报", ReadPackage(file).Tables["TBTASKINFO"].DataRows.Values.First().ValueLst["TITLE"]);
            }
        }
    }
}
