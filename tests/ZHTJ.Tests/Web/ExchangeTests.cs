/*
 * Runs the client's online exchanges end to end. Online.LoggedIn provides a running server and a
 * logged-in client database. Each FormDataUpdate run performs one operation and returns its log.
 * The tests cover downloading reminders once, uploading a new reminder and marking it as sent,
 * refusing a wrong key serial for both reminders and data packages, and the messages shown when
 * the server is stopped.
 */
using System;
using System.Data;
using GALBERIX.ZHTJ.AppClient.Module;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.Lib.Manager.Tasks;
using Xunit;

namespace ZHTJ.Tests.Web
{
    /// <summary>应用端的联网数据交换：进度窗体 FormDataUpdate → CustomDataUpMoudle / WebClient → DataUpdateServer.asmx</summary>
    [Collection("LoginUser")]
    public class ExchangeTests
    {
        [Fact]
        public void DownloadReminders_ArriveInTheClientDatabase_Once()
        {
            using (Online online = Online.LoggedIn())
            {
                // The first import fetches the reminder addressed to organ 2. Joined with its
                // detail row, it must carry the expected text and urgent number 100001.
                string log = online.Run(new FormDataUpdate(EDataOperaType.OnLineMSGImport));
                Assert.Contains("导入成功", log);
                DataRow r = online.Client.Query("select * from tbTaskMsgInfo inner join tbTaskMsgDetailInfo on tbTaskMsgInfo.TaskMsgDetailNum = tbTaskMsgDetailInfo.TaskMsgDetailNum where ReceiveManageOrganID = 2").Rows[0];
                Assert.Equal("请于截止日期前完成本年度统计任务的填报并上报。", r["TaskMsgInfo"]);
                Assert.Equal(100001, Convert.ToInt32(r["UrgentMsgNum"]));
                // 本地已有的消息编号随请求送上，服务器不再给
                log = online.Run(new FormDataUpdate(EDataOperaType.OnLineMSGImport));
                // The second run reports no newer messages and the local count stays at one, so
                // the reminder was not duplicated.
                Assert.Contains("没有最新的消息", log);
                Assert.Equal(1, Convert.ToInt32(online.Client.Scalar("select count(*) from tbTaskMsgInfo")));
            }
        }

        /// <summary>本单位(2)发给示例市(3)的一条未上传的催办消息</summary>
        static void SaveReminderToUnit3(Online online)
        {
            using (var db = online.Client.Open())
            {
                string detail = "";
                // SaveTaskMsgDetailInfo returns the new detail number through the ref argument.
                // SaveTaskMsgInfo then links that number to a message from organ 2 to organ 3
                // under user 100002.
                Assert.True(TaskDataManage.SaveTaskMsgDetailInfo(db, "请尽快上报示例市的数据。", ref detail));
                Assert.True(TaskDataManage.SaveTaskMsgInfo(db, "100002", detail, "2", "3"));
            }
        }

        [Fact]
        public void UploadReminders_ArriveInTheServerDatabase()
        {
            using (Online online = Online.LoggedIn())
            {
                SaveReminderToUnit3(online);
                // After the upload, the server database holds the text under receiving organ 3.
                online.Run(new FormDataUpdate(EDataOperaType.OnLineMSGUpLoad));
                Assert.Contains("操作完成!", online.Messages);
                using (var db = online.OpenServer())
                    Assert.Equal("请尽快上报示例市的数据。", db.ExecuteScalar("select TaskMsgInfo from tbTaskMsgInfo inner join tbTaskMsgDetailInfo on tbTaskMsgInfo.TaskMsgDetailNum = tbTaskMsgDetailInfo.TaskMsgDetailNum where ReceiveManageOrganID = 3"));
                // 上传过的消息在本地标记为已上传（LookedUser = -1），不再上传
                Assert.Equal(-1, Convert.ToInt32(online.Client.Scalar("select LookedUser from tbTaskMsgInfo where ReceiveManageOrganID = 3")));
            }
        }

        [Fact]
        public void WrongKeySerial_IsRefusedWithTheServersReason()
        {
            using (Online online = Online.LoggedIn())
            {
                // A key serial that does not match the user makes the server refuse the request,
                // and its reason appears in the client log.
                online.User.KeySerialNum = "YWYYYWYNYYW";
                string log = online.Run(new FormDataUpdate(EDataOperaType.OnLineMSGImport));
                Assert.Contains("用户名称或者序列号输入有误。", log);
                Assert.Equal(0, Convert.ToInt32(online.Client.Scalar("select count(*) from tbTaskMsgInfo")));
                // 数据包交换（WebClient → DataUpdate2）同样被拒绝，任务不导入
                log = online.Run(new FormDataUpdate(EDataOperaType.WebDataImportAuto));
                Assert.Contains("获取网络服务器数据包异常:用户名称或者序列号输入有误。", log);
                Assert.Equal(0, Convert.ToInt32(online.Client.Scalar("select count(*) from tbTaskInfo")));
            }
        }

        [Fact]
        public void ServerStopped_ClientSaysItCannotConnect()
        {
            using (Online online = Online.LoggedIn())
            {
                // Disposing the server and setting it to null leaves the client nothing to connect
                // to. The import logs the server error and then stops for lack of messages.
                online.Server.Dispose();
                online.Server = null;
                string log = online.Run(new FormDataUpdate(EDataOperaType.OnLineMSGImport));
                Assert.Contains("服务器出现异常", log);
                Assert.Contains("没有最新的消息，导入终止", log);
                // 上传不成功的消息仍为未上传，下次再传
                SaveReminderToUnit3(online);
                Assert.Contains("上传消息出现异常", online.Run(new FormDataUpdate(EDataOperaType.OnLineMSGUpLoad)));
                // LookedUser stays null after the failed upload, unlike the -1 set after a
                // successful one, so the message is still sent on a later run.
                Assert.Equal(DBNull.Value, online.Client.Scalar("select LookedUser from tbTaskMsgInfo where ReceiveManageOrganID = 3"));
            }
        }
    }
}
