using System;
using System.Collections;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using RALVAZA.Windows.Event;
using Xunit;
using FormDataUpdate = GALBERIX.ZHTJ.AppClient.Module.FormDataUpdate;

namespace ZHTJ.Tests.Web
{
    /// <summary>联网导入与发送任务：FormDataUpdate → DataUpdateModule（WebClient）/ CustomDataUpMoudle → DataUpdateServer.asmx → 服务端的数据交换模块</summary>
    [Collection("LoginUser")]
    public class ImportTests
    {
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
                log = online.Run(new FormDataUpdate(EDataOperaType.WebDataImportAuto));
                Assert.Equal(1, Tasks(online));
                Assert.Contains("更新完毕", log);
            }
        }

        [Fact]
        public void UpdatePromptOfTheMainWindowBringsTasksAndRemindersAndTheToolbarEventOpensTheToDoBox()
        {
            using (Online online = Online.LoggedIn())
            using (FormMain main = new FormMain())
            {
                DialogDriver.RegisterWindows();
                // 联网登录后主窗体显示时提示获取更新(默认“同时获取”)：按“获取更新”，进度窗体做完后关掉
                main.Show();
                DialogDriver.Wait(() => online.Closed.Count > 0);
                Assert.Equal(1, Tasks(online));
                Assert.Equal(1, Convert.ToInt32(online.Client.Scalar("select count(*) from tbTaskMsgInfo where ReceiveManageOrganID = 2")));
                // 数据更新后转到待办箱
                CommonEventCenter.SendEventToToolBar(this, new CommonEventArgs(null));
                Assert.Equal("TaskImport", main.ActiveMdiChild.GetType().Name);
            }
        }

        [Fact]
        public void OnlineImportSelected_ListsThePublishedTaskAndImportsIt()
        {
            using (Online online = Online.LoggedIn())
            {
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
                foreach (EDataOperaType op in new[] { EDataOperaType.FileExportTask, EDataOperaType.FileExportTaskData })
                {
                    online.Messages.Clear();
                    string log = online.Run(new FormDataUpdate(op) { _ExportData = new ArrayList { new TaskPack { TaskOrgID = "2", TaskInfoID = "100001" } } });
                    Assert.DoesNotContain("异常", log);
                    Assert.DoesNotContain("失败", log);
                    Assert.Contains("操作完成!", online.Messages);
                }
            }
        }
    }
}
