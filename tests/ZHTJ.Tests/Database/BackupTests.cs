/*
 * Tests OleDBBackupUtility and the screens that use it. A backup is taken before a database change
 * and restored when the change fails, and a restore still pending is done by the next
 * Program.Login. Each outcome is read from the DBTransaction node of the status file. Each test
 * gets a fresh seeded database, and the constructor copies the client's status file into the
 * start-up folder; Dispose removes that file and TransDB.bak.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using GALBERIX.ZHTJ.AppClient;
using GALBERIX.ZHTJ.Lib.Constant;
using GALBERIX.ZHTJ.AppClient.Module;
using RALVAZA.Base.Utility;
using RALVAZA.Windows.Controller;
using RALVAZA.Windows.Entity;
using Xunit;

namespace ZHTJ.Tests.Database
{
    /// <summary>OleDBBackupUtility：导入前备份、失败后还原(下次启动时补做)，状态记在启动目录的 EVMETIX_Server.xml</summary>
    [Collection("LoginUser")]
    public class BackupTests : IDisposable
    {
        readonly SeededDatabase seed = new SeededDatabase();
        readonly string statusFile = Path.Combine(Application.StartupPath, "EVMETIX_Server.xml");
        readonly string backupDir = Path.Combine(Application.StartupPath, "DataBase");
        readonly WinUser user = LoginUser.CreateInstance();

        public BackupTests()
        {
            // 启动目录里放应用端 exe 旁所带的：备份目录 DataBase 与状态文件
            string client = Path.Combine(DialogDriver.Root, "001_GALBERIXZHTJAppClient", "bin", Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')));
            Assert.True(Directory.Exists(Path.Combine(client, "DataBase")));
            Directory.CreateDirectory(backupDir);
            File.Copy(Path.Combine(client, "EVMETIX_Server.xml"), statusFile, true);
            user.DbConnString = seed.ConnString;
            user.ServerIP = "127.0.0.1:1";   // 没有服务器在听
            user.ServerProxy = "";
        }

        public void Dispose()
        {
            File.Delete(statusFile);
            File.Delete(Path.Combine(backupDir, "TransDB.bak"));
            seed.Dispose();
        }

        string Status(string node)
        {
            var doc = new XmlDocument();
            doc.Load(statusFile);
            // Returns the text of one child of /root/DBTransaction, for example isSuccess or
            // EndTime.
            return doc.SelectSingleNode("/root/DBTransaction/" + node).InnerText;
        }

        [Fact]
        public void FailedImportIsRestoredFromTheBackup()
        {
            ZHTJ.Tests.Lib.ExchangeSeed.Reset();
            string file = Path.Combine(seed.Folder, "任务.dat");
            // A file that is not a data package makes the import fail after the backup was taken,
            // so the log reports the restore and the status returns to True.
            File.WriteAllText(file, "不是数据包");
            string log;
            using (DialogDriver d = new DialogDriver()) log = d.Run(new FormDataUpdate(EDataOperaType.LOCAL_Task_ImportUnForce) { _LocalFileName = file });
            Assert.Contains("恢复数据库备份成功", log);
            Assert.Equal("True", Status("isSuccess"));
        }

        [Fact]
        public void LoginUpdateFailingPartwayIsRestoredFromTheBackup()
        {
            using (ZHTJ.Tests.Web.Online online = ZHTJ.Tests.Web.Online.LoggedIn())
            {
                // 任务写入本地库后，系统表的保存出错
                online.Client.Exec("create trigger Full before insert on tbVersion begin select raise(abort, '磁盘已满'); end");
                // The trigger makes the login update fail after the tasks were written. The
                // restore leaves tbTaskInfo empty again, and the user sees the busy message.
                online.Run(new FormDataUpdate(EDataOperaType.Login));
                Assert.Contains("服务器正忙，请稍后重试", online.Messages);
                Assert.Equal("True", Status("isSuccess"));
                Assert.Equal(0, Convert.ToInt32(online.Client.Scalar("select count(*) from tbTaskInfo")));
            }
        }

        [Fact]
        public void PendingRestoreIsDoneAtTheNextStart()
        {
            // 导入前做了备份，导入失败后没能恢复：状态文件记为未成功
            OleDBBackupUtility.BeforeExecDB(seed.ConnString);
            // The deletion plays the failed change. Because AfterExecDB is never called, the
            // status file keeps the restore pending.
            seed.Exec("delete from Sys_BizNavigation");
            using (new DialogDriver())
                Assert.False(Program.Login(user));   // 登录窗体取消
            Assert.Equal("True", Status("isSuccess"));
            // All 17 navigation rows are back, so the next start restored the backup even though
            // the login form was cancelled.
            Assert.Equal(17, seed.Scalar("select count(*) from Sys_BizNavigation"));
        }

        [Fact]
        public void SuccessfulChangeIsMarkedDoneAndKept()
        {
            OleDBBackupUtility.BeforeExecDB(seed.ConnString);
            seed.Exec("delete from tbTaskClass");
            // AfterExecDB marks the change as done with an end time, and the deleted rows stay
            // deleted because nothing is restored.
            OleDBBackupUtility.AfterExecDB(seed.ConnString);
            Assert.Equal("True", Status("isSuccess"));
            Assert.NotEqual("", Status("EndTime"));
            Assert.Equal(0, seed.Scalar("select count(*) from tbTaskClass"));
        }
    }
}
