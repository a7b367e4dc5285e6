using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using GALBERIX.ZHTJ.Lib.Module.Tasks;
using Xunit;

namespace ZHTJ.Tests.Web
{
    /// <summary>联网导入与发送任务：FormDataUpdate → DataUpdateModule（WebClient）/ CustomDataUpMoudle → DataUpdateServer.asmx → 服务端的数据交换模块</summary>
    [Collection("LoginUser")]
    public class ImportTests
    {

        private static int Tasks(Online online)
        {
            using (var db = online.Client.Open())
                return Convert.ToInt32(db.ExecuteScalar("select count(*) from tbTaskInfo where TaskInfoID = 100001"));
        }

        [Fact]
        public void OnlineImportAuto_PublishedTaskArrives()
        {
            using (Online online = Online.LoggedIn())
            {
                string log = Dialogs.Run(EDataOperaType.WebDataImportAuto, null, null);
                Assert.Contains("更新完毕", log);
                Assert.Equal(1, Tasks(online));
                // 上级(机构 1)发布给示例省的任务进了它的待办箱（需要我填报的任务，导航 37）
                int todo;
                using (var db = online.Client.Open()) TaskListManage.GetDataCount(db, online.User, "37", "", "", out todo);
                Assert.Equal(1, todo);
            }
        }

        [Fact]
        public void UpdatePrompt_FetchBoth_LoginTimeUpdateBringsTasksThenReminders()
        {
            using (Online online = Online.LoggedIn())
            {
                // 登录后的提示（默认“同时获取”）按下“获取更新”
                OptionForm prompt = new OptionForm();
                prompt.Shown += delegate { ((Button)Dialogs.Field(prompt, "button2")).PerformClick(); };
                Assert.Equal(DialogResult.OK, prompt.ShowDialog());
                Assert.Equal(EDataOperaType.Login, prompt.m_OPType);
                Dialogs.Run(prompt.m_OPType, null, null);
                Assert.Equal(1, Tasks(online));
                using (var db = online.Client.Open())
                    Assert.Equal(1, Convert.ToInt32(db.ExecuteScalar("select count(*) from tbTaskMsgInfo where ReceiveManageOrganID = 2")));
            }
        }

        [Fact]
        public void OnlineImportSelected_ListsThePublishedTaskAndImportsIt()
        {
            using (Online online = Online.LoggedIn())
            {
                List<string> seen = new List<string>();
                Dialogs.Run(EDataOperaType.WebDataImport, null, seen);
                Assert.Contains(seen, s => s.Contains("已成功获取任务列表"));
                Assert.Equal(1, Tasks(online));
            }
        }

        [Fact]
        public void SendTaskAndTaskData_ToTheServer()
        {
            using (Online online = Online.LoggedIn())
            {
                Dialogs.Run(EDataOperaType.WebDataImportAuto, null, null);
                Assert.Equal(1, Tasks(online));
                foreach (EDataOperaType op in new[] { EDataOperaType.FileExportTask, EDataOperaType.FileExportTaskData })
                {
                    List<string> seen = new List<string>();
                    string log = Dialogs.Run(op, f => f._ExportData = new ArrayList { new TaskPack { TaskOrgID = "2", TaskInfoID = "100001" } }, seen);
                    Assert.DoesNotContain("异常", log);
                    Assert.DoesNotContain("失败", log);
                    Assert.Contains(seen, s => s.Contains("操作完成"));
                }
            }
        }
    }
}
