/*
 * Drives the client's online import and send operations end to end against a locally started web
 * server. Each test opens an Online session that logs in the seed user and tears everything down
 * on dispose. Results are checked in three ways: the log text returned by Online.Run, the message
 * boxes captured in Online.Messages, and direct queries against the client and server databases.
 * The second test also shows the main window and answers its update prompt. It then fills a unit's
 * form from the to-do box and sends it with the task export window before reading the server-side
 * rows.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using RALVAZA.Windows.DataTree;
using Xunit;
using FormDataUpdate = GALBERIX.ZHTJ.AppClient.Module.FormDataUpdate;
using TaskExport = GALBERIX.ZHTJ.AppClient.Module.TaskManage.TaskExport;

namespace ZHTJ.Tests.Web
{
    /// <summary>联网导入与发送任务：FormDataUpdate → DataUpdateModule（WebClient）/ CustomDataUpMoudle → DataUpdateServer.asmx → 服务端的数据交换模块</summary>
    [Collection("LoginUser")]
    public class ImportTests
    {
        /// <summary>
        /// Counts the client's rows for the published task 100001; every test here expects exactly
        /// 1 after an import.
        /// </summary>
        private static int Tasks(Online online)
        {
            return Convert.ToInt32(online.Client.Scalar("select count(*) from tbTaskInfo where TaskInfoID = 100001"));
        }

        [Fact]
        public void OnlineImportAuto_PublishedTaskArrives()
        {
            using (Online online = Online.LoggedIn())
            {
                online.Answer = System.Windows.Forms.DialogResult.Yes;   // 操作完成!转到待办箱…：是(进度窗体自行关闭)
                string log = online.Run(new FormDataUpdate(EDataOperaType.WebDataImportAuto));
                Assert.Contains("更新完毕", log);
                Assert.Equal(1, Tasks(online));
                // 上级(机构 1)发布给示例省的任务进了它的待办箱（需要我填报的任务，导航 37）
                int todo;
                using (var db = online.Client.Open()) TaskListManage.GetDataCount(db, online.User, "37", "", "", out todo);
                Assert.Equal(1, todo);

                // 同一次运行里再次导入
                online.Client.Exec("delete from tbTaskInfo where TaskInfoID = 100001");
                // Deleting the local row and importing again in the same process checks that a
                // second import brings back exactly one row and still logs completion.
                log = online.Run(new FormDataUpdate(EDataOperaType.WebDataImportAuto));
                Assert.Equal(1, Tasks(online));
                Assert.Contains("更新完毕", log);
            }
        }

        [Fact]
        public void UpdatePromptBringsTasksAndReminders_ImportGoesToTheToDoBox_AUnitFilledThereAndSentWith202ReachesTheServer()
        {
            using (Online online = Online.LoggedIn())
            using (FormMain main = new FormMain())
            {
                // Registration comes before main.Show, since showing the main window raises the
                // update prompt that the driver has to answer.
                DialogDriver.RegisterWindows();
                // 联网登录后主窗体显示时提示获取更新(默认“同时获取”)：按“获取更新”，进度窗体做完后关掉
                main.Show();
                // Blocks until at least one dialog has closed, that is, until the progress window
                // is done; only then are the task and its reminder in the client database.
                DialogDriver.Wait(() => online.Closed.Count > 0);
                Assert.Equal(1, Tasks(online));
                // Besides the task, the update brings one reminder addressed to organ 2, which
                // LoginTests shows is the logged-in user's organ.
                Assert.Equal(1, Convert.ToInt32(online.Client.Scalar("select count(*) from tbTaskMsgInfo where ReceiveManageOrganID = 2")));
                // 任务导入(201)联网自动获取，做完后“转到待办箱…？”答“是”；在待办箱里双击示例市(示例省接收)的单位，在其表单里录入两条记录(耕地 20、30，林地 50)
                online.Answer = DialogResult.Yes;
                online.Run(new FormDataUpdate(EDataOperaType.WebDataImportAuto));
                // After the Yes answer, the to-do box is the active MDI child, identified by its
                // runtime type name.
                Form todo = main.ActiveMdiChild;
                Assert.Equal("TaskImport", todo.GetType().Name);
                string[] areaA = { "20", "30" };
                int saved = 0;
                // OnDialog sees each dialog as it opens and claims only AddFormRecord forms. The
                // form's Tag holds the record index it was filled for, so a repeated callback for
                // the same index returns early instead of entering values twice. Values are set
                // through BeginInvoke so they run once the dialog's message loop is going, and
                // then btnSave_Click is invoked directly.
                online.OnDialog = f =>
                {
                    if (!(f is AddFormRecord) || Equals(f.Tag, saved)) return f is AddFormRecord;
                    f.Tag = saved;
                    f.BeginInvoke((Action)delegate
                    {
                        f.Controls.Find("AreaA", true)[0].Text = areaA[saved];
                        f.Controls.Find("AreaB", true)[0].Text = "50";
                        // Worked: after the first save, saved is 1 < 2, so the continue prompt
                        // gets Yes and a second record with AreaA 30 follows; after the second
                        // save, saved is 2, the answer is No and entry stops.
                        online.Answer = ++saved < areaA.Length ? DialogResult.Yes : DialogResult.No;   // 保存成功，是否继续录入下一条记录？
                        DialogDriver.Call(f, "btnSave_Click", f, EventArgs.Empty);
                    });
                    return true;
                };
                Control list = todo.Controls.Find("devgrcTaskList", true)[0];
                // Invoking the protected OnDoubleClick through reflection opens the selected
                // unit's form, which the OnDialog handler above then fills.
                DialogDriver.Call(list, "OnDoubleClick", EventArgs.Empty);
                // 逐级上报：待上报，下一接收单位为示例省的上级(部)
                Assert.Equal("4 1", online.Client.Scalar("select AcceptStatusNum || ' ' || NextAcceptOrganID from tbTaskOrganInfo where DeclareOrganID = 3"));

                // 任务导出(202)发送到网络服务器(“是否继续？”答“是”)：服务端(部)接收了该单位，数据行经服务端的单位报表连上，消息给部
                online.Answer = DialogResult.Yes;
                // Finds navigation node 202 anywhere under tvNav and opens its window through
                // OpenDataWindow, which here returns the task export window.
                TaskExport export = (TaskExport)main.OpenDataWindow((DataClassTreeNode)((TreeView)main.Controls.Find("tvNav", true)[0]).Nodes.Find("202", true)[0]);
                // The continue prompt raised by the confirm button takes the Yes set just above,
                // so the send has finished before the server database is queried.
                DialogDriver.Field<ToolStripButton>(export, "btnConfirm").PerformClick();
                using (var db = online.OpenServer())
                {
                    // Worked: the two records give count 2 and sum(AreaA) 20+30 = 50.0, and
                    // sum(AreaTotal) 150.0 matches (20+50)+(30+50). The leading "2 1 1" are the
                    // server's accept status, accepting organ and next accepting organ for the
                    // unit declared by organ 3. Rows are reached through the form storage key and
                    // then the task-organ row.
                    Assert.Equal("2 1 1 2 50.0 150.0", db.ExecuteScalar("select o.AcceptStatusNum || ' ' || o.AcceptOrganID || ' ' || o.NextAcceptOrganID || ' ' || count(*) || ' ' || sum(l.AreaA) || ' ' || sum(l.AreaTotal)"
                        + " from (tbLandSurvey l inner join tbTaskOrganFormInfo f on l.FieldFKID = f.TaskFormStorePKID) inner join tbTaskOrganInfo o on f.TaskOrganID = o.TaskOrganID where o.DeclareOrganID = 3 group by o.TaskOrganID"));
                    // The server also stores a message for organ 1 whose detail text names the
                    // reporting city unit.
                    Assert.Contains("向您上报了示例市国土资源局填报的任务", db.ExecuteScalar("select TaskMsgInfo from tbTaskMsgInfo inner join tbTaskMsgDetailInfo on tbTaskMsgInfo.TaskMsgDetailNum = tbTaskMsgDetailInfo.TaskMsgDetailNum where ReceiveManageOrganID = 1").ToString());
                }
            }
        }

        [Fact]
        public void OnlineImportSelected_ListsThePublishedTaskAndImportsIt()
        {
            using (Online online = Online.LoggedIn())
            {
                // Plain WebDataImport first fetches the task list and shows the selection message;
                // the test makes no choice of its own, yet one task row ends up locally.
                online.Run(new FormDataUpdate(EDataOperaType.WebDataImport));
                Assert.Contains("已成功获取任务列表，请选择要导入本地的任务", online.Messages);
                Assert.Equal(1, Tasks(online));
            }
        }

        [Fact]
        public void SendTaskAndTaskData_ToTheServer()
        {
            using (Online online = Online.LoggedIn())
            {
                online.Run(new FormDataUpdate(EDataOperaType.WebDataImportAuto));
                Assert.Equal(1, Tasks(online));
                // Both export kinds run with the same package, organ 2 and task 100001. Messages
                // is cleared on each pass, so "操作完成!" must come from that pass.
                foreach (EDataOperaType op in new[] { EDataOperaType.FileExportTask, EDataOperaType.FileExportTaskData })
                {
                    online.Messages.Clear();
                    // _ExportData hands the package list straight to FormDataUpdate in place of a
                    // user's choice.
                    string log = online.Run(new FormDataUpdate(op) { _ExportData = new ArrayList { new TaskPack { TaskOrgID = "2", TaskInfoID = "100001" } } });
                    Assert.DoesNotContain("异常", log);
                    Assert.DoesNotContain("失败", log);
                    Assert.Contains("操作完成!", online.Messages);
                }
            }
        }
    }
}
